/*
 * Base for bars that hide themselves once they fall below the screen bottom. OnEnable resets the
 * finished flag and starts a per-frame position check, OnDisable disposes that check, and Reached
 * marks the bar finished.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

public class WaveBarBase : MonoBehaviour, ILevelBar {

	protected bool Fnished;
	private System.IDisposable HideDispose;

	public bool IsActive {
		get {
			return HideDispose != null && gameObject.activeInHierarchy;
		}
	}

	protected virtual void Active(bool isActive) {
		gameObject.SetActive(isActive);
	}

	protected virtual void OnEnable() {
		Fnished = false;
		HideDispose = this.UpdateAsObservable()
			.Where(_ => transform.position.y < ScreenUtil.screenBottomY)
			.Subscribe(_ => {
				Active(false);
			});
	}

	protected virtual void OnDisable() {
		if (HideDispose != null) HideDispose.Dispose();
		// IsActive reads false from here until the next OnEnable.
		HideDispose = null;
	}

	public virtual void Reached(Player player) {
		Fnished = true;
	}
}
