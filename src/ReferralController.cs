/*
 * Runs the referral screen: it gives the player a six-character code with a built-in check digit,
 * accepts friends' codes, counts referred friends in PlayerData and grants the reward whose friend
 * threshold is reached. A coroutine probes the network every ten seconds. checkReferral hides
 * friend entries and refreshes the count label, and it is re-run when Update sees the connection
 * come back, when the state changes to the start menu and on resume from pause. Accepted codes
 * raise static events that ReferralFriendController turns into a popup. The code can also be
 * shared through a Facebook feed dialog, and test helpers are driven by d_test.
 */
using UnityEngine;
using System.Collections;
using Evsarix;
using System;
using System.Collections.Generic;

/// <summary>
/// Pairs a reward with the exact referred-friend count at which submitReferralCode grants it;
/// checkReferral reads indexes 1 and 2, so at least three entries are needed.
/// </summary>
[System.Serializable]
public class ReferralRewardInfo
{
	public ReferralReward reward;
	public int friends;
}

public class ReferralController : MonoBehaviour, IEvsarixCallback, Evsarix.Facebook.IFacebookDialogCallback
{
	public static Action OnVerificationFailed;
	public static Action OnVerificationSucceeded;
	public static Action<List<ReferralReward>> OnReferralReward;
	public static Action<int> OnNewFriends;



	public UILabel uil_referralCode;
	public ReferralRewardInfo[] rewards;
	public float[] chanceReferral = {0.35f,0.35f,0.2f,0.08f,0.02f};

	/// <summary>
	/// Indexed in step with rewards, so it needs at least as many entries; an entry is active once
	/// its threshold is reached.
	/// </summary>
	public GameObject[] rewardStatus;

	public GameObject codeEnterSet;
	public GameObject nonCodeEnterSet;

	public UIInput inputLabelInput;
	public UILabel inputLabel;

	public UILabel uil_fdNum;
	public UILabel uil_fd_label;

	private bool IsThereConnection;

	/// <summary>
	/// Holds last frame's IsThereConnection so Update can spot the false-to-true change.
	/// </summary>
	private bool WasThereConnection;

	public UIDraggablePanel panel;

	public UILabel friendCountLabel;
	public UISprite rewardSprite;
	public UILabel rewardDescription;

	public GameObject friend3;
	public GameObject friend5;

	#region instance
	private static ReferralController _instance;
	
	public static ReferralController GetInstance () {
		return _instance;
	}
	#endregion
	
	private void Awake () {
		// The latest instance to wake replaces the static one; GetInstance returns null before any
		// Awake.
		_instance = this;
		StartCoroutine(TestConnection());
	}
	
	private void Start () {
		Evsarix.Evsarix.AddCallback(this, new string[]{});

		// A code is generated only while none is stored, so a stored code is reused.
		if(PlayerData.referralCode==string.Empty)
			PlayerData.referralCode = generateReferralCode();

		uil_referralCode.text = PlayerData.referralCode;

		updateReferralStatus();
		checkReferral();

		// shareFB sends whatever fbParams holds, and it is filled only here.
		fbParams.Add("caption","Champion Football Euro Streets");
		fbParams.Add("description",string.Format(Localization.Localize("Enter my code {0} to get reward. Let's play!"),PlayerData.referralCode));
		fbParams.Add("link",AppConfigController.GetCurrentAppConfig().googlePlayStoreLink);

		GameController.OnGameStateChanged += OnGameStateChanged;
	}

	void OnDestroy()
	{
		GameController.OnGameStateChanged -= OnGameStateChanged;
	}

	void OnGameStateChanged (GameController.gameState lastgameState,GameController.gameState gameState) {
		if( gameState == GameController.gameState.startMenu )
			checkReferral();
		
	}
	
	private void Update() {

		// && binds tighter than ||, so this fires on the frame the connection comes back, or on
		// every frame while d_test is set.
		if( !WasThereConnection && IsThereConnection || d_test ) {
			if( GameController.GetInstance().currentGameState == GameController.gameState.startMenu ) {
				checkReferral();
				
			}
		}

		WasThereConnection = IsThereConnection;
	}

