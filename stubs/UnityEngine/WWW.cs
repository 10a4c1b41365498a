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
		const float TimeoutSeconds = 10f;

		readonly string _url;
		readonly Task _task;
		byte[] _bytes = new byte[0];
		string _error;
		Texture2D _texture;

		public WWW(string url)
		{
			_url = url;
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
		public string error { get { return isDone ? _error : null; } }
		public byte[] bytes { get { return isDone ? _bytes : new byte[0]; } }
		public string text { get { return isDone ? System.Text.Encoding.UTF8.GetString(_bytes) : ""; } }

		// A blank texture named after the URL (no image decoding).
		public Texture2D texture
		{
			get
			{
				if (_texture == null) _texture = new Texture2D { name = _url };
				return _texture;
			}
		}

		public void Dispose() { }
	}
}
