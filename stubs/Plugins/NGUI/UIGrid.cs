// Stand-in for NGUI 2.x UIGrid (headless: Reposition lays the active children in one column).
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public float cellHeight = 200f;

	public void Reposition()
	{
		int i = 0;
		foreach (Transform child in transform)
		{
			if (!child.gameObject.activeSelf) continue;
			child.localPosition = new Vector3(0f, 0f - cellHeight * i, child.localPosition.z);
			i++;
		}
	}
}
