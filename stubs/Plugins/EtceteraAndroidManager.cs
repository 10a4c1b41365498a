// Stand-in for Prime31's EtceteraAndroidManager (the three review answer events).
using System;

public static class EtceteraAndroidManager
{
	public static event Action askForReviewWillOpenMarketEvent;
	public static event Action askForReviewRemindMeLaterEvent;
	public static event Action askForReviewDontAskAgainEvent;

	/// <summary>
	/// Here AnswerReview raises these; the real manager gets them from the native dialog.
	/// </summary>
	internal static void RaiseWillOpenMarket()
	{
		if (askForReviewWillOpenMarketEvent != null) askForReviewWillOpenMarketEvent();
	}

	internal static void RaiseRemindMeLater()
	{
		if (askForReviewRemindMeLaterEvent != null) askForReviewRemindMeLaterEvent();
	}

	internal static void RaiseDontAskAgain()
	{
		if (askForReviewDontAskAgainEvent != null) askForReviewDontAskAgainEvent();
	}
}
