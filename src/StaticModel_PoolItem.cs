/*
 * Wraps one pooled instance with an inUse flag, which StaticModel_Pool sets in fetch and clears
 * when it hides the item.
 */
using UnityEngine;

/// <summary>
/// One instance held by a StaticModel_Pool.
/// </summary>
public class StaticModel_PoolItem : IPoolItem
{
	private GameObject _prefabInstance;

	public bool inUse;

	public GameObject prefabInstance
	{
		get { return _prefabInstance; }
	}

	public StaticModel_PoolItem(GameObject instance)
	{
		_prefabInstance = instance;
	}

	/// <summary>
	/// Acts on the object passed in, inactive children included, so renderers under hidden parts
	/// are switched too.
	/// </summary>
	public void SetRenderers(GameObject go, bool state)
	{
		foreach (Renderer r in go.GetComponentsInChildren<Renderer>(true))
		{
			r.enabled = state;
		}
	}
}
