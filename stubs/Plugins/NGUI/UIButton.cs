// Stand-in for NGUI 2.x UIButton (headless: a marker; clicks arrive as OnClick messages).
using UnityEngine;

public class UIButton : MonoBehaviour
{
}
