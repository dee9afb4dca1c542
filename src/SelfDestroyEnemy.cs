/*
 * Destroys its object on the first physics step in which it is below the screen bottom.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class SelfDestroyEnemy : MonoBehaviour {
	void Start () {
		this.FixedUpdateAsObservable()
			.Where(_ => transform.position.y < ScreenUtil.screenBottomY)
			.Subscribe(_ => Destroy(gameObject));
	}
}
