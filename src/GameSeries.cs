/// <summary>
/// The scene's game series, read through GameCharSceneSetting.getGameSeriesType: Football or Other.
/// </summary>
public enum GameSeries
{
	Football,
	Other
}
