using System;
using System.Collections;
using UnityEngine;

/// <summary>
/// A panel or view of the menus. Each time it is shown it plays its "on" transition and then
/// raises OnTransitionFinished_on with its type.
/// </summary>
public class UIViewComponent : MonoBehaviour
{
	public static event Action<UIViewType> OnTransitionFinished_on;

	public UIViewType viewType;
	public float transitionTime = 0.3f;

	void OnEnable()
	{
		StartCoroutine(transitionOn());
	}

	void OnDisable()
	{
		StopAllCoroutines();
	}

	IEnumerator transitionOn()
	{
		yield return new WaitForSeconds(transitionTime);
		if(OnTransitionFinished_on != null)
		{
			OnTransitionFinished_on(viewType);
		}
	}
}
