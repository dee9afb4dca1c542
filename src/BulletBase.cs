/*
 * Base for bullets: SetAndShow stores the callback and launches the body at BulletVelocity times
 * BulletSpeed. It then watches the y position and calls the callback whenever a change puts it at
 * or above the screen top. Disabling disposes that watch.
 */
using System;
using UniRx;
using UnityEngine;

[RequireComponent(typeof(Rigidbody2D))]
public abstract class BulletBase : MonoBehaviour {
	protected Vector3 BulletVelocity = Vector3.up;
	public float BulletSpeed = 10;

	protected Action<BulletBase> CallBack;
	IDisposable ValueChanged;

	public virtual void SetAndShow(Action<BulletBase> CallBack) {
		this.CallBack = CallBack;
		var rigid = GetComponent<Rigidbody2D>();
		rigid.velocity = BulletVelocity * BulletSpeed;

		ValueChanged = this.ObserveEveryValueChanged(_ => transform.position.y)
			.Where(y => y >= ScreenUtil.screenTopY)
			.Subscribe(_ => {
				this.CallBack(this);
			});
	}

	protected virtual void OnDisable() {
		if (ValueChanged != null) {
			ValueChanged.Dispose();
		}
	}
}
