// Stand-in for the Evsarix SDK (ads, billing, Facebook, analytics): the core (callback registry, device id, messages, the handler that answers on the next frame); no network, purchases answer unpaid.
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using UnityEngine;

namespace Evsarix
{
	[AttributeUsage(AttributeTargets.Interface)]
	public class EvsarixInterfaceAttribute : Attribute
	{
		public string UnityHandlerClass { get; set; }
		public string AndroidProxyClass { get; set; }
		public string IosProxyClass { get; set; }
	}

	public interface IEvsarixCallback { }
	public interface ITextMessageCallback : IEvsarixCallback { void OnTextMessageReceive(TextMessage textMessage); }
	public interface IUntypedMessagecallback : IEvsarixCallback { void OnUntypedMessageReceive(Message message); }
	public interface IPushMessageCallback : IEvsarixCallback { void OnPushMessageReceive(PushMessage pushMessage); }
	public interface IProductMessageCallback : IEvsarixCallback { void OnProductMessageReceive(ProductMessage productMessage); }

	public class Message
	{
		public string Text { get; set; }
		public override string ToString() { return GetType().Name + "(" + Text + ")"; }
	}
	public class TextMessage : Message { }
	public class PushMessage : Message { }
	public class ProductMessage : Message { }

	public class DeviceId
	{
		public string InstallId { get; private set; }
		public DeviceId(string installId) { InstallId = installId; }
		public override string ToString() { return InstallId; }
	}

	/// <summary>Callbacks registered here get every event whose interface they implement, on the frame after the call (as the SDK's UnitySendMessage).</summary>
	public static class Evsarix
	{
		const string InstallIdKey = "evsarix_install_id";
		static readonly List<IEvsarixCallback> _callbacks = new List<IEvsarixCallback>();

		public static void AddCallback(IEvsarixCallback callback, params string[] names)
		{
			if (callback != null && !_callbacks.Contains(callback))
				_callbacks.Add(callback);
		}

		public static void RemoveCallback(IEvsarixCallback callback)
		{
			_callbacks.Remove(callback);
		}

		public static DeviceId GetDeviceId()
		{
			string id = PlayerPrefs.GetString(InstallIdKey, string.Empty);
			if (string.IsNullOrEmpty(id))
			{
				id = Guid.NewGuid().ToString("N");
				PlayerPrefs.SetString(InstallIdKey, id);
				PlayerPrefs.Save();
			}
			return new DeviceId(id);
		}

		/// <summary>Calls every registered callback that implements T (destroyed components are dropped); an exception in one is logged and the others still run.</summary>
		public static void Dispatch<T>(Action<T> call)
		{
			foreach (IEvsarixCallback cb in _callbacks.ToArray())
			{
				if (cb is UnityEngine.Object o && o == null)
				{
					_callbacks.Remove(cb);
					continue;
				}
				if (!(cb is T)) continue;
				try { call((T)cb); }
				catch (Exception e)
				{
					string trace = e.StackTrace == null ? string.Empty : " " + e.StackTrace.Split('\n')[0].Trim();
					Debug.LogError("Exception: " + e.GetType().FullName + ": " + e.Message + trace);
				}
			}
		}

		/// <summary>Runs the action on the next frame, as the SDK's answers come back through UnitySendMessage.</summary>
		public static void Later(Action action)
		{
			EvsarixUnityMessageHandler.Post(action);
		}

		/// <summary>Test hook: forgets the callbacks, the Facebook session and scores, and sets the switches back to their defaults.</summary>
		public static void Reset()
		{
			_callbacks.Clear();
			global::Evsarix.Takeover.Takeovers.AdsOn = true;
			global::Evsarix.Takeover.Takeovers.ShowBuiltinUI = false;
			global::Evsarix.VirtualStore.VirtualStore.AnswerPaid = false;
			global::Evsarix.Facebook.Facebook.Reset();
		}

		internal static string ToJson(object value)
		{
			StringBuilder sb = new StringBuilder();
			WriteJson(sb, value);
			return sb.ToString();
		}

		static void WriteJson(StringBuilder sb, object value)
		{
			if (value == null) sb.Append("null");
			else if (value is string || value is char || value is Enum) sb.Append(System.Text.Json.JsonSerializer.Serialize(value.ToString()));
			else if (value is bool) sb.Append((bool)value ? "true" : "false");
			else if (value is IDictionary)
			{
				sb.Append('{');
				bool first = true;
				foreach (DictionaryEntry e in (IDictionary)value)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteJson(sb, e.Key.ToString());
					sb.Append(':');
					WriteJson(sb, e.Value);
				}
				sb.Append('}');
			}
			else if (value is IEnumerable)
			{
				sb.Append('[');
				bool first = true;
				foreach (object item in (IEnumerable)value)
				{
					if (!first) sb.Append(',');
					first = false;
					WriteJson(sb, item);
				}
				sb.Append(']');
			}
			else if (value is IConvertible && ((IConvertible)value).GetTypeCode() >= TypeCode.SByte && ((IConvertible)value).GetTypeCode() <= TypeCode.Decimal)
				sb.Append(Convert.ToString(value, CultureInfo.InvariantCulture));
			else WriteJson(sb, value.ToString());
		}
	}

	/// <summary>The hidden object that hands the SDK's answers to the game, one frame after the call.</summary>
	public class EvsarixUnityMessageHandler : MonoBehaviour
	{
		static EvsarixUnityMessageHandler _instance;
		readonly List<Action> _pending = new List<Action>();

		internal static void Post(Action action)
		{
			if (_instance == null)
			{
				GameObject go = new GameObject("EvsarixUnityMessageHandler");
				DontDestroyOnLoad(go);
				_instance = go.AddComponent<EvsarixUnityMessageHandler>();
			}
			_instance._pending.Add(action);
		}

		void Update()
		{
			Action[] now = _pending.ToArray();
			_pending.Clear();
			foreach (Action action in now)
				action();
		}
	}
}