	private void OnApplicationPause( bool b ) {
		if (!b) {
			checkReferral();
		}
	}

	
	/// <summary>
	/// Hides the third-friend entry and moves the fifth-friend entry up to y -140 when duck is
	/// already unlocked but the friend count is below rewards[1]; likewise hides the fifth-friend
	/// entry when ox is unlocked below rewards[2].
	/// </summary>
	private void checkReferral () {

		Debug.Log("checkReferral"+PlayerData.getCharacterUnlocked("duck"));

		if( rewards[1].friends > PlayerData.referredFriends && PlayerData.getCharacterUnlocked("duck") ) {
			friend3.SetActive(false);
			Vector3 t = friend5.transform.localPosition;
			t.y = -140f;
			friend5.transform.localPosition = t;
		}

		if( rewards[2].friends > PlayerData.referredFriends && PlayerData.getCharacterUnlocked("ox") ) {
			friend5.SetActive(false);
		}
		
		UpdateFriendCountLabel();
	}


	
	
	/// <summary>
	/// Takes the first five install-ID characters, sums them as hex digits and inserts the sum
	/// modulo 16 as a hex digit at position 1. Example: a1b2c gives 10+1+11+2+12 = 36, 36 % 16 = 4,
	/// so the code is A41B2C. The ID needs five hex characters, or Substring or int.Parse throws.
	/// </summary>
	private string generateReferralCode() {
		
		string _installID = Evsarix.Evsarix.GetDeviceId().InstallId;
		string _tempCode =  _installID.Substring(0,5);
		int _check = 0;
		for(int i=0; i<5; i++) {
			_check+= int.Parse(_tempCode.Substring(i,1),System.Globalization.NumberStyles.HexNumber);
		}
		return (_tempCode.Substring(0,1)+(_check%16).ToString("X")+_tempCode.Substring(1,4)).ToUpper();
		
	}
	
	
	/// <summary>
	/// Mirror of generateReferralCode: rejects anything that is not six characters or that equals
	/// the player's own code ignoring case, then requires each character except index 1 to be a hex
	/// digit whose sum modulo 16 equals the hex digit at index 1. A41B2C passes: 36 % 16 = 4.
	/// </summary>
	private bool verifyReferralCode(string s) {
		if( s.Length != 6 )
			return false;
		
		if( PlayerData.referralCode.ToLower() == s.ToLower() )
			return false;
		
		int _sum = 0;
		for(int i=0; i<6; i++) {
			if(i==1) 
				continue;
			int _temp = 0;
			if(int.TryParse(s.Substring(i,1),System.Globalization.NumberStyles.HexNumber,null,out _temp))
				_sum+=_temp;
			else
				return false;
		}
		
		int _check = 0;
		if(int.TryParse(s.Substring(1,1),System.Globalization.NumberStyles.HexNumber,null,out _check)) {
			if(_sum%16 != _check )
			{
				Debug.LogWarning("% false "+_sum+" "+_check);
				return false;
			}
		}else{
			Debug.LogWarning("j false");
			return false;
		}
		
		Debug.LogWarning(string.Empty+_sum+" "+_check);
		return true;
	}

