// Stand-in for Prime31's EtceteraAndroid (toast and review question printed; the answer is given with AnswerReview).
using UnityEngine;

public static class EtceteraAndroid
{
	public static bool isReviewQuestionOpen { get; private set; }

	/// <summary>
	/// Only logs the text, ignoring useShortDuration; the real plugin shows an Android toast.
	/// </summary>
	public static void showToast(string text, bool useShortDuration)
	{
		Debug.Log("Toast: " + text);
	}

	public static void askForReviewNow(string title, string message, bool isAmazonAppStore)
	{
		Debug.Log("Review question: " + title + " / " + message);
		isReviewQuestionOpen = true;
	}

	public static bool AnswerReview(string answer)
	{
		if (!isReviewQuestionOpen) return false;
		switch (answer)
		{
			case "rate":
				isReviewQuestionOpen = false;
				EtceteraAndroidManager.RaiseWillOpenMarket();
				return true;
			case "later":
				isReviewQuestionOpen = false;
				EtceteraAndroidManager.RaiseRemindMeLater();
				return true;
			case "never":
				isReviewQuestionOpen = false;
				EtceteraAndroidManager.RaiseDontAskAgain();
				return true;
			default:
				return false;
		}
	}
}
