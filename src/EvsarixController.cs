/*
 * Wraps the Evsarix SDK for the game: the Has methods ask Takeovers whether a placement has
 * anything available, and the Show, offer and purchase methods report an event or start a purchase
 * when the enabled flag is set. Report only queues events, and the reportEvents coroutine sends
 * them after a UI transition finishes on a non-busy screen, or at once on pause or quit. Game
 * state changes, subscribed in Awake, set the hold, send promos when showPromo is set, query
 * products and show the featured screen.
 */
using System;
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Evsarix;
using Evsarix.AppEvent;
using Evsarix.Takeover;
using Evsarix.VirtualStore;

/// <summary>
/// Singleton that forwards game actions to the Evsarix SDK and queues analytics events until the UI
/// is idle. A second instance destroys itself in Awake.
/// </summary>
public class EvsarixController : MonoBehaviour
{
	public static Action OnPurchaseBegan;
	public static Action OnPurchaseFinished;

	/// <summary>
	/// GetInstance() reads this flag for every Show method and for RequestPurchase; when it is
	/// false they do nothing, apart from the log line in ShowFeatured.
	/// </summary>
	public bool enabled = true;
	public bool debug_HasEarnCoinVideo = true;
	/// <summary>
	/// Modulus in AttemptShowPromo, so it must be non-zero: with 3, the 3rd, 6th and 9th eligible
	/// screens each report a promo.
	/// </summary>
	public int promoFrequency = 3;
	
	private static EvsarixController _instance;
	public bool isShowingAD;
	
	
	
	private EvsarixCallback _callback;
	private EvsarixLogCallback _logCallback = new EvsarixLogCallback();
	
	public bool showPromo = false;
	int promoCount = 0;
	int sf = 0;
	
	/// <summary>
	/// Plain names from Report(string); reportEvents removes from the end, so the newest queued
	/// name is sent first.
	/// </summary>
	ArrayList appEvents = new ArrayList();
	/// <summary>
	/// AppEventParams entries from the two-argument Report, drained only after appEvents is empty,
	/// also newest first.
	/// </summary>
	ArrayList appEventParams = new ArrayList();
	/// <summary>
	/// Set by every game state change and cleared when a UI transition finishes on a view other
	/// than Title or None; while it is set, queued events wait unless frame waits are off.
	/// </summary>
	bool reportEventsOnHold = true;
	/// <summary>
	/// Pause and quit clear it so reportEvents skips every wait; the coroutine sets it back to true
	/// when it finishes.
	/// </summary>
	bool reportEventsWaitFrames = true;
	/// <summary>
	/// Guards against two drains at once; reportEvents exits at its start if it finds this set.
	/// </summary>
	bool reportEventsRunning = false;

	private GameController.gameState currentGameState;

	public static EvsarixController GetInstance()
	{
		if (_instance == null) {
			Debug.LogError ("EvsarixController not yet initialized");
		}

		return _instance;
	}
	
	// Use this for initialization
	void Awake ()
	{
		// The count includes this object, so a second controller destroys itself before
		// subscribing; the OnDestroy this triggers removes handlers it never added, which C#
		// events ignore.
		if (FindObjectsOfType (typeof(EvsarixController)).Length > 1) {
			Debug.LogWarning ("More than 1 EvsarixController?");
			DestroyImmediate (gameObject);
			return;
		}

		addListeners();
		init();

		DontDestroyOnLoad (gameObject);
	}

	

	void OnDestroy()
	{
		removeListeners();
	}
	

	void init()
	{
		_callback = new EvsarixCallback ();
		
		_instance = this;
	}
	
	//offers
	public void ShowOffers()
	{
		if (GetInstance().enabled)
			AppEvents.Report ("offers");
	}
	
	//daily video
	public bool HasVideoAds()
	{
		// Queries the placement twice and returns true only for a non-null result with a positive
		// AvailableCount; the other Has methods use the same test.
		return Takeovers.CheckAvailability("dailyVideo") != null && Takeovers.CheckAvailability("dailyVideo").AvailableCount > 0;
	}
	
	public void ShowVideoAds()
	{
		if (GetInstance().enabled)
			AppEvents.Report ("dailyVideo");
	}
	
	//earn coins with video
	public bool HasEarnCoinVideoAds()
	{
		return Takeovers.CheckAvailability("earncoinswithvideo") != null && Takeovers.CheckAvailability("earncoinswithvideo").AvailableCount > 0;
	}
	
	public void ShowVideoEarnCoin()
	{
		if (GetInstance().enabled)
			AppEvents.Report ("earncoinswithvideo");
	}
	
	
	//continue by video
	public bool HasContinueVideoAds()
	{
		return Takeovers.CheckAvailability("continueByVideo") != null && Takeovers.CheckAvailability("continueByVideo").AvailableCount > 0;
	}
	
	public void ShowVideoContinue()
	{
		if (GetInstance().enabled)
			AppEvents.Report ("continueByVideo");
	}
	
