// Stand-in for NGUI 2.x UIButtonTween (headless: Play plays every tween on the target).
using UnityEngine;

public class UIButtonTween : MonoBehaviour
{
	public GameObject tweenTarget;

	public void Play(bool forward)
	{
		GameObject go = (tweenTarget != null) ? tweenTarget : gameObject;
		foreach (UITweener tw in go.GetComponents<UITweener>())
			tw.Play(forward);
	}
}
