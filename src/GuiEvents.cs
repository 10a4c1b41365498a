/*
 * Each menu button carries one GuiEventType chosen in the Inspector and does no handling of its
 * own: a click passes that value unchanged to the GameController instance.
 */
using UnityEngine;

/// <summary>
/// A menu button: on click it sends its event type to GameController.guiEvent.
/// </summary>
public class GuiEvents : MonoBehaviour
{
	/// <summary>
	/// Unity stores a chosen guiEventType by its number, so inserting or reordering values here
	/// changes what already-set buttons send; add new values at the end.
	/// </summary>
	public enum GuiEventType
	{
		// title and menus
		TapToStart,
		MainMenu,
		GameToMainMenu,
		Options,
		Stats,
		Mission,
		Store,
		CharacterStore,
		CharStoreToStart,
		BackMenuFromCharacterStore,
		LeaderBoard,
		Ranking,
		FBRanking,
		GPGSLeaderboard,
		DailyBonus,
		WinPrize,
		ConfirmWinPrize,
		Poke,
		LeftCamera,
		Privacy,
		LikeFacebook,
		Referral,
		PostScoreFB,
		CompleteTournament,

		// purchases and views
		IAP,
		IAPPop,
		IAPPopup,
		ToPreviousState,
		RemoveView,
		EarnCoins,
		AddEnergy,
		ReplenishEnergyCoin,

		// run
		Pause,
		Resume,
		Unpause,
		Restart,
		Continue,
		ContinueGame,
		ContinueVideo,
		ContinueCoin,
		ContinueByVideo,
		ShowDieNotification,
		CloseDieNotification,
		AskQuestion,
		AnswerQuestionA,
		AnswerQuestionB,
		AnswerQuestionC,
		ConfirmTransitionVideo,
		BackTransitionVideo,
		MissionReport,
		GameOver,
		BackMenuFromGameOver,
	}

	public GuiEventType guiEventType;

	/// <summary>
	/// NGUI sends OnClick to the clicked object.
	/// </summary>
	void OnClick()
	{
		GameController.GetInstance().guiEvent(guiEventType);
	}
}