	//replenish energy by video
	public bool HasReplenishEnergyVideoAds()
	{
		return Takeovers.CheckAvailability("getenergybyvideo") != null && Takeovers.CheckAvailability("getenergybyvideo").AvailableCount > 0;
	}
	
	public void ShowVideoReplenishEnergy()
	{
		if (GetInstance().enabled)
			AppEvents.Report ("getenergybyvideo");
	}
	
	//tunnel by video
	public bool HasTunnelVideoAds()
	{
		return Takeovers.CheckAvailability("restbyvideo") != null && Takeovers.CheckAvailability("restbyvideo").AvailableCount > 0;
	}
	
	public void ShowVideoTunnel()
	{
		if (GetInstance().enabled)
			AppEvents.Report ("restbyvideo");
	}
	
	//customer support
	public void ShowCustomerSupport()
	{
		if (GetInstance().enabled)
			AppEvents.Report ("customersupport");
	}
	
	//more games/apps
	public bool HasMoreApps()
	{
		return Takeovers.CheckAvailability("moreapps") != null && Takeovers.CheckAvailability("moreapps").AvailableCount > 0;
	}
	
	public void ShowMoreApps()
	{
		if (GetInstance().enabled)
			AppEvents.Report ("moreapps");
	}
	
	public bool HasOffers()
	{
		return Takeovers.CheckAvailability("offers") != null && Takeovers.CheckAvailability("offers").AvailableCount > 0;
	}

	public void ShowFeatured()
	{
		Debug.Log ("ShowFeatured");
		if (GetInstance().enabled)
			AppEvents.Report ("menu");
	}
	
	/// <summary>
	/// promoCount grows only while showPromo is set, and the promo goes straight to AppEvents, not
	/// through the queue or its holds.
	/// </summary>
	void AttemptShowPromo(string ev)
	{
		if (showPromo) {
			promoCount++;
			if(promoCount % promoFrequency == 0)
			{
				Evsarix.AppEvent.AppEvents.Report(ev);
			}
		}
	}
	
	public void RequestPurchase(string packageName)
	{
		if (GetInstance().enabled)
			VirtualStore.Purchase(packageName);
	}
	
	//facebook
	public bool IsFacebookLoggedIn()
	{
		return Evsarix.Facebook.Facebook.IsLoggedIn();
	}

	#region ReportApp SDK
	/// <summary>
	/// Only queues the name; nothing is sent until reportEvents runs.
	/// </summary>
	public void Report(string name){
		appEvents.Add(name);
	}

	public void Report(string name, Hashtable param){
		AppEventParams newEvent = new AppEventParams();
		newEvent.name = name;
		newEvent.param = param;
		appEventParams.Add(newEvent);
	}

	/// <summary>
	/// Started from several places; a second start exits at once and leaves the running drain to
	/// finish both queues.
	/// </summary>
	IEnumerator reportEvents(){
		if(reportEventsRunning)
			yield break;

		reportEventsRunning = true;

		//wait a bit to see if user is currently in the middle of playing / transitioning to a new view,
		//unless a pause or quit sends at once
		if(reportEventsWaitFrames)
			yield return new WaitForFixedUpdate();

		while(appEvents.Count>0){
			// Holds off while the player is on the title, in gameplay or busy screens, unless a pause or quit
			// has cleared the frame waits.
			while((currentGameState == GameController.gameState.startMenu 
			   || currentGameState == GameController.gameState.opening 
			   || currentGameState == GameController.gameState.playing 
			   || currentGameState == GameController.gameState.characterStore 
			   || currentGameState == GameController.gameState.askForContinue 
			   || MenuController.GetInstance().ContainsView(UIViewType.MissionClear))
			      && reportEventsWaitFrames){
				yield return null;
			}

			while(reportEventsOnHold && reportEventsWaitFrames){
				yield return null;
			}

			LogController.Log("Reporting app event: " + (appEvents[appEvents.Count-1] as string));

			// Reads the newest entry: with a then b queued, b is sent and removed first.
			AppEvents.Report(appEvents[appEvents.Count-1] as string);

			appEvents.RemoveAt(appEvents.Count-1);
			
			// Sends one event per frame normally; with frame waits off, the rest go out without
			// yielding.
			if(reportEventsWaitFrames){
				yield return null;
			}
		}
		
		while(appEventParams.Count>0){
			while((currentGameState == GameController.gameState.startMenu 
			   || currentGameState == GameController.gameState.opening 
			   || currentGameState == GameController.gameState.playing 
			   || currentGameState == GameController.gameState.characterStore 
			   || currentGameState == GameController.gameState.askForContinue 
			   || MenuController.GetInstance().ContainsView(UIViewType.MissionClear))
			      && reportEventsWaitFrames){
				yield return null;
			}
			
			while(reportEventsOnHold && reportEventsWaitFrames){
				yield return null;
			}
			
			LogController.Log("Reporting app event: " + (appEventParams[appEventParams.Count-1] as AppEventParams).name);
			
			AppEvents.Report((appEventParams[appEventParams.Count-1] as AppEventParams).name, (appEventParams[appEventParams.Count-1] as AppEventParams).param);
			
			appEventParams.RemoveAt(appEventParams.Count-1);
			
			if(reportEventsWaitFrames){
				yield return null;
			}
		}

		// Restores frame waits after a pause or quit flush, so later drains wait for idle screens
		// again.
		reportEventsWaitFrames = true;
		
		reportEventsRunning = false;
	}
	#endregion


