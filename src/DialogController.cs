using System;

/// <summary>
/// The native dialog: OnDialogClicked reports the option the player chose.
/// </summary>
public static class DialogController
{
	public static event Action<string> OnDialogClicked;
}
