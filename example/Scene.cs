// What the Unity scene and its prefabs hold: the GameObjects, their components and their inspector values.
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// Builds the whole game scene in code: settings, localization, cameras, managers, the
/// GameController, the NGUI screens and the run's prefabs, setting every inspector field by
/// assignment. Objects meant to wake at load are made with Root, which creates them inactive and
/// records them in _roots; everything else hangs below a root or below the inactive Prefabs holder.
/// Panel pairs a panel with the game states MenuController shows it for, and View registers views
/// that have no state. Build wires everything first and activates the roots only as its last step,
/// so no component wakes before the references it reads are set.
/// </summary>
public static class Scene
{
	/// <summary>
	/// Set by Build to the scene's GameController, for use by code outside this class.
	/// </summary>
	public static GameController Game;
	/// <summary>
	/// Every object made by Root, in creation order; Build activates them in this order at its end.
	/// </summary>
	static List<GameObject> _roots = new List<GameObject>();
	/// <summary>
	/// Views registered by View; Build gives this list to MenuController.views.
	/// </summary>
	static List<UIViewComponent> _views = new List<UIViewComponent>();
	/// <summary>
	/// One entry per game state passed to Panel, so a panel shown for several states appears
	/// several times.
	/// </summary>
	static List<MenuController.StatePanel> _panels = new List<MenuController.StatePanel>();
	/// <summary>
	/// Transform of the inactive Prefabs holder; Build sets it first, and Prefab depends on it.
	/// </summary>
	static Transform _prefabs;

	#region building blocks
	/// <summary>
	/// Created inactive so none of its components wake while Build is still wiring fields; Build
	/// activates it through _roots at the end.
	/// </summary>
	static GameObject Root(string name)
	{
		GameObject go = new GameObject(name);
		go.SetActive(false);
		_roots.Add(go);
		return go;
	}

