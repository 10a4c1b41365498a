/*
 * Keeps the highest road tutorial index shown, starting from saved player progress.
 * OnRoadTutorialTriggered is raised only for an index above it, either at once or after a delay in
 * a coroutine. SaveTutorialsDone copies the progress back to PlayerData.
 */
using UnityEngine;
using System.Collections;

public class RoadTutorialController
{
	/// <summary>
	/// Triggers need a strictly greater index, so repeated or lower indexes are ignored.
	/// </summary>
	public static int LatestTutorialTriggered;
	
	// Final tutorial
	public static int LastTutorialIndex = 3;
	
	
    public static event System.Action<int, RoadCell.cellDirection> OnRoadTutorialTriggered;
	
	static System.Action ef;
	/// <summary>
	/// The static constructor runs once on first use, loading progress and raising
	/// LastTutorialIndex to 4 at game init when stamina checking is on.
	/// </summary>
	static RoadTutorialController()
	{		
		LatestTutorialTriggered = PlayerData.currentRoadTutorialProgress;		
		GameController.OnGameInit+= delegate() 
		{			
			if(GameController.GetInstance().checkStamina)
				LastTutorialIndex = 4;
		};		
	}

	public static bool TriggerTutorialIfNotShownYet(int tutorialIndex, RoadCell.cellDirection direction)
	{
		if (tutorialIndex > LatestTutorialTriggered)
		{
			FlurryController.LogEvent("Road Tutorial Segment Reached", "segment", tutorialIndex.ToString());
			// Progress advances even with no subscriber, so a tutorial can count as shown without
			// being displayed.
			LatestTutorialTriggered = tutorialIndex;
			
			if (RoadTutorialController.OnRoadTutorialTriggered != null)
			{
				RoadTutorialController.OnRoadTutorialTriggered(tutorialIndex, direction);
				
				Debug.Log("TriggerTutorialIfNotShownYet: "+tutorialIndex);
			}
			return true;
		}
		return false;
	}
	
	/// <summary>
	/// Must run as a coroutine; the index is rechecked after the wait because another trigger may
	/// have advanced progress in the meantime.
	/// </summary>
	public static IEnumerator TriggerTutorialIfNotShowYetDelayed(int tutorialIndex, RoadCell.cellDirection direction,float delay)
	{
		yield return new WaitForSeconds(delay);				
		if (tutorialIndex > LatestTutorialTriggered)
		{
			FlurryController.LogEvent("Road Tutorial Segment Reached", "segment", tutorialIndex.ToString());
			LatestTutorialTriggered = tutorialIndex;
			
			if (RoadTutorialController.OnRoadTutorialTriggered != null)
			{
				RoadTutorialController.OnRoadTutorialTriggered(tutorialIndex, direction);				
				// Unlike the immediate version, this one also writes the index to PlayerPrefs, but
				// only when a subscriber exists.
				PlayerPrefs.SetInt("LastTutorial",tutorialIndex);		
				Debug.Log("TriggerTutorialIfNotShownYet: "+tutorialIndex);
			}			
		}
	}			
	
	// update from this controller in case the game not completed.
	public static void SaveTutorialsDone()
	{
		PlayerData.currentRoadTutorialProgress = LatestTutorialTriggered;
	}
	
	
}
