/*
 * A bullet that calls Damage on any trigger collider that has an IEnemy component.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class NormalWeapon:BulletBase {
	void Start() {
		this.OnTriggerEnter2DAsObservable()
			.Where(col => col.GetComponent<IEnemy>() != null)
			.Subscribe(col => {
				col.GetComponent<IEnemy>().Damage();
			});
	}
}
