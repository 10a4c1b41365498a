/*
 * Takeover calls keep EvsarixController.isShowingAD true from a request's start until it is
 * dismissed, fails or ends, and watchedVideoAd records whether the takeover loaded in between. On
 * dismiss, a loaded takeover's reward is picked by its Name. A purchase result credits the package
 * through PurchaseController.packagePurchased only when no exception comes with it; deferred and
 * restored packages credit nothing here.
 */
using System;
using UnityEngine;
using System.Collections.Generic;
using Evsarix;
using Evsarix.Takeover;
using Evsarix.VirtualStore;

/// <summary>
/// The game's own SDK callback (EvsarixController registers it on game init): credits paid
/// purchases and gives the reward of a watched video when its takeover is dismissed.
/// </summary>
public class EvsarixCallback : IEvsarixCallback, ITakeoverCallback, IPurchaseStatusCallback
{
	/// <summary>
	/// True once a video has been watched (its takeover loaded); a new takeover request clears it.
	/// </summary>
	public static bool watchedVideoAd;

	/// <summary>
	/// Coins paid for the earncoinswithvideo place through PurchaseController.receiveMoney.
	/// </summary>
	private const int earnCoinsVideoReward = 500;
	/// <summary>
	/// Energy added for getenergybyvideo: a player at 3 energy goes to 8.
	/// </summary>
	private const int energyVideoReward = 5;

	#region TakeoverListener
	public void OnTakeoverRequestStart(TakeoverEvent takeoverEvent)
	{
		watchedVideoAd = false;
		EvsarixController.GetInstance().isShowingAD = true;
	}

	public void OnTakeoverLoaded(TakeoverEvent takeoverEvent)
	{
		watchedVideoAd = true;
	}

	public void OnTakeoverDismiss(TakeoverEvent takeoverEvent)
	{
		EvsarixController.GetInstance().isShowingAD = false;
		// The flag is reset at request start, so it is true only if OnTakeoverLoaded came since; a
		// takeover closed before loading pays nothing.
		if(watchedVideoAd)
		{
			giveVideoReward(takeoverEvent.Name);
		}
	}

	public void OnTakeoverFail(TakeoverEvent takeoverEvent, TakeoverException exception)
	{
		EvsarixController.GetInstance().isShowingAD = false;
		Debug.Log("Takeover " + takeoverEvent.Name + " failed: " + (exception == null ? string.Empty : exception.Message));
	}

	public void OnTakeoveRequestEnd(TakeoverEvent takeoverEvent)
	{
		EvsarixController.GetInstance().isShowingAD = false;
	}

	private void giveVideoReward(string place)
	{
		// Place names must match exactly, case included; any other name gives no reward.
		switch(place)
		{
		case "restbyvideo":
			GameController.GetInstance().WatchedTransitionVideo();
			break;
		case "continueByVideo":
			DieNotification.isContinued = true;
			GameController.GetInstance().guiEvent(GuiEvents.GuiEventType.ContinueByVideo);
			break;
		case "getenergybyvideo":
			PlayerData.energy += energyVideoReward;
			MenuController.GetInstance().RemoveView(UIViewType.AddEnergy);
			break;
		case "earncoinswithvideo":
			PurchaseController.GetInstance().receiveMoney(earnCoinsVideoReward, string.Empty);
			break;
		}
	}
	#endregion

	#region PurchaseStatusListener
	public void OnProductPackagePurchase(ProductPackage productPackage, VirtualStoreException exception)
	{
		// With an exception the package is only logged, so a failed payment never reaches
		// packagePurchased.
		if(exception != null)
		{
			Debug.Log("Purchase of " + productPackage.Name + " not paid, no credit: " + exception.Message);
			return;
		}
		Debug.Log("Purchase of " + productPackage.Name + " paid");
		PurchaseController.GetInstance().packagePurchased(productPackage.Name);
	}

	public void OnProductPackageDefer(ProductPackage productPackage, VirtualStoreException exception)
	{
		Debug.Log("Purchase of " + productPackage.Name + " deferred, no credit yet");
	}

	public void OnProductPackageRestore(List<ProductPackage> productPackages, VirtualStoreException exception)
	{
	}
	#endregion
}
