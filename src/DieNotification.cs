using UnityEngine;

/// <summary>
/// The "life lost" popup (UIViewType.LostLiveNotification): continue by a video or by coins/gems.
/// </summary>
public class DieNotification : MonoBehaviour
{
	/// <summary>
	/// Set when a free continue (the video, or the question continue) is used in this run: the
	/// next loss of the last runner then ends the run. Continues paid with coins or gems can be
	/// bought again at a higher price. TapToStart clears it.
	/// </summary>
	public static bool isContinued;

	public UILabel continuePriceLabel;
	public GameObject continueCoinButton;
	public GameObject continueVideoButton;
	public IAPBtn continueIAPBtn;

	void OnEnable()
	{
		refresh();
	}

	/// <summary>
	/// A continue is offered only when the last runner is lost (GameController's continue brings
	/// back all three): the price, the coin button, the video button while a continue video is
	/// served, and the IAP button (set to the pack that covers the shortfall) when the balance is
	/// short. Otherwise only the close button goes on with the next runner.
	/// </summary>
	void refresh()
	{
		GameController gameController = GameController.GetInstance();
		if(gameController == null)
		{
			return;
		}

		bool canContinue = gameController.lifeLeft == 0;
		if(continuePriceLabel != null)
		{
			continuePriceLabel.text = gameController.getContinuePrice().ToString();
			continuePriceLabel.gameObject.SetActive(canContinue);
		}
		if(continueCoinButton != null)
		{
			continueCoinButton.SetActive(canContinue);
		}
		if(continueVideoButton != null)
		{
			continueVideoButton.SetActive(canContinue && EvsarixController.GetInstance().HasContinueVideoAds());
		}
		if(continueIAPBtn != null)
		{
			bool isShort = canContinue && !gameController.hasEnoughToContinue();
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
		GameController.GetInstance().guiEvent(GuiEvents.GuiEventType.Continue);
	}
}
