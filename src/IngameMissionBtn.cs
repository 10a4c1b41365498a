using UnityEngine;

/// <summary>
/// The in-run mission button: shows the current mission (the first not yet achieved).
/// </summary>
public class IngameMissionBtn : MonoBehaviour
{
	public UILabel uiLabel_Mission;

	void Awake()
	{
		MissionsController.OnMissionUnlocked += onMissionUnlocked;
	}

	void OnDestroy()
	{
		MissionsController.OnMissionUnlocked -= onMissionUnlocked;
	}

	void onMissionUnlocked(MissionsController.MissionList mission)
	{
		reset();
	}

	/// <summary>
	/// Called at the start of each run; empty once every mission is achieved.
	/// </summary>
	public void reset()
	{
		MissionsController.MissionList mission = MissionsController.GetInstance().getCurrentMission();
		uiLabel_Mission.text = mission == MissionsController.MissionList.NONE ? string.Empty : MissionsController.GetInstance().getMissionDescription(mission);
	}
}
