using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A fixed number of hidden copies of one prefab. fetch hands out a free copy (active, renderers
/// still off) or null when every copy is in use; release hides it again.
/// </summary>
public class StaticModel_Pool
{
	private List<IPoolItem> _items = new List<IPoolItem>();

	public List<IPoolItem> items
	{
		get { return _items; }
	}

	public void initialise(int count, GameObject prefab)
	{
		for (int i = 0; i < count; i++)
		{
			GameObject go = Object.Instantiate(prefab) as GameObject;
			go.name = prefab.name + " " + i;
			StaticModel_PoolItem item = new StaticModel_PoolItem(go);
			hide(item);
			_items.Add(item);
		}
	}

	public IPoolItem fetch()
	{
		foreach (IPoolItem i in _items)
		{
			StaticModel_PoolItem item = (StaticModel_PoolItem)i;
			if (!item.inUse)
			{
				item.inUse = true;
				item.prefabInstance.SetActive(true);
				return item;
			}
		}
		return null;
	}

	public void release(IPoolItem i)
	{
		hide((StaticModel_PoolItem)i);
	}

	private void hide(StaticModel_PoolItem item)
	{
		item.inUse = false;
		item.SetRenderers(item.prefabInstance, false);
		item.prefabInstance.SetActive(false);
	}
}
