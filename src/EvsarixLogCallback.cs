/*
 * Implements the listed Evsarix callback interfaces as a logger: each handler passes a colour
 * name, its own MethodBase and some of its arguments to the private Log, which writes a Debug line
 * and a framed, coloured LogController entry. OnNewVersionAvailable also opens the app store after
 * logging, and OnEvent adds an entry to the args table it receives. Several store handlers log
 * only when no exception is given, and the push registration handlers log either the id or the
 * exception. Colours group the handlers, for example brown for banner ads, white for push
 * registration and app state, and red for Facebook and takeovers.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using Evsarix;
using Evsarix.AppVersionCheck;
using Evsarix.Takeover;
using Evsarix.BannerAd;
using Evsarix.AppState;
using Evsarix.AppEvent;
using Evsarix.CrashReport;
using Evsarix.Facebook;
using Evsarix.PushNotification;
using Evsarix.VirtualStore;

/// <summary>
/// Logs every Evsarix callback it receives and acts on nothing except a new app version.
/// </summary>
public class EvsarixLogCallback : 
		IAppEventCallback,
		IAppStateCallback,
		IAppVersionCheckCallback,
		IBannerAdCallback,
		IEvsarixCallback,
		ITextMessageCallback,
		IUntypedMessagecallback,
		ICrashReportCallback,
		IFacebookApiCallback,
		IFacebookDialogCallback,
		IFacebookSessionCallback,
		IPushMessageCallback,
		IPushNotificationCallback,
		ITakeoverCallback,
		IProductMessageCallback,
		IPurchaseStatusCallback,
		IVirtualStoreCallback
{
	#region VirtualStoreListener
	/// <summary>
	/// Logs nothing when an exception is given; otherwise the product array goes to Log as its
	/// parameter list.
	/// </summary>
	public void OnProductsQuery(List<Product> products, VirtualStoreException exception) 
	{
		if(exception == null)
		{
			Log("yellow", MethodBase.GetCurrentMethod(), products.ToArray());
		}
	}

	
	/// <summary>
	/// Logs only on success, then writes one console line per bundle with the product name and
	/// quantity, so two packages with two bundles each give four lines.
	/// </summary>
	public void OnProductPackagesQuery(List<ProductPackage> productPackages, VirtualStoreException exception)
	{
		if(exception == null)
		{
			Log("yellow", MethodBase.GetCurrentMethod(), productPackages.ToArray());
			foreach(ProductPackage productPackage in productPackages)
			{
				foreach(ProductPackageBundle productPackageBundle in productPackage.ProductPackageBundles)
				{
					Debug.Log(productPackageBundle.Product.Name + " " + productPackageBundle.Quantity.Value);
				}
			}
		}
	}
	#endregion
	
	#region BannerAdListener
	public void OnBannerAdFail (BannerAdEvent bannerAdEvent, BannerAdException e)
	{
		// Banner handlers only log; the event, exception and response are each a separate Log
		// parameter written with ToString.
		Log ("brown", MethodBase.GetCurrentMethod (), bannerAdEvent, e);
	}

	public void OnBannerAdInit (BannerAdEvent bannerAdEvent)
	{
		Log ("brown", MethodBase.GetCurrentMethod (), bannerAdEvent);
	}

	public void OnBannerAdLoad (BannerAdEvent bannerAdEvent, BannerAdResponse bannerAdResponse)
	{
		Log ("brown", MethodBase.GetCurrentMethod (), bannerAdEvent, bannerAdResponse);
	}

	public void OnBannerAdDismiss (BannerAdEvent bannerAdEvent)
	{
		Log ("brown", MethodBase.GetCurrentMethod (), bannerAdEvent);
	}
	#endregion

	#region AppVersionCheckListener
	/// <summary>
	/// Logs without passing the version object, then calls GoToAppStore on it.
	/// </summary>
	public void OnNewVersionAvailable (NewAppVersion newAppVersion)
	{
		Log ("red", MethodBase.GetCurrentMethod ());
		newAppVersion.GoToAppStore();
	}
	#endregion
	
	#region EvsarixListener
	public void OnPushMessageReceive (PushMessage pushMessage)
	{
		Log ("yellow", MethodBase.GetCurrentMethod (), pushMessage);
	}

	public void OnUntypedMessageReceive (Evsarix.Message message)
	{
		Log ("olive", MethodBase.GetCurrentMethod (), message);
	}
	
	public void OnTextMessageReceive (TextMessage textMessage)
	{
		Log ("olive", MethodBase.GetCurrentMethod (), textMessage);
	}
	#endregion
	
	#region PushNotificationListener
	/// <summary>
	/// A null exception counts as success and logs the registration id; otherwise only the
	/// exception is logged, never both.
	/// </summary>
	public void OnGooglePushRegister(string registrationId, GooglePushRegistrationException e)
	{
		if(e == null)
		{
			Log("white", MethodBase.GetCurrentMethod(), registrationId);
		}
		else
		{
			Log("white", MethodBase.GetCurrentMethod(), e);
		}
	}
	
	public void OnGooglePushUnregister(string registrationId, GooglePushRegistrationException e) 
	{
		if(e == null)
		{
			Log("white", MethodBase.GetCurrentMethod(), registrationId);
		}
		else
		{
			Log("white", MethodBase.GetCurrentMethod(), e);
		}
	}
	
	public void OnApplePushRegister(string registrationId, ApplePushRegistrationException e)
	{
		if(e == null)
		{
			Log("white", MethodBase.GetCurrentMethod(), registrationId);
		}
		else
		{
			Log("white", MethodBase.GetCurrentMethod(), e);	
		}
	}

	/// <summary>
	/// Has no error argument, so the id is logged on every call.
	/// </summary>
	public void OnPushRegister(string registrationId)
	{
		Log("white", MethodBase.GetCurrentMethod(), registrationId);
	}
	#endregion
	
	#region CrashReportListener
	public void OnPreviousSessionCrash()
	{
		Log("yellow", MethodBase.GetCurrentMethod());
	}
	#endregion
	
	#region AppStateListener
	/// <summary>
	/// The exception is not logged; only the owner reaches Log.
	/// </summary>
	public void OnAppStateBackup(string owner, AppStateBackupException exception)
	{
		Log("white", MethodBase.GetCurrentMethod(), owner);
	}
	
	public void OnAppStateRestore(string owner, AppStateRestoreException exception)
	{
		Log("white", MethodBase.GetCurrentMethod(), owner);
	}

	public void OnAppStateBackupComplete(string owner)
	{
		Log("white", MethodBase.GetCurrentMethod(), owner);
	}
	
	/// <summary>
	/// Leaves the failure out of the log, unlike OnAppStateRestoreFail, which passes both the owner
	/// and the exception.
	/// </summary>
	public void OnAppStateBackupFail(string owner, AppStateException e) 
	{
		Log("white", MethodBase.GetCurrentMethod(), owner);
	}

	public void OnAppStateRestoreComplete(string owner)
	{
		Log("white", MethodBase.GetCurrentMethod(), owner);
	}

	public void OnAppStateRestoreFail(string owner, AppStateException e)
	{
		Log("white", MethodBase.GetCurrentMethod(), owner, e);
	}
	
	public void OnAppStateConflict(string owner, AppStateConflict appStateConflict) 
	{
		Log("white", MethodBase.GetCurrentMethod(), owner, appStateConflict);
	}
	#endregion

	#region VirtualStoreListener
	public void OnProductMessageReceive(ProductMessage productMessage)
	{
		Log("green", MethodBase.GetCurrentMethod(), productMessage);
	}

	/// <summary>
	/// Writes the event name into the caller's table under the key "(event name)" before logging,
	/// so any later holder of args sees that entry; args must be non-null, and Hashtable.Add throws
	/// ArgumentException if the key is already there.
	/// </summary>
	public void OnEvent(string eventName, System.Collections.Hashtable args)
	{
		args.Add("(event name)", eventName);
		Log("green", MethodBase.GetCurrentMethod(), args);
	}

	
	/// <summary>
	/// Logs only when no exception is given; a call with an exception leaves no entry.
	/// </summary>
	public void OnProductPackagePurchase (Evsarix.VirtualStore.ProductPackage productPackage, Evsarix.VirtualStore.VirtualStoreException exception)
	{
		if(exception == null)
		{
			Log("green", MethodBase.GetCurrentMethod(), productPackage);
		}
	}
	
	/// <summary>
	/// The list is one Log parameter, so it is written through List's ToString, which gives the
	/// type name rather than the packages.
	/// </summary>
	public void OnProductPackageRestore (List<ProductPackage> productPackages, VirtualStoreException exception)
	{
		if(exception == null)
		{
			Log("green", MethodBase.GetCurrentMethod(), productPackages);
		}
	}

	public void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception)
	{
		if(exception == null)
		{
			Log("green", MethodBase.GetCurrentMethod(), productPackage);
		}
	}
	#endregion 
	
	#region PurchaseStatusListener
	public void OnProductPurchaseComplete(ProductPackage productPackage) 
	{
		Log("green", MethodBase.GetCurrentMethod(), productPackage);
	}
	
	
	public void OnProductPurchaseFail (Evsarix.VirtualStore.ProductPackage productPackage, Evsarix.VirtualStore.VirtualStoreException e)
	{
		Log("green", MethodBase.GetCurrentMethod(), productPackage, e);
	}
	
	public void OnProductPurchaseCancel(ProductPackage productPackage) 
	{
		Log("green", MethodBase.GetCurrentMethod(), productPackage);
	}
	
	/// <summary>
	/// An ArrayList likewise prints its type name, not the restored packages.
	/// </summary>
	public void OnProductRestoreComplete(System.Collections.ArrayList productPackages) 
	{
		Log("green", MethodBase.GetCurrentMethod(), productPackages);
	}
	
	public void OnProductRestoreFail(Evsarix.VirtualStore.VirtualStoreException e) 
	{
		Log("green", MethodBase.GetCurrentMethod(), e);
	} 
	#endregion 

	#region FacebookSessionListener
	/// <summary>
	/// Neither session handler passes its exception to Log, so each entry shows only the method
	/// name.
	/// </summary>
	public void OnFacebookLogin(FacebookSessionException exception)
	{
		Log("red", MethodBase.GetCurrentMethod());
	}
	
	public void OnFacebookLogout(FacebookSessionException exception) 
	{
		Log("red", MethodBase.GetCurrentMethod());
	}
	
	public void OnFacebookCancelLogin()
	{
		Log("red", MethodBase.GetCurrentMethod());
	}
	
	public void OnFacebookSessionFail(Exception e) 
	{
		Log("red", MethodBase.GetCurrentMethod(), e);
	}
	#endregion 
	
	#region FacebookDialogListener
	/// <summary>
	/// The exception is dropped, and Log writes both Hashtables as JSON.
	/// </summary>
	public void OnFacebookDialogDialogRespond (Hashtable response, Hashtable cargo, FacebookDialogException exception) 
	{
		Log("red", MethodBase.GetCurrentMethod(), response, cargo);
	}
	

	public void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, FacebookDialogException exception) 
	{
		Log("red", MethodBase.GetCurrentMethod(), response, cargo);
	}
	
	public void OnFacebookDialogDialogResponse(Hashtable value, Hashtable cargo) 
	{
		Log("red", MethodBase.GetCurrentMethod(), value, cargo);
	}
	
	
	/// <summary>
	/// Only the cargo is logged; the exception e is left out.
	/// </summary>
	public void OnFacebookDialogFail(Exception e, Hashtable cargo) 
	{
		Log("red", MethodBase.GetCurrentMethod(), cargo);
	}
	
	public void OnFacebookDialogCancel(Hashtable cargo)
	{
		Log("red", MethodBase.GetCurrentMethod(), cargo);
	}
	#endregion
	
	#region FacebookApiListener
	/// <summary>
	/// API responses log the graph object and cargo but not the exception.
	/// </summary>
	public void OnFacebookApiRespond (Hashtable graphObject, Hashtable cargo, FacebookApiException exception) 
	{
		Log("red", MethodBase.GetCurrentMethod(), graphObject, cargo);
	}

	public void OnFacebookApiFail(FacebookApiException e, Hashtable cargo) 
	{
		Log("red", MethodBase.GetCurrentMethod(), e, cargo);
	}
	#endregion
	
	#region TakeoverListener
	public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
	{
		Log("red", MethodBase.GetCurrentMethod(), takeoverEvent);
	}
	

	public void OnTakeoverLoaded(TakeoverEvent takeoverEvent) 
	{
		Log("red", MethodBase.GetCurrentMethod(), takeoverEvent);
	}
	
	public void OnTakeoverDismiss(TakeoverEvent takeoverEvent) 
	{
		Log("red", MethodBase.GetCurrentMethod(), takeoverEvent);
	}

	/// <summary>
	/// Logs exception.Message as a string, so exception must be non-null here or a
	/// NullReferenceException is thrown.
	/// </summary>
	public void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception) 
	{
		Log("red", MethodBase.GetCurrentMethod(), takeoverEvent, exception.Message);
	}
	
	public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent) 
	{
		Log("red", MethodBase.GetCurrentMethod(), takeoverEvent);
	}
	#endregion
	
	#region log
	/// <summary>
	/// Maps the colour name to a hex code; "yellow" and any unknown or null name keep the FFFF00
	/// default, and the name itself appears only in the Debug line.
	/// </summary>
	void Log(string color, MethodBase method, params object[] parameters)
	{
		string color_code = "FFFF00";
		if(color == "red")
			color_code = "FF0000";
		else if(color == "green")
			color_code = "00FF00";
		else if(color == "white")
			color_code = "FFFFFF";
		else if(color == "olive")	
			color_code = "99FF00";
		else if(color == "brown")
			color_code = "999900";
		
		// With three format arguments the whole params array fills {2}, so this line shows the
		// array's type name, not the values.
		Debug.Log(String.Format("color {0} method {1} params{2}", color, method.Name, parameters));
		
		// Each parameter becomes "null" or its type name and value, with Hashtables written
		// through toJson and others through ToString; a string "abc" gives paramType:String
		// value:abc.
		IEnumerable<string> paramStrings = from p in parameters
													select p == null ?
														 "null" :
													     String.Format("paramType:{0} value:{1}",
														           	   p.GetType().Name,
														           	   (p is Hashtable) ?
																	    (p as Hashtable).toJson() :
																		p.ToString());
		
		
		// The bracketed hex codes and [-] are colour tags: the method name is drawn in
		// colour_code, the frame and labels in 999999, and the parameter strings are joined by
		// newlines.
		LogController.Log(
			String.Format("*************[999999]\n [LogCallback] \n method:[-][{2}]{0}[-][999999] \n parameters:[-]{1}[999999] \n[-]*************", 
			method.Name,
			string.Join("\n", paramStrings.ToArray()),
			color_code)
		);
	}
	#endregion
}
