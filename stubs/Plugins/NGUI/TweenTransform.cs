// Stand-in for NGUI 2.x TweenTransform (headless: lerps the position only).
using UnityEngine;

public class TweenTransform : UITweener
{
	public Transform from;
	public Transform to;

	bool mHasStart = false;
	Vector3 mStartPos;

	protected override void OnUpdate(float factor, bool isFinished)
	{
		if (to == null) return;
		if (!mHasStart)
		{
			mHasStart = true;
			mStartPos = transform.position;
		}
		Vector3 start = (from != null) ? from.position : mStartPos;
		transform.position = start * (1f - factor) + to.position * factor;
	}
}