	/// <summary>
	/// Loops forever with ten-second waits; a second host is tried only when the first request
	/// reports an error, and while d_test is set no request is made and IsThereConnection keeps its
	/// last value.
	/// </summary>
	private IEnumerator TestConnection () {
		while(true){
			if( d_test ){
				yield return true; 
				yield return new WaitForSeconds(10f);
			}else{
				WWW testPing = new WWW("http://www.google.com"); 
				
				yield return testPing;
				
				IsThereConnection = string.IsNullOrEmpty(testPing.error);
				
				testPing.Dispose();
				
				if( !IsThereConnection ) {
					testPing = new WWW("http://www.baidu.com"); 
				
					yield return testPing;
				
					IsThereConnection = string.IsNullOrEmpty(testPing.error);
				
					testPing.Dispose();
				}
				
				yield return new WaitForSeconds(10f);
			}

		}
	}
	
	
	/// <summary>
	/// Refused while offline. A code counts once: it is appended to referralSubmittedCodes with a
	/// trailing underscore, and a later match is rejected ignoring case.
	/// </summary>
	private void submitReferralCode(string s) {
		
		if( !IsThereConnection ){
			MenuController.ShowPopUP(Localization.instance.Get("Please ensure you are connected to the Internet"));
			return;
		}
		
		if( verifyReferralCode(s) && !PlayerData.referralSubmittedCodes.ToLower().Contains(s.ToLower()) ) {
			PlayerData.referralSubmittedCodes = PlayerData.referralSubmittedCodes+s+"_";
			
			if( OnVerificationSucceeded != null )
				OnVerificationSucceeded();
						
			PlayerData.referredFriends++;

			List<ReferralReward> granted = new List<ReferralReward>();
			for(int i = 0 ;i<rewards.Length ; i++) {
				// Matching by equality grants each threshold only on the submission that reaches
				// it, e.g. going from 2 to 3 friends grants every entry with friends == 3.
				if( PlayerData.referredFriends == rewards[i].friends ){
					receiveReward(rewards[i].reward);
					granted.Add(rewards[i].reward);
				}
			}

			// Raised even when granted is empty; OnNewFriends follows, so the popup text is set
			// before its view is added.
			if( OnReferralReward != null )
				OnReferralReward(granted);
			if( OnNewFriends != null )
				OnNewFriends(1);
			
			updateReferralStatus();
		} else {
			if( OnVerificationFailed != null )
				OnVerificationFailed();
				
			MenuController.ShowPopUP(Localization.instance.Get("The referral code is invalid."));
		}
	}
	
	
	
	private void OnSubmit() {
		submitReferralCode(inputLabel.text);
		Debug.Log("Clear");
		// Cleared whether or not the code was accepted.
		inputLabelInput.text = string.Empty;
	}
	
	[ContextMenu("code")]
	void d_gen(){
		string t = generateReferralCode();
		bool i = verifyReferralCode(t);
		Debug.LogWarning(t+" "+i);
	}
	


	
	private void updateReferralStatus() {
		int _num = PlayerData.referredFriends;
		for(int i = 0 ;i<rewards.Length ; i++) {
			if( rewards[i].friends <= _num ){
				rewardStatus[i].SetActive(true);
			}else{
				rewardStatus[i].SetActive(false);
			}
		}
		
		uil_fdNum.text = _num+"";
		
		if(PlayerData.referralCodeEntered) {
			codeEnterSet.SetActive(false);
			nonCodeEnterSet.SetActive(true);

		}else {
			codeEnterSet.SetActive(true);
			nonCodeEnterSet.SetActive(false);
		}
		

		
		
		UpdateFriendCountLabel();
	}
	
	/// <summary>
	/// Applies one reward to PlayerData. t_ret turns false only when duck or ox was already
	/// unlocked, so the success view is not added again; only the coin and those two character
	/// cases set rewardSprite and rewardDescription.
	/// </summary>
	private void receiveReward(ReferralReward r) {
		bool t_ret = true;

		Debug.Log("receiveReward");

		switch(r) {
		case ReferralReward.Gem_1:
			PlayerData.gems+=1;
			break;
		case ReferralReward.Gem_5:
			PlayerData.gems+=5;
			break;
		case ReferralReward.cha_7:
			PlayerData.setCharacterUnlocked("Puppy_7",true);
			break;
		case ReferralReward.cha_6:
			PlayerData.setCharacterUnlocked("Puppy_6",true);
			break;
		case ReferralReward.cha_cos_3:
			PlayerData.setCharacterUnlocked("Puppy_Cos_3",true);
			break;
		case ReferralReward.Coin_1000:
			PlayerData.currency+=1000;
			PlayerData.totalCoins+=1000;

			rewardSprite.spriteName = "popup_iap_coin1";
			rewardDescription.text = "1000 "+Localization.Localize("Coins");
			break;
		case ReferralReward.cha_duck:
			if( PlayerData.getCharacterUnlocked("duck") ){
				t_ret = false;
			}

			PlayerData.setCharacterUnlocked("duck",true);
			rewardSprite.spriteName = "referral_char_Duck";
			rewardDescription.text = "Webley";
			break;
		case ReferralReward.cha_ox:
			if( PlayerData.getCharacterUnlocked("ox") ){
				t_ret = false;
			}

			PlayerData.setCharacterUnlocked("ox",true);
			rewardSprite.spriteName = "referral_char_OX";
			rewardDescription.text = "Brock";
			break;
		}

		if( t_ret )
			MenuController.GetInstance().AddView(UIViewType.Referral_success);
	}
	
