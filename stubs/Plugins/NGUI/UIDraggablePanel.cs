// Stand-in for NGUI 2.x UIDraggablePanel (headless: the clipping flag only).
using UnityEngine;

public class UIDraggablePanel : MonoBehaviour
{
	public bool repositionClipping = false;
}
