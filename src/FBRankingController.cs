using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The FBRanking page's list: one row a friend, in the order that FBLeaderboardController gives
/// (rank, name and score in the row's label), and the friend's picture once it arrives.
/// </summary>
public class FBRankingController : MonoBehaviour
{
	public UIGrid uiGrid_Rows;
	/// <summary>
	/// A row: a UILabel, with the picture's UITexture below it.
	/// </summary>
	public GameObject go_row;

	private List<GameObject> list_row = new List<GameObject>();
	private Dictionary<string, UITexture> _pictures = new Dictionary<string, UITexture>();

	void Awake()
	{
		FBLeaderboardController.OnScoresGet += onScoresGet;
		FBLeaderboardController.OnThumbnailGet += onThumbnailGet;
	}

	void OnDestroy()
	{
		FBLeaderboardController.OnScoresGet -= onScoresGet;
		FBLeaderboardController.OnThumbnailGet -= onThumbnailGet;
	}

	private void onScoresGet(List<FBLeaderboardController.ScoreInfo> scoreInfos)
	{
		foreach(GameObject row in list_row)
		{
			Destroy(row);
		}
		list_row.Clear();
		_pictures.Clear();

		for(int i = 0; i < scoreInfos.Count; i++)
		{
			GameObject go = (GameObject)Instantiate(go_row);
			go.name = "FBRank" + (i + 1);
			go.transform.parent = uiGrid_Rows.transform;
			go.transform.localPosition = Vector3.zero;
			go.transform.localScale = Vector3.one;
			go.GetComponent<UILabel>().text = (i + 1) + ". " + scoreInfos[i].name + " " + scoreInfos[i].score;
			if(scoreInfos[i].fbID != null)
			{
				_pictures[scoreInfos[i].fbID] = go.GetComponentsInChildren<UITexture>(true)[0];
			}
			list_row.Add(go);
		}
		uiGrid_Rows.Reposition();
	}

	private void onThumbnailGet(string fbID, Texture texture)
	{
		UITexture picture;
		if(_pictures.TryGetValue(fbID, out picture))
		{
			picture.mainTexture = texture;
		}
	}
}
