// Stand-in for NGUI 2.x UIFont (headless: its object name is its name).
using UnityEngine;

public class UIFont : MonoBehaviour
{
}
