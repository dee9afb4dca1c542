/*
 * Reuses the first inactive item in the list, and clones and records the prefab only when no
 * inactive item is left.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class ItemObjectPool {
	private readonly ItemBase Prefab;
	List<ItemBase> Objs = new List<ItemBase>();

	public ItemObjectPool(ItemBase Prefab) {
		this.Prefab = Prefab;
	}

	public ItemBase Get() {
		var obj = Objs.FirstOrDefault(x => x.IsActive == false);
		if (obj != null) return obj;

		obj = GameObject.Instantiate(Prefab);

		Objs.Add(obj);
		return obj;
	}
}
