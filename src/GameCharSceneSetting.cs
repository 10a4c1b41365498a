using UnityEngine;

/// <summary>
/// Holds the scene's GameCharSceneInfo: its character, prices, missions, languages and services.
/// </summary>
public class GameCharSceneSetting : MonoBehaviour
{
	public GameCharSceneInfo gameCharSceneInfo = new GameCharSceneInfo();

	#region instance
	private static GameCharSceneSetting _instance;

	public static GameCharSceneSetting GetGameCharSceneSetting()
	{
		return _instance;
	}
	#endregion

	void Awake()
	{
		_instance = this;
	}

	public GameCharSceneInfo getGameCharSceneInfo()
	{
		return gameCharSceneInfo;
	}

	public GameSeries getGameSeriesType()
	{
		return gameCharSceneInfo.gameSeries;
	}
}
