using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// The character shop: shows one character of GameCharSceneInfo.charPricing at a time in the
/// runners' place, pages through them, and sets the football's look by the score of a run.
/// </summary>
public class CharacterShopController : MonoBehaviour
{
	private static CharacterShopController _instance;

	public UILabel nameLabel;
	public UILabel priceLabel;
	public Vector3 shownCharacterRotation = new Vector3(0, 180, 0);
	/// <summary>
	/// Hint shown on the first visit, until the first character switch. None when null.
	/// </summary>
	public GameObject tutorial;

	/// <summary>
	/// Score from which each ball material is used; ballScoreSteps[i] goes with ballMaterials[i].
	/// </summary>
	public int[] ballScoreSteps = new int[] { 0, 10000, 25000, 50000 };
	public Material[] ballMaterials;

	private bool _isShopEnabled;
	private int _charIndex;
	private PlayerController _shownCharacter;
	private GameObject _shownInHolder;
	private int _ballStep = -1;
	private GameObject _ball;

	#region prop
	public bool inTutorial { get { return tutorial != null && tutorial.activeSelf; } }
	#endregion

	public static CharacterShopController GetInstance()
	{
		return _instance;
	}

	void Awake()
	{
		_instance = this;
		GameController.OnGameStateChanged += onGameStateChanged;
		if(ballMaterials == null || ballMaterials.Length == 0)
		{
			ballMaterials = new Material[ballScoreSteps.Length];
			for(int i = 0; i < ballScoreSteps.Length; i++)
			{
				ballMaterials[i] = Resources.Load("Ball/Materials/Ball_" + i, typeof(Material)) as Material;
			}
		}
	}

	void OnDestroy()
	{
		GameController.OnGameStateChanged -= onGameStateChanged;
	}

	private void onGameStateChanged(GameController.gameState lastState, GameController.gameState state)
	{
		if(state == GameController.gameState.characterStore)
		{
			enableShop(true);
		}
		else if(lastState == GameController.gameState.characterStore)
		{
			enableShop(false);
		}
	}

	#region shop
	public void enableShop(bool enable)
	{
		if(enable == _isShopEnabled)
		{
			return;
		}
		_isShopEnabled = enable;

		if(enable)
		{
			List<CharPricingInfo> chars = getCharPricing();
			_charIndex = 0;
			for(int i = 0; i < chars.Count; i++)
			{
				if(chars[i].charType == PlayerData.currentCharacter)
				{
					_charIndex = i;
				}
			}
			if(tutorial != null && PlayerPrefs.GetInt("CharacterShopTutorialDone", 0) == 0)
			{
				tutorial.SetActive(true);
			}
			showCharacter();
		}
		else
		{
			if(tutorial != null)
			{
				tutorial.SetActive(false);
			}
			hideCharacter();
		}
	}

	public void switchToNextCharacter()
	{
		_charIndex = (_charIndex + 1) % getCharPricing().Count;
		closeTutorial();
		showCharacter();
	}

	public void switchToPreviousCharacter()
	{
		int count = getCharPricing().Count;
		_charIndex = (_charIndex - 1 + count) % count;
		closeTutorial();
		showCharacter();
	}

	public void playCharacterRandomIdle()
	{
		_shownCharacter.playRandomIdleAnimation();
	}

	private List<CharPricingInfo> getCharPricing()
	{
		return GameCharSceneSetting.GetGameCharSceneSetting().getGameCharSceneInfo().charPricing;
	}

	private void closeTutorial()
	{
		if(inTutorial)
		{
			tutorial.SetActive(false);
			PlayerPrefs.SetInt("CharacterShopTutorialDone", 1);
		}
	}

	/// <summary>
	/// The shown character takes the runners' place as the first character in PlayersContainer
	/// (CharacterShopBtn reads its shirt there); the runners are hidden behind it until the shop
	/// closes.
	/// </summary>
	private void showCharacter()
	{
		removeShownCharacter();

		CharPricingInfo info = getCharPricing()[_charIndex];
		GameController gc = GameController.GetInstance();
		GameObject go = (GameObject)Instantiate(findCharacterPrefab(info.charType));
		go.name = info.charType;
		_shownCharacter = go.GetComponent<PlayerController>();
		_shownCharacter.isShopCharacter = true;
		go.transform.parent = gc.playerHolder.transform;
		go.transform.localPosition = Vector3.zero;
		go.transform.localRotation = Quaternion.Euler(shownCharacterRotation);
		setShirt(go, PlayerData.GetCharacterShirt(info.charType));
		_shownInHolder = gc.playerHolder;

		foreach(PlayerController pc in gc.playerControllers)
		{
			pc.gameObject.SetActive(false);
			pc.transform.parent = null;
			pc.transform.parent = gc.playerHolder.transform;
		}

		if(nameLabel != null)
		{
			nameLabel.text = info.charType;
		}
		if(priceLabel != null)
		{
			priceLabel.text = PlayerData.getCharacterUnlocked(info.charType) ? string.Empty : info.price.ToString();
		}
		Debug.Log("Character shop shows " + info.charType);
	}

	private void hideCharacter()
	{
		if(_shownCharacter == null)
		{
			return;
		}
		removeShownCharacter();

		// When the runners were rebuilt meanwhile, the old holder goes with its runners.
		GameController gc = GameController.GetInstance();
		if(gc.playerHolder == _shownInHolder)
		{
			foreach(PlayerController pc in gc.playerControllers)
			{
				pc.gameObject.SetActive(true);
			}
		}
		_shownInHolder = null;
	}

	private void removeShownCharacter()
	{
		if(_shownCharacter != null)
		{
			_shownCharacter.transform.parent = null;
			Destroy(_shownCharacter.gameObject);
			_shownCharacter = null;
		}
	}

	private GameObject findCharacterPrefab(string charType)
	{
		GameObject[] characters = GameController.GetInstance().characters;
		foreach(GameObject go in characters)
		{
			if(go.GetComponent<PlayerController>().playerCharacter == charType)
			{
				return go;
			}
		}
		return characters[0];
	}

	private void setShirt(GameObject character, string shirt)
	{
		SkinnedMeshRenderer smr = character.GetComponentInChildren<SkinnedMeshRenderer>();
		Material[] mats = smr.sharedMaterials;
		mats[1] = Resources.Load("Shirt/Materials/Shirt_footballKit_" + (shirt == string.Empty ? "Default" : shirt) + "P") as Material;
		smr.sharedMaterials = mats;
	}
	#endregion

	#region ball
	/// <summary>
	/// Called every playing frame; the football changes only when the score reaches another step.
	/// </summary>
	public void CheckBallTexture(int score)
	{
		int step = 0;
		for(int i = 0; i < ballScoreSteps.Length; i++)
		{
			if(score >= ballScoreSteps[i])
			{
				step = i;
			}
		}

		GameObject ball = GameController.GetInstance().playerHolder.GetComponent<PlayerMovement>().football;
		if(step == _ballStep && ball == _ball)
		{
			return;
		}
		_ballStep = step;
		_ball = ball;
		ball.GetComponentInChildren<Renderer>().sharedMaterial = ballMaterials[step];
		Debug.Log("Ball look " + step + " at score " + score);
	}
	#endregion
}
