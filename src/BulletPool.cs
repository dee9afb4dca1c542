/*
 * Pool of bullets whose new instances are clones of the prefab given to the constructor.
 */
using UniRx.Toolkit;
using UnityEngine;

public class BulletPool : ObjectPool<BulletBase>
{
	private readonly BulletBase Prefab;

	public BulletPool(BulletBase prefab) {
		Prefab = prefab;
	}

	protected override BulletBase CreateInstance() {
		return GameObject.Instantiate(Prefab);
	}
}