	#region listeners
	void OnGameStateChanged(GameController.gameState lastgameState, GameController.gameState gameState)
	{
		currentGameState = gameState;

		// Each state change holds the queue until a qualifying UI transition finishes.
		reportEventsOnHold = true;

		if(gameState == GameController.gameState.missionReport)
		{
			AttemptShowPromo("promo4");
		}
		else if(gameState == GameController.gameState.store)
		{
			AttemptShowPromo("promo1");
		}
		else if(gameState == GameController.gameState.characterStore)
		{
			// Entering the character store from the store reports promo5, and from any other state
			// promo2; both still count toward promoFrequency.
			if(lastgameState == GameController.gameState.store)
			{
				AttemptShowPromo("promo5");
			}
			else
			{
				AttemptShowPromo("promo2");
			}
		}
		else if(gameState == GameController.gameState.pauseMenu)
		{
			AttemptShowPromo("promo3");
		}
		
		#region virtual store: show product list
		if(gameState == GameController.gameState.IAP
		   || gameState == GameController.gameState.startMenu)
		{
			VirtualStore.QueryProductPackages(new ProductPackageQuery());
		}
		#endregion
		
		#region show featured on stats and missions
		if(gameState == GameController.gameState.stats
		   || gameState == GameController.gameState.missions)
		{
			ShowFeatured();
		}
		#endregion
		
		#region count returns from game
		if(gameState == GameController.gameState.startMenu)
		{
			if(lastgameState == GameController.gameState.pauseMenu
			   || lastgameState == GameController.gameState.gameOver)
			{
				// Counts returns to the title from a pause or a game over. It starts from
				// PlayerData.totalGames in onGameInit.
				sf ++;
			}
		}
		#endregion
	}

	void onUITransFinished(UIViewType type){
		if(type!=UIViewType.Title && type!=UIViewType.None){
			reportEventsOnHold = false;
			StartCoroutine(reportEvents());
		}
	}

	void OnApplicationQuit()
	{
		// StartCoroutine runs a coroutine immediately up to its first yield, and with frame waits
		// off there is none, so when no drain is running the whole queue is sent before this
		// returns.
		reportEventsWaitFrames = false;

		if(!reportEventsRunning){
			StartCoroutine(reportEvents());
		}
	}

	/// <summary>
	/// Flushes on both pause and resume; only a pause (b true) clears isShowingAD.
	/// </summary>
	void OnApplicationPause(bool b)
	{
		reportEventsWaitFrames = false;
		
		if(!reportEventsRunning){
			StartCoroutine(reportEvents());
		}

		if(b)
		{
			isShowingAD = false;
		}
	}
	

	//event listeners
	void addListeners()
	{
		#region PPA
		PPAController.OnPPACompleted += onPPACompleted;
		#endregion
		
		#region GameController
		GameController.OnGameStateChanged += OnGameStateChanged;
		GameController.OnGameInit += onGameInit;
		#endregion
		
		#region UIViewComponent
		UIViewComponent.OnTransitionFinished_on += onUITransFinished;
		#endregion
	}
	
	void removeListeners()
	{
		#region PPA
		PPAController.OnPPACompleted -= onPPACompleted;
		#endregion
		
		#region GameController
		GameController.OnGameStateChanged -= OnGameStateChanged;
		GameController.OnGameInit -= onGameInit;
		#endregion
		

		#region UIViewComponent
		UIViewComponent.OnTransitionFinished_on -= onUITransFinished;
		#endregion
	}

	void onGameInit()
	{
		#region evsarix callback
		// Runs on every game init, so each callback is removed before it is added again.
		Evsarix.Evsarix.RemoveCallback(_callback);
		Evsarix.Evsarix.AddCallback (_callback);
		Evsarix.Evsarix.RemoveCallback(_logCallback);
		Evsarix.Evsarix.AddCallback (_logCallback);
		
		Takeovers.ShowBuiltinUI = true;
		#endregion
		
		// The return counter restarts from the stored total game count on each init.
		sf = PlayerData.totalGames;
	}
	
	
	IEnumerator ShowFeaturedDelayed()
	{
		yield return new WaitForSeconds(1.5f);
		ShowFeatured();
	}
	
	void onPPACompleted(string number)
	{
		// Sends the PPA number directly as an event name, bypassing the queue and its holds.
		AppEvents.Report(number);
	}
	#endregion
}
