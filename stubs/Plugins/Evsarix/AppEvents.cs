// Stand-in for the Evsarix SDK (ads, billing, Facebook, analytics): app event reports and takeover (video, offers, more apps, promo) places; no network, purchases answer unpaid.
using System.Collections;
using UnityEngine;
using Evsarix.Takeover;

namespace Evsarix.AppEvent
{
	public interface IAppEventCallback : IEvsarixCallback
	{
		void OnEvent(string eventName, Hashtable args);
	}

	public static class AppEvents
	{
		public static void Report(string eventName)
		{
			Report(eventName, null);
		}

		/// <summary>Prints the report and tells every IAppEventCallback; a takeover place that is available is shown and closed at once (as watched).</summary>
		public static void Report(string eventName, Hashtable parameters)
		{
			Hashtable args = parameters == null ? new Hashtable() : new Hashtable(parameters);
			Debug.Log("AppEvent: " + eventName + " " + Evsarix.ToJson(args));
			Evsarix.Later(() => Evsarix.Dispatch<IAppEventCallback>(cb => cb.OnEvent(eventName, new Hashtable(args))));
			if (Takeovers.CheckAvailability(eventName).AvailableCount > 0)
				Takeovers.Show(eventName);
		}
	}
}

namespace Evsarix.Takeover
{
	public interface ITakeoverCallback : IEvsarixCallback
	{
		void OnTakeoverRequestStart(TakeoverEvent takeoverEvent);
		void OnTakeoverLoaded(TakeoverEvent takeoverEvent);
		void OnTakeoverDismiss(TakeoverEvent takeoverEvent);
		void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception);
		void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent);
	}

	public class TakeoverEvent
	{
		public string Name { get; private set; }
		public TakeoverEvent(string name) { Name = name; }
		public override string ToString() { return "TakeoverEvent(" + Name + ")"; }
	}

	public class TakeoverAvailability
	{
		public string Name { get; private set; }
		public int AvailableCount { get; private set; }
		public TakeoverAvailability(string name, int availableCount) { Name = name; AvailableCount = availableCount; }
		public override string ToString() { return "TakeoverAvailability(" + Name + ": " + AvailableCount + ")"; }
	}

	public class TakeoverException : System.Exception
	{
		public TakeoverException() { }
		public TakeoverException(string message) : base(message) { }
	}

	public static class Takeovers
	{
		/// <summary>The places the game shows: its video ads, offers, more apps and the promos.</summary>
		static readonly string[] Places = {
			"dailyVideo", "earncoinswithvideo", "continueByVideo", "getenergybyvideo", "restbyvideo",
			"offers", "moreapps", "promo1", "promo2", "promo3", "promo4", "promo5"
		};

		/// <summary>Test/example switch (`ads on|off`): with ads off no place has a takeover.</summary>
		public static bool AdsOn { get; set; } = true;
		public static bool ShowBuiltinUI { get; set; }

		public static TakeoverAvailability CheckAvailability(string name)
		{
			return new TakeoverAvailability(name, AdsOn && System.Array.IndexOf(Places, name) >= 0 ? 1 : 0);
		}

		internal static void Show(string name)
		{
			Debug.Log("Takeover: " + name + " shown and closed (as watched)");
			TakeoverEvent ev = new TakeoverEvent(name);
			Evsarix.Later(() =>
			{
				Evsarix.Dispatch<ITakeoverCallback>(cb => cb.OnTakeoverRequestStart(ev));
				Evsarix.Dispatch<ITakeoverCallback>(cb => cb.OnTakeoverLoaded(ev));
				Evsarix.Dispatch<ITakeoverCallback>(cb => cb.OnTakeoverDismiss(ev));
			});
		}
	}
}
