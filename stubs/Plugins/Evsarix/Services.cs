// Stand-in for the Evsarix SDK (ads, billing, Facebook, analytics): the services the game only listens to (app state, version check, banner ads, crash report, push notifications), which never call; no network, purchases answer unpaid.
using System;

namespace Evsarix.AppState
{
	public class AppStateException : Exception
	{
		public AppStateException() { }
		public AppStateException(string message) : base(message) { }
	}
	public class AppStateBackupException : AppStateException
	{
		public AppStateBackupException() { }
		public AppStateBackupException(string message) : base(message) { }
	}
	public class AppStateRestoreException : AppStateException
	{
		public AppStateRestoreException() { }
		public AppStateRestoreException(string message) : base(message) { }
	}
	public class AppStateConflict { }

	public interface IAppStateCallback : IEvsarixCallback
	{
		void OnAppStateBackup(string owner, AppStateBackupException exception);
		void OnAppStateRestore(string owner, AppStateRestoreException exception);
		void OnAppStateBackupComplete(string owner);
		void OnAppStateBackupFail(string owner, AppStateException e);
		void OnAppStateRestoreComplete(string owner);
		void OnAppStateRestoreFail(string owner, AppStateException e);
		void OnAppStateConflict(string owner, AppStateConflict appStateConflict);
	}
}

namespace Evsarix.AppVersionCheck
{
	public class NewAppVersion
	{
		public void GoToAppStore()
		{
			UnityEngine.Debug.Log("NewAppVersion.GoToAppStore");
		}
	}

	public interface IAppVersionCheckCallback : IEvsarixCallback
	{
		void OnNewVersionAvailable(NewAppVersion newAppVersion);
	}
}

namespace Evsarix.BannerAd
{
	public class BannerAdEvent { }
	public class BannerAdResponse { }
	public class BannerAdException : Exception
	{
		public BannerAdException() { }
		public BannerAdException(string message) : base(message) { }
	}

	public interface IBannerAdCallback : IEvsarixCallback
	{
		void OnBannerAdFail(BannerAdEvent bannerAdEvent, BannerAdException e);
		void OnBannerAdInit(BannerAdEvent bannerAdEvent);
		void OnBannerAdLoad(BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse);
		void OnBannerAdDismiss(BannerAdEvent bannerAdEvent);
	}
}

namespace Evsarix.CrashReport
{
	public interface ICrashReportCallback : IEvsarixCallback
	{
		void OnPreviousSessionCrash();
	}
}

namespace Evsarix.PushNotification
{
	public class GooglePushRegistrationException : Exception
	{
		public GooglePushRegistrationException() { }
		public GooglePushRegistrationException(string message) : base(message) { }
	}
	public class ApplePushRegistrationException : Exception
	{
		public ApplePushRegistrationException() { }
		public ApplePushRegistrationException(string message) : base(message) { }
	}

	public interface IPushNotificationCallback : IEvsarixCallback
	{
		void OnGooglePushRegister(string registrationId, GooglePushRegistrationException e);
		void OnGooglePushUnregister(string registrationId, GooglePushRegistrationException e);
		void OnApplePushRegister(string registrationId, ApplePushRegistrationException e);
		void OnPushRegister(string registrationId);
	}
}