	private void UpdateFriendCountLabel() {

		Debug.Log("UpdateFriendCountLabel");

		// Blank at zero, singular at one, e.g. 3 gives 3 followed by the localized Friends.
		if(PlayerData.referredFriends == 0)
			friendCountLabel.text = string.Empty;
		else
			friendCountLabel.text = PlayerData.referredFriends+" "+((PlayerData.referredFriends == 1)?Localization.Localize("Friend"):Localization.Localize("Friends"));
	}

	Hashtable fbParams = new Hashtable();



	public void shareFB () {
		Debug.Log("Share FB "+MiniJsonExtensions.toJson(fbParams));

		Evsarix.Facebook.Facebook.ShowDialog("feed", fbParams, null );
	}

	/// <summary>
	/// Marks the code as shared only when no exception comes back; post_id is read from cargo, not
	/// response.
	/// </summary>
	public void OnFacebookDialogRespond(Hashtable response, Hashtable cargo, Evsarix.Facebook.FacebookDialogException exception)
	{
		if( exception == null )
		{
			PlayerData.referralCodeShared = true;

			if (cargo.ContainsKey("post_id"))
			{
				LogController.Log("Posted to wall, post_id: " + cargo["post_id"]);
			}
		}
		else
		{
			LogController.Log("Post to wall failed : " + MiniJsonExtensions.toJson(cargo));
		}
	}
	
	
	void endAnimation() {
		panel.repositionClipping = true;
	}
	




	//test Area
	[ContextMenu("Emulate add friend")]
	void d_add(){
		d_test = true;

		PlayerData.referralCodeShared = true;
		PlayerData.lastTimeCheckReferral = DateTime.Now.AddDays(-2d).ToString();
		Debug.LogWarning(DateTime.Now.AddDays(-2d).ToString());
	}
	
	[ContextMenu("Set friend num")]
	void d_fd(){
		PlayerData.referredFriends = d_fdNum;
	}
	
	[ContextMenu("Success")]
	void d_s(){
		MenuController.GetInstance().AddView(UIViewType.Referral_success);
	}
	
	[ContextMenu("Test")]
	private void d_t(){
		d_test = true;
	}
	
	private void d_st(){
		d_test = false;
	}

	private bool d_test;

	private bool d_shared;

	private int d_fdNum;
	
	/// <summary>
	/// While d_test is set, the buttons fake a friend, reset the count, show the success view,
	/// clear the entered-code flag and show the connection flag.
	/// </summary>
	void OnG2UI()
	{
		GUILayout.BeginVertical();
		
		if(d_test) {
			if(GUILayout.Button("Gen Fd")) {
				d_add();
			}
			if(GUILayout.Button("reset Fd")) {
				d_fdNum = 0;
				d_fd();
				
				updateReferralStatus();
			}
			if(GUILayout.Button("show success")) {
				d_s();
			}
			if(GUILayout.Button("reset code")) {
				PlayerData.referralCodeEntered = false;
				updateReferralStatus();
			}

			if(GUILayout.Button("Shared code: "+d_shared+" (Refresh)")) {
				d_shared = PlayerData.referralCodeShared;
			}

			
			if(GUILayout.Button("Internet: "+IsThereConnection)) {}
			
			if(GUILayout.Button("Stop test")) {
				d_test = false;
			}
		}else {
			if(GUILayout.Button("Start test")) {
				d_test = true;
			}
		}
		
		GUILayout.EndVertical();
	}
	
	
}
