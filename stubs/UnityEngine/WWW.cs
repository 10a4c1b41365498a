// Stand-in for the Unity 4 engine (UnityEngine): WWW as a real HTTP GET through HttpClient (optional proxy); headless, no rendering.
using System;
using System.Net;
using System.Net.Http;
using System.Threading.Tasks;

namespace UnityEngine
{
	public class WWW : IDisposable
	{
		static HttpClient _client;
		static string _clientProxy;
		static readonly object _lock = new object();

		public static string Proxy;
		public static float TimeoutSeconds = 10f;

		readonly Task _task;
		byte[] _bytes = new byte[0];
		string _error;
		Texture2D _texture;

		public string url { get; private set; }

		public WWW(string url)
		{
			this.url = url;
			_task = Fetch(url);
		}

		static HttpClient Client()
		{
			lock (_lock)
			{
				if (_client == null || _clientProxy != Proxy)
				{
					HttpClientHandler handler = new HttpClientHandler();
					if (!string.IsNullOrEmpty(Proxy)) { handler.Proxy = new WebProxy(Proxy); handler.UseProxy = true; }
					else handler.UseProxy = false;
					_client = new HttpClient(handler) { Timeout = TimeSpan.FromSeconds(TimeoutSeconds) };
					_clientProxy = Proxy;
				}
				return _client;
			}
		}

		async Task Fetch(string address)
		{
			try
			{
				using (HttpResponseMessage resp = await Client().GetAsync(address).ConfigureAwait(false))
				{
					_bytes = await resp.Content.ReadAsByteArrayAsync().ConfigureAwait(false);
					if (!resp.IsSuccessStatusCode) _error = (int)resp.StatusCode + " " + resp.ReasonPhrase;
				}
			}
			catch (Exception e)
			{
				_error = e.InnerException != null ? e.InnerException.Message : e.Message;
			}
		}

		// Blocks (up to the timeout) until the answer is in; the player loop calls it for a yielded WWW.
		internal void WaitDone()
		{
			try { _task.Wait(TimeSpan.FromSeconds(TimeoutSeconds + 1f)); } catch (Exception) { }
			if (!_task.IsCompleted && _error == null) _error = "Timed out";
		}

		public bool isDone { get { return _task.IsCompleted; } }
		public float progress { get { return isDone ? 1f : 0f; } }
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(_bytes) : ""; } }

		public Texture2D texture
		{
			get
			{
				if (_texture == null)
				{
					_texture = new Texture2D(0, 0) { name = url };
					_texture.LoadImage(bytes);
				}
				return _texture;
			}
		}

		public void Dispose() { }

		public static string EscapeURL(string s) { return Uri.EscapeDataString(s); }
		public static string UnEscapeURL(string s) { return Uri.UnescapeDataString(s); }
	}
}
