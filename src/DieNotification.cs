using UnityEngine;

/// <summary>
/// The "life lost" popup (UIViewType.LostLiveNotification): continue by a video or by coins/gems.
/// </summary>
public class DieNotification : MonoBehaviour
{
	/// <summary>
	/// Set once a continue is used in this run; TapToStart clears it.
	/// </summary>
	public static bool isContinued;

	public UILabel continuePriceLabel;
	public GameObject continueVideoButton;
	public IAPBtn continueIAPBtn;

	void OnEnable()
	{
		refresh();
	}

	/// <summary>
	/// Shows the price of this continue, the video button only when a continue video is served,
	/// and the IAP button (set to the pack that covers the shortfall) only when the balance is short.
	/// </summary>
	void refresh()
	{
		GameController gameController = GameController.GetInstance();
		if(gameController == null)
		{
			return;
		}

		if(continuePriceLabel != null)
		{
			continuePriceLabel.text = gameController.getContinuePrice().ToString();
		}
		if(continueVideoButton != null)
		{
			continueVideoButton.SetActive(EvsarixController.GetInstance().HasContinueVideoAds());
		}
		if(continueIAPBtn != null)
		{
			bool isShort = !gameController.hasEnoughToContinue();
			if(isShort)
			{
				gameController.setContinueIAPBtn(continueIAPBtn);
			}
			continueIAPBtn.gameObject.SetActive(isShort);
		}
	}

	public void WatchVideo()
	{
		EvsarixController.GetInstance().ShowVideoContinue();
	}

	/// <summary>
	/// GameController's Continue checks the balance and takes the price (or opens the not-enough view).
	/// </summary>
	public void ContinueByCoin()
	{
		GameController gameController = GameController.GetInstance();
		gameController.guiEvent(GuiEvents.GuiEventType.Continue);
		if(gameController.currentGameState == GameController.gameState.playing)
		{
			isContinued = true;
		}
	}
}
