/*
 * Invokes firstTouchHandler on every 2D trigger entry; StartFollowCamera switches on vertical
 * follow on the main camera's FollowVertical.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;

public class FirstTouch : MonoBehaviour {
	public UnityEngine.Events.UnityEvent firstTouchHandler;

	void Start() {
		this.OnTriggerEnter2DAsObservable()
			.Subscribe(_ => {
				firstTouchHandler.Invoke();
			});
	}

	public void StartFollowCamera() {
		Camera.main.GetComponent<FollowVertical>().isFollow = true;
	}
}
