/// <summary>
/// Buttons of GoogleGameController.clickedBtn; LeaderBoard opens the score leaderboard after
/// sign-in.
/// </summary>
public enum GoogleGameBtnType
{
	LeaderBoard
}
