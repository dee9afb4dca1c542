/*
 * Raises the camera, and never lowers it, to the target's height while isFollow is set. The first
 * Update subscription samples the target and camera heights. The second, registered after it,
 * snaps the camera's y to the target only when the target is higher.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

[RequireComponent(typeof(Camera))]
public class FollowVertical : MonoBehaviour {
	public bool isFollow;
	float targetHeightY;
	float currentCameraHeight;

	Transform target;

	void Start() {
		setTarget();

		this.UpdateAsObservable()
			.Where(_ => isFollow)
			.Subscribe(_ => {
				targetHeightY = target.position.y;
				currentCameraHeight = transform.position.y;
			});

		this.UpdateAsObservable().Where(_ => isFollow)
			.Where(_ => targetHeightY > currentCameraHeight)
			.Subscribe(_ => {
				transform.position = new Vector3(transform.position.x, targetHeightY, transform.position.z);
			});
	}

	void setTarget() {
		if (target) {
			return;
		}

		target = GameManager.Instance.Player.transform;
	}
}
