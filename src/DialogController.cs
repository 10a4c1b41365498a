using System;

/// <summary>
/// The native dialog: Click(option) reports the option the player chose.
/// </summary>
public static class DialogController
{
	public static event Action<string> OnDialogClicked;

	public static void Click(string option)
	{
		if (OnDialogClicked != null)
		{
			OnDialogClicked(option);
		}
	}
}
