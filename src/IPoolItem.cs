/*
 * Contract for pooled items: each exposes a GameObject through prefabInstance.
 */
using UnityEngine;

public interface IPoolItem
{
	GameObject prefabInstance { get; }
}
