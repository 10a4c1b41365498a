/*
 * A store button that, when clicked, plays a purchase sound and then either opens the offers
 * screen for the free-coin types or starts an in-app purchase for a numbered pack or a named
 * package. OnEnable loads both clips by name and applies the saved sound volume each time the
 * button is enabled. OnClick plays the clip, then purchaseItem logs an analytics event with the
 * type, the package name and the current game state before dispatching.
 */
using UnityEngine;

public class IAPBtn : MonoBehaviour {
	public enum IAPType
	{
		Pack1,
		Pack2,
		Pack3,
		Pack4,
		Pack5,
		Free,
		FreeCoinsFromStore,
		FreeCoinsFromCharStore,
		FreeCoinsFromTitle,
		Package
	}
	
	public IAPType		iapType;
	public string		packageName		= string.Empty;
	
	public string 		chingAudioName 	= "generic";
	public string 		activeAudioName	= "mission";
	
	private AudioClip audioChing;
	private AudioClip audioActivate;
	
	
	void OnEnable ()
	{
		audioChing 		= AudioContainer.getAudioClip(chingAudioName);
		audioActivate	= AudioContainer.getAudioClip(activeAudioName);
		gameObject.audio.volume = PlayerData.settingsSoundVolume;
	}
	
	void OnClick ()
	{
		audio.clip = this.audioChing;
		// If the named clip could not be loaded, the sound is skipped, but the purchase still goes
		// ahead.
		if(this.audio.clip != null)
		{
			this.audio.Play();
		}
		purchaseItem();
	}
	
	void purchaseItem()
	{
		FlurryController.LogEvent("@ "+iapType+" "+(iapType == IAPType.Package?packageName:string.Empty)+" from "+GameController.GetInstance().currentGameState);
		
		switch (iapType)
		{
			case IAPType.Free:
			case IAPType.FreeCoinsFromStore:
			case IAPType.FreeCoinsFromCharStore:
			case IAPType.FreeCoinsFromTitle:
				EvsarixController.GetInstance().ShowOffers();
				break;
			default:
				// Pack1 to Pack5 are sent as "1" to "5", and Package is sent as packageName.
				PurchaseController.PurchaseInAppProduct(getPackageString());
				break;
		}
	}
	
	string getPackageString()
	{
		switch(iapType)
		{
			case IAPType.Pack1:
				return "1";
			case IAPType.Pack2:
				return "2";
			case IAPType.Pack3:
				return "3";
			case IAPType.Pack4:
				return "4";
			case IAPType.Pack5:
				return "5";
			case IAPType.Package:
				return packageName;
		}
		// This is reached only by the four free types, which purchaseItem routes to the offers
		// screen instead.
		return string.Empty;
	}
}