	/// <summary>
	/// Parenting happens before SetActive, so a child made under an inactive root stays asleep
	/// until that root activates. Passing active false keeps the child hidden even after that.
	/// </summary>
	static GameObject Child(string name, Transform parent, bool active = true)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent;
		go.SetActive(active);
		return go;
	}

	/// <summary>
	/// A prefab: active itself, under an inactive holder, so it never runs but its copies do.
	/// </summary>
	static GameObject Prefab(string name)
	{
		return Child(name, _prefabs);
	}

	static UILabel Label(string name, Transform parent, string text = "")
	{
		UILabel l = Child(name, parent).AddComponent<UILabel>();
		l.text = text;
		return l;
	}

	/// <summary>
	/// The key serves as both the object's name and the UILocalizeWithFont key, and the label's own
	/// text starts empty.
	/// </summary>
	static UILabel Localized(string key, Transform parent)
	{
		UILabel l = Label(key, parent);
		l.gameObject.AddComponent<UILocalizeWithFont>().key = key;
		return l;
	}

	static UISprite Sprite(string name, Transform parent)
	{
		return Child(name, parent).AddComponent<UISprite>();
	}

	/// <summary>
	/// The button is named after its event type, for example "TapToStart", which is the name
	/// Program.Click looks up. Several screens hold buttons of the same type, such as MainMenu, and
	/// so share a name. The BoxCollider is the collider that Click tests for enabled.
	/// </summary>
	static GameObject Button(GuiEvents.GuiEventType type, Transform parent)
	{
		GameObject go = Child(type.ToString(), parent);
		go.AddComponent<GuiEvents>().guiEventType = type;
		go.AddComponent<UIButton>();
		go.AddComponent<BoxCollider>();
		return go;
	}

	/// <summary>
	/// Records one StatePanel per state, all sharing this GameObject; the HUD's six states give six
	/// entries. Unlike View, a panel is not added to _views.
	/// </summary>
	static GameObject Panel(UIViewType type, Transform parent, params GameController.gameState[] states)
	{
		GameObject go = Child("Panel " + type, parent);
		go.AddComponent<UIViewComponent>().viewType = type;
		foreach (GameController.gameState state in states)
		{
			MenuController.StatePanel p = new MenuController.StatePanel();
			p.gameState = state;
			p.panel = go;
			_panels.Add(p);
		}
		return go;
	}

	/// <summary>
	/// Registers the view in _views with no game state.
	/// </summary>
	static GameObject View(UIViewType type, Transform parent)
	{
		GameObject go = Child("View " + type, parent);
		UIViewComponent v = go.AddComponent<UIViewComponent>();
		v.viewType = type;
		_views.Add(v);
		return go;
	}

	/// <summary>
	/// Each IAP button gets its own AudioSource, added before the IAPBtn.
	/// </summary>
	static IAPBtn IAPButton(string name, IAPBtn.IAPType type, Transform parent)
	{
		GameObject go = Child(name, parent);
		go.AddComponent<AudioSource>();
		IAPBtn b = go.AddComponent<IAPBtn>();
		b.iapType = type;
		return b;
	}

	static AnimationClip Clip(string name, float length)
	{
		return new AnimationClip(name, length);
	}

	/// <summary>
	/// One clip per name, all of the same length, each registered on anim under its name and
	/// returned in argument order.
	/// </summary>
	static List<AnimationClip> Clips(Animation anim, float length, params string[] names)
	{
		List<AnimationClip> list = new List<AnimationClip>();
		foreach (string n in names)
		{
			AnimationClip c = Clip(n, length);
			anim.AddClip(c, n);
			list.Add(c);
		}
		return list;
	}

	/// <summary>
	/// Single-clip form of Clips, for fields that hold one clip.
	/// </summary>
	static AnimationClip AddClip(Animation anim, string name, float length)
	{
		AnimationClip c = Clip(name, length);
		anim.AddClip(c, name);
		return c;
	}

	static Material Mat(string name)
	{
		return new Material(name);
	}

	/// <summary>
	/// missionGoogleKey is the enum member's name, so Distance300 gives "Distance300".
	/// </summary>
	static MissionAchievement Mission(MissionsController.MissionList key, CurrencyType currency, int amount)
	{
		MissionAchievement m = new MissionAchievement();
		m.missionKey = key;
		m.missionGoogleKey = key.ToString();
		m.missionReward = new MissionReward();
		m.missionReward.currency = currency;
		m.missionReward.amount = amount;
		return m;
	}
	#endregion

	/// <summary>
	/// Builds the scene and wakes it, as loading it in Unity would.
	/// </summary>
	public static void Build()
	{
		// Clearing the registries lets a second Build start from empty lists.
		_roots.Clear();
		_views.Clear();
		_panels.Clear();
		// The holder is not made through Root, so it is never activated, and prefabs under it
		// never run while their copies can.
		GameObject prefabHolder = new GameObject("Prefabs");
		prefabHolder.SetActive(false);
		_prefabs = prefabHolder.transform;

		#region settings
		// GlobalSettings is the first root, so it comes first in the activation order.
		Root("GlobalSettings").AddComponent<GlobalSettings>();
		GameCharSceneSetting gcs = Root("GameCharSceneSetting").AddComponent<GameCharSceneSetting>();
		// info is filled in below and read again later in Build for the localization languages and
		// by BuildRun.
		GameCharSceneInfo info = gcs.gameCharSceneInfo;
		info.bundleID = "com.example.runner";
		info.gameSeries = GameSeries.Football;
		info.ownedChar = "Puppy_1";
		info.gameScene = "Game";
		info.gameControlType = GameControlType.Swipe;
		info.scoreLeaderboardID = "leaderboard_score";
		info.distanceLeaderboardID = "leaderboard_distance";
		// The one language asset, loaded from Resources by name; the Localization component
		// receives this same array.
		info.language = new TextAsset[] { Resources.Load("English") as TextAsset };
		info.canContinue = true;
		info.canGooglePlayServices = false;
		info.hasFacebook = true;
		info.hasAmazonGameCircle = false;
		info.charPricing = new List<CharPricingInfo>();
		// Three characters: Puppy_1, the owned one, costs 0 and the other two cost 5000 coins.
		// BuildRun makes one runner prefab per entry in this order.
		foreach (string c in new string[] { "Puppy_1", "Puppy_6", "Puppy_7" })
		{
			CharPricingInfo p = new CharPricingInfo();
			p.charType = c;
			p.currencyType = CurrencyType.Coin;
			p.price = c == "Puppy_1" ? 0 : 5000;
			// An empty array rather than null, for code that walks the upgrade mappings.
			p.upgradeMappings = new UpgradeMapping[0];
			info.charPricing.Add(p);
		}
		// Seven packages, five granting coins and two granting gems, each given as a name, a
		// currency and an amount.
		info.consumablePackageMappings = new ConsumablePackageMapping[] {
			new ConsumablePackageMapping("coinpack1", CurrencyType.Coin, 2500),
			new ConsumablePackageMapping("coinpack2", CurrencyType.Coin, 8000),
			new ConsumablePackageMapping("coinpack3", CurrencyType.Coin, 15000),
			new ConsumablePackageMapping("coinpack4", CurrencyType.Coin, 35000),
			new ConsumablePackageMapping("coinpack5", CurrencyType.Coin, 80000),
			new ConsumablePackageMapping("gempack1", CurrencyType.Gem, 10),
			new ConsumablePackageMapping("gempack2", CurrencyType.Gem, 60),
		};
		info.powerupMappings = new PowerupMapping[] {
			new PowerupMapping(PowerupsController.PowerupType.Magnet, 1, CurrencyType.Coin, 500),
			new PowerupMapping(PowerupsController.PowerupType.MegaCoin, 1, CurrencyType.Coin, 500),
		};
		info.utilMappings = new UtilMapping[] {
			new UtilMapping(StoreUtil.UtilityType.Ahead1000, CurrencyType.Coin, 1000),
			new UtilMapping(StoreUtil.UtilityType.Ahead2500, CurrencyType.Coin, 2500),
		};
		info.dailyRewardMappings = new DailyRewardMapping[] {
			new DailyRewardMapping("Coin_500"), new DailyRewardMapping("Gem_1"), new DailyRewardMapping("Ahead1000"),
		};
		// Six missions, rewarding 100 or 200 coins, except Distance1000, which gives one gem.
		info.missionAchievementList = new List<MissionAchievement> {
			Mission(MissionsController.MissionList.Distance300, CurrencyType.Coin, 100),
			Mission(MissionsController.MissionList.Coins30, CurrencyType.Coin, 100),
			Mission(MissionsController.MissionList.Powerups2, CurrencyType.Coin, 200),
			Mission(MissionsController.MissionList.Score3000, CurrencyType.Coin, 200),
			Mission(MissionsController.MissionList.Stumbles2, CurrencyType.Coin, 200),
			Mission(MissionsController.MissionList.Distance1000, CurrencyType.Gem, 1),
		};
		// This static assignment happens during Build itself, before any root has been activated.
		Evsarix.Facebook.Facebook.AppNamespace = AppConfigController.GetCurrentAppConfig().facebookNamespace;

		GameObject loc = Root("Localization");
		Localization localization = loc.AddComponent<Localization>();
		// Localization starts in English, and LocalizedFontSettings maps English to the single
		// font created under this root.
		localization.languages = info.language;
		localization.startingLanguage = "English";
		LocalizedFontSettings fonts = loc.AddComponent<LocalizedFontSettings>();
		UIFont font = Child("EnglishFont", loc.transform).AddComponent<UIFont>();
		fonts.fonts = new List<UILocalizedFont>();
		UILocalizedFont lf = new UILocalizedFont();
		lf.language = "English";
		lf.font = font;
		fonts.fonts.Add(lf);
		#endregion

		#region cameras
		// The tag lets lookups by the MainCamera tag find this camera.
		GameObject mainCam = Root("Main Camera");
		mainCam.tag = "MainCamera";
		mainCam.AddComponent<Camera>();
		mainCam.AddComponent<CameraController>();
		// Kept so StaminaBar and GameController can be given the UI camera further down.
		Camera uiCam = Root("UI Camera").AddComponent<Camera>();
		#endregion

		#region managers
		GameObject evsarix = Root("EvsarixController");
		// showPromo is set while the root is still inactive, so the value is in place when the
		// component wakes.
		evsarix.AddComponent<EvsarixController>().showPromo = true;
		GameObject fb = Root("FBLeaderboardController");
		fb.AddComponent<FBLeaderboardController>();
		Root("PurchaseController").AddComponent<PurchaseController>();
		MissionsController missions = Root("MissionsController").AddComponent<MissionsController>();
		MultipleChoiceController mcc = Root("MultipleChoiceController").AddComponent<MultipleChoiceController>();
		#endregion

		GameObject gcGo = Root("GameController");
		GameController gc = gcGo.AddComponent<GameController>();
		// Game is published here, before any root is activated.
		Game = gc;
		gcGo.AddComponent<AudioSource>();

		#region UI
		GameObject uiRoot = Root("UI Root");
		Transform ui = uiRoot.transform;
		MenuController menu = uiRoot.AddComponent<MenuController>();
		// _panels and _views are still empty at this point; the Panel and View calls further down
		// fill them.
		menu.statePanels = _panels;
		menu.views = _views;
		uiRoot.AddComponent<EnergyController>();
		uiRoot.AddComponent<GoogleGameController>();
		CharacterShopController shop = uiRoot.AddComponent<CharacterShopController>();
		DailyBonusController dbc = uiRoot.AddComponent<DailyBonusController>();

		// The message popup.
		GameObject popUp = View(UIViewType.PopUp, ui);
		// The OK button sends ClosePopUp to the UI Root object, which carries MenuController and
		// the other UI controllers.
		menu.popUpLabel = Label("PopUpText", popUp.transform);
		UIButtonMessage ok = Child("PopUp OK", popUp.transform).AddComponent<UIButtonMessage>();
		ok.target = uiRoot;
		ok.functionName = "ClosePopUp";

		// Title
		Transform title = Panel(UIViewType.Title, ui, GameController.gameState.startMenu).transform;
		// Fourteen title buttons, each named after its event type.
		foreach (GuiEvents.GuiEventType t in new GuiEvents.GuiEventType[] {
			GuiEvents.GuiEventType.TapToStart, GuiEvents.GuiEventType.Options, GuiEvents.GuiEventType.Mission,
			GuiEvents.GuiEventType.Store, GuiEvents.GuiEventType.CharacterStore, GuiEvents.GuiEventType.LeaderBoard,
			GuiEvents.GuiEventType.Ranking, GuiEvents.GuiEventType.FBRanking, GuiEvents.GuiEventType.DailyBonus,
			GuiEvents.GuiEventType.IAP, GuiEvents.GuiEventType.Poke, GuiEvents.GuiEventType.Referral,
			GuiEvents.GuiEventType.GPGSLeaderboard, GuiEvents.GuiEventType.LikeFacebook })
		{
			Button(t, title);
		}
		IAPButton("IAP FreeCoinsFromTitle", IAPBtn.IAPType.FreeCoinsFromTitle, title);
		VersionNum version = Child("Version", title).AddComponent<VersionNum>();
		version.uiLabel_VersionNum = Label("VersionLabel", version.transform);
		Localized("title_tap_to_start", title);
		GameObject logo = Child("Title Logo", title);
		Animation logoAnim = logo.AddComponent<Animation>();
		// Three one-second clips on the logo's Animation for PlayRepeatedAnimations to choose
		// among.
		Clips(logoAnim, 1, "logo_a", "logo_b", "logo_c");
		logo.AddComponent<PlayRepeatedAnimations>().mode = PlayRepeatedAnimationsMode.RANDOM_ALWAYS_DIFFERENT_FROM_LAST;
		// The title character is a root of its own, outside the UI, with a looping two-second idle
		// and two 1.5-second alternates.
		GameObject cage = Root("Title Character");
		Animation cageAnim = cage.AddComponent<Animation>();
		CageController cc = cage.AddComponent<CageController>();
		cc.clipIdle = AddClip(cageAnim, "title_idle", 2);
		cc.clipIdle.wrapMode = WrapMode.Loop;
		cc.clipsIdleAlternate = Clips(cageAnim, 1.5f, "title_idle_alt_1", "title_idle_alt_2");

		// The run's HUD
		Transform hud = Panel(UIViewType.None, ui, GameController.gameState.opening, GameController.gameState.playing,
			GameController.gameState.resumeCountDown, GameController.gameState.askQAQuestion,
			GameController.gameState.askForContinue, GameController.gameState.transitionVideo).transform;
		Button(GuiEvents.GuiEventType.Pause, hud);
		Button(GuiEvents.GuiEventType.LeftCamera, hud);
		// Two boost buttons: "Ahead1000" sends boost1000 to the GameController's object and
		// carries an Ahead1000 AheadButton; "Ahead2500" does the same with 2500.
		foreach (string ahead in new string[] { "1000", "2500" })
		{
			UIButtonMessage b = Child("Ahead" + ahead, hud).AddComponent<UIButtonMessage>();
			b.target = gc.gameObject;
			b.functionName = "boost" + ahead;
			b.gameObject.AddComponent<AheadButton>().type = ahead == "1000" ? StoreUtil.UtilityType.Ahead1000 : StoreUtil.UtilityType.Ahead2500;
		}
		// Each call makes a group holding a label and a sprite prefixed "pu", such as puMagnet;
		// the sprite's TweenColor returns through out into the matching tc_ field.
		gc.puMagnet = PowerupIcon("Magnet", "magnetLabel", hud, out gc.tc_Magnet);
		gc.puInvis = PowerupIcon("Invisible", "invisLabel", hud, out gc.tc_Invis);
		gc.puBoost = PowerupIcon("Boost", "boostLabel", hud, out gc.tc_Boost);
		gc.shieldAmountLabel = Label("ShieldAmount", hud);
		gc.bootAmountLabel = Label("BootAmount", hud);
		gc.flyOffPos = Child("FlyOffPos", hud).transform;
		gc.flyOffCoins = new List<UISprite>();
		gc.flyOffCoinsTweenColor = new List<TweenColor>();
		gc.flyOffCoinsButtonTween = new List<UIButtonTween>();
		// Five fly-off coins; the three lists stay index-aligned, with entry i of each belonging
		// to coin i.
		for (int i = 0; i < 5; i++)
		{
			UISprite s = Sprite("FlyOffCoin" + i, hud);
			gc.flyOffCoins.Add(s);
			gc.flyOffCoinsTweenColor.Add(s.gameObject.AddComponent<TweenColor>());
			UIButtonTween bt = s.gameObject.AddComponent<UIButtonTween>();
			bt.tweenTarget = s.gameObject;
			gc.flyOffCoinsButtonTween.Add(bt);
		}
		gc.ps_SliderBarStar = Child("SliderBarStar", hud).AddComponent<ParticleSystem>();
		gc.ps_SliderBarStarLayout = Child("SliderBarStarLayout", hud).AddComponent<ParticleSystem>();
		gc.tran_StarUpgrade = Child("StarUpgrade", hud).transform;
		// Index 0 is null and indices 1 to 3 hold the three upgrade effects, so index n gives the
		// nth effect.
		gc.go_StarUpgradeEff = new GameObject[] { null, Prefab("StarUpgrade1"), Prefab("StarUpgrade2"), Prefab("StarUpgrade3") };
		// Four-entry tables that line up by index: entry 1 pairs a requirement of 10 with a bonus
		// of 100, and entry 3 pairs 30 with 500.
		gc.comboBonusRequirement = new int[] { 0, 10, 20, 30 };
		gc.comboGetBonusScore = new int[] { 0, 100, 250, 500 };
		GameObject combo = Child("ComboScoreAdd", hud);
		gc.uiLabel_ComboSoreAdd = combo.AddComponent<UILabel>();
		gc.tc_ComboScoreAdd = combo.AddComponent<TweenColor>();
		gc.tt_ComboScoreAdd = combo.AddComponent<TweenTransform>();
		gc.ts_ComboScoreAdd = combo.AddComponent<TweenScale>();
		gc.uibt_ComboScoreAdd = combo.AddComponent<UIButtonTween>();
		gc.uibt_ComboScoreAdd.tweenTarget = combo;
		GameObject missionBtn = Child("MissionButton", hud);
		IngameMissionBtn imb = missionBtn.AddComponent<IngameMissionBtn>();
		imb.uiLabel_Mission = Label("MissionText", missionBtn.transform);
		gc.missionButton = missionBtn;
		StaminaBar stamina = Child("StaminaBar", hud).AddComponent<StaminaBar>();
		stamina.gameObject.AddComponent<AudioSource>();
		// The alert object is created inactive, so it stays hidden when the HUD wakes.
		stamina.alertScale = Child("StaminaAlert", stamina.transform, false).AddComponent<TweenScale>();
		stamina.alertStartPercentage = 30;
		stamina.alertStartDuration = 1;
		stamina.alertEndDuration = 0.2f;
		stamina.alertSound = "stamina_alert";
		stamina.alertSound2 = "stamina_alert_fast";
		stamina.slider = Child("StaminaSlider", stamina.transform).AddComponent<UISlider>();
		stamina.curve = AnimationCurve.Linear(0, 0, 1, 1);
		stamina.duration = 0.5f;
		stamina.ui_GAME_Camera = uiCam;
		stamina.flyOff = new List<TweenTransform>();
		stamina.flyOffTweenColor = new List<TweenColor>();
		stamina.flyOffButtonTween = new List<UIButtonTween>();
		stamina.flyOffStart = new List<Transform>();
		stamina.flyOffEnd = new List<Transform>();
		// Two fly-off tweens start disabled, and each calls startSliderAnimation on the stamina
		// bar when it finishes. The five lists stay index-aligned, and each fly-off has its own
		// start and end markers as children.
		for (int i = 0; i < 2; i++)
		{
			GameObject f = Child("StaminaFlyOff" + i, stamina.transform);
			TweenTransform fly = f.AddComponent<TweenTransform>();
			fly.enabled = false;
			fly.eventReceiver = stamina.gameObject;
			fly.callWhenFinished = "startSliderAnimation";
			stamina.flyOff.Add(fly);
			stamina.flyOffTweenColor.Add(f.AddComponent<TweenColor>());
			UIButtonTween bt = f.AddComponent<UIButtonTween>();
			bt.tweenTarget = f;
			stamina.flyOffButtonTween.Add(bt);
			stamina.flyOffStart.Add(Child("Start" + i, f.transform).transform);
			stamina.flyOffEnd.Add(Child("End" + i, f.transform).transform);
		}
		stamina.flyOffDest = Child("StaminaFlyOffDest", stamina.transform).transform;
		stamina.ps_SliderBarStar = Child("StaminaStar", stamina.transform).AddComponent<ParticleSystem>();
		stamina.ps_SliderBarStarLayout = Child("StaminaStarLayout", stamina.transform).AddComponent<ParticleSystem>();
		stamina.addEff = Child("StaminaAddEff", stamina.transform).AddComponent<TweenScale>();

		// The hint label is hidden right after creation, so it stays off when the HUD activates.
		RoadTutorialHint hint = Child("RoadTutorial", hud).AddComponent<RoadTutorialHint>();
		hint.label = Label("RoadTutorialHint", hint.transform);
		hint.label.gameObject.SetActive(false);

		// InputController is a separate root, while its pad lives in the HUD. Each of the four pad
		// buttons points back to it and is named "Pad Up" and so on; Program.Press finds them by
		// type rather than by name.
		InputController input = Root("InputController").AddComponent<InputController>();
		GameObject pad = Child("GamePad", hud);
		input.go_gamePad = pad;
		foreach (InputBtnType t in new InputBtnType[] { InputBtnType.Up, InputBtnType.Down, InputBtnType.Left, InputBtnType.Right })
		{
			InputBtn b = Child("Pad " + t, pad.transform).AddComponent<InputBtn>();
			b.inputController = input;
			b.inputBtnType = t;
		}

		// Pause and resume
		Transform pause = Panel(UIViewType.Pause, ui, GameController.gameState.pauseMenu).transform;
		Button(GuiEvents.GuiEventType.Resume, pause);
		Button(GuiEvents.GuiEventType.MainMenu, pause);
		Button(GuiEvents.GuiEventType.Restart, pause);
		// The resume countdown: its tween, played on Resume, unpauses when it ends.
		GameObject unpause = Button(GuiEvents.GuiEventType.Unpause, hud);
		// Disabled until played; after its 3-second duration it sends OnClick to the Unpause
		// button's own object, so the unpause goes through that button's GuiEvents handler.
		gc.d_resumeTween = unpause.AddComponent<TweenScale>();
		gc.d_resumeTween.enabled = false;
		gc.d_resumeTween.duration = 3;
		gc.d_resumeTween.eventReceiver = unpause;
		gc.d_resumeTween.callWhenFinished = "OnClick";
		gc.hasResumeCountdown = true;

		// Options, stats, missions
		Transform options = Panel(UIViewType.Options, ui, GameController.gameState.options).transform;
		Button(GuiEvents.GuiEventType.Stats, options);
		Button(GuiEvents.GuiEventType.Privacy, options);
		Button(GuiEvents.GuiEventType.MainMenu, options);
		// The checkbox reports to the GameController's object through OnActivateNextpeer.
		UICheckbox tournament = Child("Tournament", options).AddComponent<UICheckbox>();
		tournament.eventReceiver = gcGo;
		tournament.functionName = "OnActivateNextpeer";
		Button(GuiEvents.GuiEventType.LikeFacebook, options);
		Button(GuiEvents.GuiEventType.LeftCamera, options);
		Transform stats = Panel(UIViewType.Stats, ui, GameController.gameState.stats).transform;
		Button(GuiEvents.GuiEventType.Options, stats);
		Button(GuiEvents.GuiEventType.MainMenu, stats);
		Transform missionPage = Panel(UIViewType.Mission, ui, GameController.gameState.missions).transform;
		Button(GuiEvents.GuiEventType.MainMenu, missionPage);

		// Store and character store
		Transform store = Panel(UIViewType.Store, ui, GameController.gameState.store).transform;
		Button(GuiEvents.GuiEventType.IAP, store);
		Button(GuiEvents.GuiEventType.MainMenu, store);
		IAPButton("IAP FreeCoinsFromStore", IAPBtn.IAPType.FreeCoinsFromStore, store);
		Transform charStore = Panel(UIViewType.CharacterStore, ui, GameController.gameState.characterStore).transform;
		shop.nameLabel = Label("Char Name", charStore);
		shop.priceLabel = Label("Char Price", charStore);
		// The hint is localized by key and hidden, and the shop controller holds it as its
		// tutorial object.
		UILabel shopHint = Label("CharacterShopHint", charStore);
		shopHint.gameObject.AddComponent<UILocalizeWithFont>().key = "character_shop_hint";
		shopHint.gameObject.SetActive(false);
		shop.tutorial = shopHint.gameObject;
		Button(GuiEvents.GuiEventType.IAP, charStore);
		Button(GuiEvents.GuiEventType.CharStoreToStart, charStore);
		Button(GuiEvents.GuiEventType.Poke, charStore);
		IAPButton("IAP FreeCoinsFromCharStore", IAPBtn.IAPType.FreeCoinsFromCharStore, charStore);
		// Three shop buttons: only Back also gets a GuiEvents handler. Back is named "Char Back",
		// while the others are "Char Next" and "Char Previous".
		foreach (CharacterShopBtn.CharacterShopBtnType t in new CharacterShopBtn.CharacterShopBtnType[] {
			CharacterShopBtn.CharacterShopBtnType.Back, CharacterShopBtn.CharacterShopBtnType.Next, CharacterShopBtn.CharacterShopBtnType.Previous })
		{
			GameObject b = Child(t == CharacterShopBtn.CharacterShopBtnType.Back ? "Char Back" : "Char " + t, charStore);
			b.AddComponent<AudioSource>();
			b.AddComponent<CharacterShopBtn>().characterShopBtnType = t;
			if (t == CharacterShopBtn.CharacterShopBtnType.Back)
			{
				b.AddComponent<GuiEvents>().guiEventType = GuiEvents.GuiEventType.BackMenuFromCharacterStore;
			}
		}

		// IAP
		Transform iap = Panel(UIViewType.IAP, ui, GameController.gameState.IAP).transform;
		iap.gameObject.AddComponent<IAPViewController>();
		// i runs from 1 to 5 and is cast as i - 1, so "IAP Pack1" to "IAP Pack5" get the IAPType
		// members with values 0 to 4.
		for (int i = 1; i <= 5; i++)
		{
			IAPButton("IAP Pack" + i, (IAPBtn.IAPType)(i - 1), iap);
		}
		IAPButton("IAP Free", IAPBtn.IAPType.Free, iap);
		Button(GuiEvents.GuiEventType.ToPreviousState, iap);
		Button(GuiEvents.GuiEventType.IAPPop, iap);

		// Leaderboard and Facebook list
		Transform board = Panel(UIViewType.LeaderBoard, ui, GameController.gameState.leaderboard).transform;
		Button(GuiEvents.GuiEventType.MainMenu, board);
		Transform fbList = Panel(UIViewType.FBRanking, ui, GameController.gameState.facebookList).transform;
		Button(GuiEvents.GuiEventType.MainMenu, fbList);
		// The "FB Scores" button sends getScores to the FBLeaderboardController root.
		UIButtonMessage scores = Child("FB Scores", fbList).AddComponent<UIButtonMessage>();
		scores.target = fb;
		scores.functionName = "getScores";
		FBRankingController ranking = fbList.gameObject.AddComponent<FBRankingController>();
		ranking.uiGrid_Rows = Child("FBRankRows", fbList).AddComponent<UIGrid>();
		// The row template, a label with a child picture texture, sits under the Prefabs holder
		// and is given to FBRankingController as go_row.
		GameObject row = Prefab("FBRankRow");
		row.AddComponent<UILabel>();
		Child("Picture", row.transform).AddComponent<UITexture>();
		ranking.go_row = row;

		// Daily bonus / win prize
		Transform daily = Panel(UIViewType.DailyBonus, ui, GameController.gameState.dailyBonus).transform;
		// The daily bonus page and the win prize page share one panel, and DailyBonusController
		// holds both pages and the prize label.
		dbc.dailyBonusPage = Child("Daily Bonus Page", daily);
		Localized("daily_bonus_title", dbc.dailyBonusPage.transform);
		dbc.winPrizePage = Child("Win Prize Page", daily);
		Localized("win_prize_title", dbc.winPrizePage.transform);
		Localized("win_prize_cost", dbc.winPrizePage.transform);
		Button(GuiEvents.GuiEventType.ConfirmWinPrize, dbc.winPrizePage.transform);
		dbc.prizeLabel = Label("PrizeLabel", daily);
		Button(GuiEvents.GuiEventType.MainMenu, daily);

		// Game over
		Transform gameOver = Panel(UIViewType.GameOver, ui, GameController.gameState.gameOver, GameController.gameState.missionReport).transform;
		gc.gameoverDeathReason = Label("DeathReason", gameOver);
		gc.gameOverDeathPic = Sprite("DeathPic", gameOver);
		// Play again reuses the CharStoreToStart event type, so this button is also named
		// "CharStoreToStart".
		gc.playAgainButton = Button(GuiEvents.GuiEventType.CharStoreToStart, gameOver);
		Button(GuiEvents.GuiEventType.BackMenuFromGameOver, gameOver);
		Button(GuiEvents.GuiEventType.IAP, gameOver);
		Button(GuiEvents.GuiEventType.Store, gameOver);
		Button(GuiEvents.GuiEventType.CharacterStore, gameOver);
		Button(GuiEvents.GuiEventType.PostScoreFB, gameOver);
		// For EarnCoins and WinPrize, GameController keeps the UIButton that Button added and a
		// newly added UISprite; each button also gets a TweenColor.
		GameObject earn = Button(GuiEvents.GuiEventType.EarnCoins, gameOver);
		gc.earnCoinButton = earn.GetComponent<UIButton>();
		gc.earnCoinButtonSprite = earn.AddComponent<UISprite>();
		earn.AddComponent<TweenColor>();
		GameObject win = Button(GuiEvents.GuiEventType.WinPrize, gameOver);
		gc.winPrizeButton = win.GetComponent<UIButton>();
		gc.winPrizeButtonSprite = win.AddComponent<UISprite>();
		win.AddComponent<TweenColor>();
		gc.tournamentResultButton = Child("TournamentResult", gameOver);

		// The lost-life popup
		GameObject lost = View(UIViewType.LostLiveNotification, ui);
		DieNotification dn = lost.AddComponent<DieNotification>();
		dn.continuePriceLabel = Label("ContinuePrice", lost.transform);
		dn.continueVideoButton = Button(GuiEvents.GuiEventType.ContinueVideo, lost.transform);
		dn.continueCoinButton = Button(GuiEvents.GuiEventType.ContinueCoin, lost.transform);
		Button(GuiEvents.GuiEventType.CloseDieNotification, lost.transform);
		// The continue purchase reuses the Pack1 IAP type.
		dn.continueIAPBtn = IAPButton("IAP Continue", IAPBtn.IAPType.Pack1, lost.transform);
		gc.dieNotification = dn;
		gc.uiLostLive = lost;
		// Continue settings: continuing is always offered, costs 100 coins, and stamina and energy
		// checks are on.
		gc.alwaysContinue = true;
		gc.continuePrice = 100;
		gc.continueCurrencyType = CurrencyType.Coin;
		gc.checkStamina = true;
		gc.checkEnergy = true;

		// The in-run quiz
		GameObject askView = View(UIViewType.askQuestion, ui);
		// The question and both result objects start inactive, so none of them shows when the UI
		// wakes.
		GameObject question = Child("Question", askView.transform, false);
		UIAskQuestion ask = question.AddComponent<UIAskQuestion>();
		ask.uiLabel_Question = Label("QuestionText", question.transform);
		ask.uiLabel_Answers = new UILabel[] { Label("AnswerA", question.transform), Label("AnswerB", question.transform), Label("AnswerC", question.transform) };
		Button(GuiEvents.GuiEventType.AnswerQuestionA, question.transform);
		Button(GuiEvents.GuiEventType.AnswerQuestionB, question.transform);
		Button(GuiEvents.GuiEventType.AnswerQuestionC, question.transform);
		gc.uiQuestion = question;
		gc.uiCorrectAns = Child("CorrectAnswer", askView.transform, false);
		Label("CorrectText", gc.uiCorrectAns.transform, "Correct!");
		gc.uiWrongAns = Child("WrongAnswer", askView.transform, false);
		Label("WrongText", gc.uiWrongAns.transform, "Wrong!");

		// The question continue
		GameObject qc = Child("QuestionContinue", ui);
		QuestionContinueController questionContinue = qc.AddComponent<QuestionContinueController>();
		questionContinue.gameController = gc;
		questionContinue.uiLabel_question = Label("ContinueQuestion", qc.transform);
		questionContinue.uiLabel_CountDown = Label("ContinueCountDown", qc.transform);
		questionContinue.uiGrid_Ans = Child("Answers", qc.transform).AddComponent<UIGrid>();
		// The answer button template, a QuestionBtn with its own label, kept under the Prefabs
		// holder.
		GameObject qbtn = Prefab("QuestionBtn");
		qbtn.AddComponent<QuestionBtn>().uiLabel_Ans = Label("AnsLabel", qbtn.transform);
		questionContinue.go_btn = qbtn;
		qc.SetActive(false);
		// MultipleChoiceController reaches this controller through its questionContinue field.
		mcc.questionContinue = questionContinue;

		// The other views
		GameObject missionClear = View(UIViewType.MissionClear, ui);
		missions.uiLabel_MissionClear = Label("MissionClearText", missionClear.transform);
		Transform notEnoughCoins = View(UIViewType.NotEnoughCoins, ui).transform;
		Button(GuiEvents.GuiEventType.IAPPopup, notEnoughCoins);
		Button(GuiEvents.GuiEventType.RemoveView, notEnoughCoins);
		Transform notEnoughGems = View(UIViewType.NotEnoughGems, ui).transform;
		Button(GuiEvents.GuiEventType.IAPPopup, notEnoughGems);
		Button(GuiEvents.GuiEventType.RemoveView, notEnoughGems);
		// A second IAP view, registered in _views, with its own five pack buttons, which share
		// names with the IAP panel's.
		Transform iapView = View(UIViewType.IAP, ui).transform;
		for (int i = 1; i <= 5; i++)
		{
			IAPButton("IAP Pack" + i, (IAPBtn.IAPType)(i - 1), iapView);
		}
		Button(GuiEvents.GuiEventType.IAPPop, iapView);
		Transform addEnergy = View(UIViewType.AddEnergy, ui).transform;
		gc.addEnergyPackage = Child("AddEnergyPackage", addEnergy);
		// The video button sends ShowVideoReplenishEnergy to the EvsarixController root.
		UIButtonMessage energyVideo = Child("Energy Video", gc.addEnergyPackage.transform).AddComponent<UIButtonMessage>();
		energyVideo.target = evsarix;
		energyVideo.functionName = "ShowVideoReplenishEnergy";
		gc.addEnergyByCoinButton = Button(GuiEvents.GuiEventType.ReplenishEnergyCoin, addEnergy);
		Button(GuiEvents.GuiEventType.RemoveView, addEnergy);
		Transform transition = View(UIViewType.TransitionVideo, ui).transform;
		gc.transitionButtonSet = Child("TransitionButtons", transition);
		Button(GuiEvents.GuiEventType.ConfirmTransitionVideo, gc.transitionButtonSet.transform);
		Button(GuiEvents.GuiEventType.BackTransitionVideo, gc.transitionButtonSet.transform);
		GameObject reward = Child("TransitionReward", transition);
		reward.AddComponent<UISprite>();
		gc.transitionRewardTween = reward.AddComponent<TweenScale>();
		gc.transitionRewardParticle = Child("TransitionRewardParticle", transition, false);
		BuildReferral(ui);
		#endregion

		// BuildRun reads info.charPricing for its character list.
		BuildRun(gc, info);

		gc.customLocalNotificationList = new List<CustomLocalNotification>();
		CustomLocalNotification n = new CustomLocalNotification();
		n.titleKey = "notification_title";
		n.dataKey = "notification_energy";
		// 86400 seconds is 24 hours.
		n.secondFromNow = 86400;
		gc.customLocalNotificationList.Add(n);
		gc.ui_GAME_Camera = uiCam;
		// Floor is created this late, so it is among the last roots to be activated.
		gc.floor = Root("Floor");
		gc.p_openingEffect = Prefab("OpeningEffect");
		gc.prefab_bus = Prefab("Bus").transform;

		// The final step: every root made above, including those from BuildReferral and BuildRun,
		// is activated only after all fields are set.
		foreach (GameObject go in _roots)
		{
			go.SetActive(true);
		}
	}

	static UISprite PowerupIcon(string name, string labelName, Transform hud, out TweenColor tween)
	{
		Transform group = Child(name, hud).transform;
		Label(labelName, group);
		UISprite s = Sprite("pu" + name, group);
		tween = s.gameObject.AddComponent<TweenColor>();
		return s;
	}

	static ReferralRewardInfo Reward(ReferralReward reward, int friends)
	{
		ReferralRewardInfo r = new ReferralRewardInfo();
		r.reward = reward;
		r.friends = friends;
		return r;
	}

	/// <summary>
	/// Builds the referral view with its controller as a separate root, then the success and friend
	/// views, each closed by a RemoveView button.
	/// </summary>
	static void BuildReferral(Transform ui)
	{
		Transform view = View(UIViewType.Referral, ui).transform;
		GameObject controller = Root("ReferralController");
		ReferralController rc = controller.AddComponent<ReferralController>();
		rc.uil_referralCode = Label("ReferralCode", view);
		rc.codeEnterSet = Child("CodeEnterSet", view);
		rc.nonCodeEnterSet = Child("NonCodeEnterSet", view);
		// The code field's label is also stored on the controller, and the field's event receiver
		// is the ReferralController root.
		UIInput field = Child("CodeInput", rc.codeEnterSet.transform).AddComponent<UIInput>();
		rc.inputLabel = Label("CodeInputLabel", field.transform);
		field.label = rc.inputLabel;
		field.eventReceiver = controller;
		rc.inputLabelInput = field;
		rc.uil_fdNum = Label("FriendNumber", view);
		rc.uil_fd_label = Label("FriendLabel", view);
		rc.panel = Child("FriendPanel", view).AddComponent<UIDraggablePanel>();
		rc.friendCountLabel = Label("FriendCount", view);
		rc.rewardSprite = Sprite("RewardSprite", view);
		rc.rewardDescription = Label("RewardDescription", view);
		rc.friend3 = Child("Friend3", view);
		rc.friend5 = Child("Friend5", view);
		// Four reward tiers at 1, 3, 5 and 10 friends; rewardStatus gets one object per tier, in
		// the same order.
		rc.rewards = new ReferralRewardInfo[] { Reward(ReferralReward.Gem_1, 1), Reward(ReferralReward.cha_duck, 3), Reward(ReferralReward.cha_ox, 5), Reward(ReferralReward.Coin_1000, 10) };
		rc.rewardStatus = new GameObject[rc.rewards.Length];
		for (int i = 0; i < rc.rewards.Length; i++)
		{
			rc.rewardStatus[i] = Child("RewardStatus" + i, view);
		}
		Button(GuiEvents.GuiEventType.RemoveView, view);
		UIButtonMessage share = Child("Share", view).AddComponent<UIButtonMessage>();
		share.target = controller;
		share.functionName = "shareFB";

		Transform success = View(UIViewType.Referral_success, ui).transform;
		Label("ReferralSuccessText", success, "Code accepted!");
		Button(GuiEvents.GuiEventType.RemoveView, success);
		Transform friend = View(UIViewType.Referral_friend, ui).transform;
		ReferralFriendController rfc = friend.gameObject.AddComponent<ReferralFriendController>();
		rfc.desc = Label("FriendDesc", friend);
		rfc.notif = Child("FriendNotif", friend);
		rfc.reward = Child("FriendReward", friend);
		rfc.noRewardNotifPos = Child("NoRewardPos", friend).transform;
		rfc.hasRewardNotifPos = Child("HasRewardPos", friend).transform;
		rfc.uis_reward = Sprite("FriendRewardSprite", rfc.reward.transform);
		rfc.uis_num = Label("FriendRewardNum", rfc.reward.transform);
		Button(GuiEvents.GuiEventType.RemoveView, friend);
	}

	/// <summary>
	/// Coin positions in local space: five coins two units apart along z, from -4 to 4. Straight
	/// sits at height 0.5, Arc rises from 1.2 to 2.5 at the middle, Low stays at 0.3, and EntryHalf
	/// is the first three Straight points.
	/// </summary>
	static readonly Vector3[] Straight = { new Vector3(0, 0.5f, -4), new Vector3(0, 0.5f, -2), new Vector3(0, 0.5f, 0), new Vector3(0, 0.5f, 2), new Vector3(0, 0.5f, 4) };
	static readonly Vector3[] Arc = { new Vector3(0, 1.2f, -4), new Vector3(0, 2.2f, -2), new Vector3(0, 2.5f, 0), new Vector3(0, 2.2f, 2), new Vector3(0, 1.2f, 4) };
	static readonly Vector3[] Low = { new Vector3(0, 0.3f, -4), new Vector3(0, 0.3f, -2), new Vector3(0, 0.3f, 0), new Vector3(0, 0.3f, 2), new Vector3(0, 0.3f, 4) };
	static readonly Vector3[] EntryHalf = { new Vector3(0, 0.5f, -4), new Vector3(0, 0.5f, -2), new Vector3(0, 0.5f, 0) };

	/// <summary>
	/// A coin-set prefab: children ONE, TWO and THREE, each holding the coins of one value.
	/// </summary>
	static GameObject CoinSet(string name, Vector3[] coins)
	{
		// Each child ONE, TWO and THREE gets its own coin at every position, so a five-point
		// layout makes 15 coins per set.
		GameObject set = Prefab(name);
		set.AddComponent<CoinSetController>();
		foreach (string value in new string[] { "ONE", "TWO", "THREE" })
		{
			Transform child = Child(value, set.transform).transform;
			foreach (Vector3 pos in coins)
			{
				GameObject coin = Child("Coin", child);
				coin.transform.localPosition = pos;
				coin.AddComponent<CoinController>();
			}
		}
		return set;
	}

	static void BuildRun(GameController gc, GameCharSceneInfo info)
	{
		Root("RoadController").AddComponent<RoadController>();
		Root("PowerupsController").AddComponent<PowerupsController>();

		GameObject coinsGo = Root("CoinsController");
		coinsGo.AddComponent<AudioSource>();
		CoinsController coins = coinsGo.AddComponent<CoinsController>();
		coins.gameController = gc;
		coins.poolInstanceCount = 8;
		coins.effect_coin = Prefab("CoinEffect");
		// The thirteen names run twice, with no suffix and with "_2", making 26 coin-set prefabs.
		foreach (string suffix in new string[] { "", "_2" })
		{
			string[] names = { "Switch", "I", "I_Half", "I_Half_Front", "I_Half_Rear", "I_Half_Both", "I_Half_Wide", "I_Broken", "I_Jump", "I_JumpDuck", "I_Duck", "L", "T" };
			// Index-aligned with names: the first seven use Straight, I_Broken, I_Jump and
			// I_JumpDuck use Arc, I_Duck uses Low, and L and T use EntryHalf.
			Vector3[][] layouts = { Straight, Straight, Straight, Straight, Straight, Straight, Straight, Arc, Arc, Arc, Low, EntryHalf, EntryHalf };
			for (int i = 0; i < names.Length; i++)
			{
				// Sets the public field named like the prefab by reflection, for example
				// coinTile_I_Half_2. Each name must match a public field of CoinsController, or
				// GetField returns null.
				typeof(CoinsController).GetField("coinTile_" + names[i] + suffix).SetValue(coins, CoinSet("coinTile_" + names[i] + suffix, layouts[i]));
			}
		}

		GameObject football = Prefab("FootBall");
		football.AddComponent<BallAnimation>();
		Child("BallMesh", football.transform).AddComponent<MeshRenderer>();
		gc.FootballPrefab = football;

		// One runner per pricing entry, in the same order, so characters[i] belongs to
		// charPricing[i].
		List<GameObject> characters = new List<GameObject>();
		foreach (CharPricingInfo c in info.charPricing)
		{
			characters.Add(Character(c.charType));
		}
		gc.characters = characters.ToArray();
	}

	static EffectParticle Effect(string name)
	{
		return Prefab(name).AddComponent<EffectParticle>();
	}

	/// <summary>
	/// A runner prefab: its clips, effects, materials, armour mounts and upgrades, boots.
	/// </summary>
	static GameObject Character(string name)
	{
		GameObject go = Prefab(name);
		Animation anim = go.AddComponent<Animation>();
		go.AddComponent<AudioSource>();
		PlayerController pc = go.AddComponent<PlayerController>();
		pc.playerCharacter = name;
		pc.rootTransform = go.transform;
		pc.clipsRun = Clips(anim, 0.8f, "run_0", "run_1");
		pc.clipsJump = Clips(anim, 1f, "jump_0");
		pc.clipsDuck = Clips(anim, 1f, "duck_0");
		pc.clipsStumble = Clips(anim, 0.6f, "stumble_0");
		pc.clipsIdle = Clips(anim, 2f, "idle_0", "idle_1", "idle_2");
		pc.clipsActivated = Clips(anim, 1f, "activated_0");
		pc.clipDieGap = AddClip(anim, "die_gap", 1.5f);
		pc.clipDieWall = AddClip(anim, "die_wall", 1.5f);
		pc.clipDieDuck = AddClip(anim, "die_duck", 1.5f);
		pc.clipDieJump = AddClip(anim, "die_jump", 1.5f);
		pc.clipDieBomb = AddClip(anim, "die_bomb", 1.5f);
		pc.clipDieMonster = AddClip(anim, "die_monster", 1.5f);
		pc.clipStandby = AddClip(anim, "standby_0", 2f);
		pc.clipsStandbyAlternate = Clips(anim, 2f, "standby_1");
		pc.clipActive = AddClip(anim, "active_0", 1f);
		AddClip(anim, "boots_0", 0.5f);
		// The jump curve is flat at 0 from time 0 to 1.
		pc.curveJump = AnimationCurve.Linear(0, 0, 1, 0);
		pc.effect_boost = Effect("BoostEffect");
		pc.effect_magnet = Effect("MagnetEffect");
		pc.effect_invisible = Effect("InvisibleEffect");
		pc.effect_slide = Prefab("slide particle");
		pc.effect_crash = Prefab("crash particle");
		pc.effect_splash = Prefab("splash particle");
		pc.effect_resurrection = Prefab("resurrection particle");
		pc.effect_enableWings = Prefab("wings particle");
		pc.effect_thruObstacleAtBoost = Prefab("thru obstacle particle");
		pc.effect_pickPowerup = Prefab("pick powerup particle");
		pc.effect_pickStamina = Prefab("pick stamina particle");
		pc.p_helmetCollision = Prefab("helmet collision particle");
		pc.p_shieldCollision = Prefab("shield collision particle");
		pc.p_bootsCollision = Prefab("boots collision particle");

		SkinnedMeshRenderer body = Child("Body", go.transform).AddComponent<SkinnedMeshRenderer>();
		// The body renders with a skin material and the kit material; the DynamicMat gets its own
		// separate skin material as its normal one, plus an Invisible material.
		body.sharedMaterials = new Material[] { Mat("Skin_" + name), Mat("Shirt_footballKit_DefaultP") };
		DynamicMat dm = new DynamicMat();
		dm.renderer = body;
		dm.matNormal = Mat("Skin_" + name);
		dm.matInvisible = Mat("Invisible");
		pc.dynamicMats = new DynamicMat[] { dm };
		pc.angelWings = Child("AngelWings", go.transform, false);
		pc.parent_helmet = Child("HelmetMount", go.transform).transform;
		pc.parent_shield = Child("ShieldMount", go.transform).transform;
		pc.parent_boots = Child("BootsMount", go.transform).transform;
		// Each upgrade list starts with null at index 0 and then holds three prefabs, so entry n
		// is the nth upgrade.
		pc.helmetUpgrades = new List<Transform> { null, Prefab("Helmet1").transform, Prefab("Helmet2").transform, Prefab("Helmet3").transform };
		pc.shieldUpgrades = new List<Transform> { null, Prefab("Shield1").transform, Prefab("Shield2").transform, Prefab("Shield3").transform };
		pc.bootsUpgrades = new List<Transform> { null, Prefab("Boots1").transform, Prefab("Boots2").transform, Prefab("Boots3").transform };
		// boots and bootsAnimation also start with null, and the loop adds entries 1 to 3, so both
		// stay index-aligned with the upgrade lists.
		pc.boots = new List<SkinnedMeshRenderer> { null };
		pc.bootsAnimation = new List<Animation> { null };
		for (int i = 1; i <= 3; i++)
		{
			GameObject boots = Child("Boots" + i, pc.parent_boots);
			SkinnedMeshRenderer r = boots.AddComponent<SkinnedMeshRenderer>();
			r.enabled = false;
			pc.boots.Add(r);
			Animation ba = boots.AddComponent<Animation>();
			// Copies every clip already on the runner's Animation, boots_0 included, onto each
			// boots Animation under the same name.
			foreach (AnimationState st in anim)
			{
				ba.AddClip(st.clip, st.name);
			}
			pc.bootsAnimation.Add(ba);
		}
		pc.shadowPlane = Child("ShadowPlane", go.transform);
		pc.charPivotPoint = Child("Pivot", go.transform);
		return go;
	}
}
