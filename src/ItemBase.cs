/*
 * Base for collectible items. While the item is enabled, a FixedUpdate subscription deactivates it
 * once it drops below the screen bottom. OnDisable disposes that subscription, so the next enable
 * starts a fresh one. IsActive is what ItemObjectPool checks to find a free item.
 */
using UniRx;
using UniRx.Triggers;
using UnityEngine;
using UnityEngine.Events;

public abstract class ItemBase : MonoBehaviour {
	/** 削除された時に出すパーティクル*/
	[SerializeField] GameObject ParticleWhenDestroyed;
	System.IDisposable HideDispose;

	public bool IsActive {
		get{ return gameObject.activeInHierarchy; }
	}

	protected virtual void RemoveItem() {
		Instantiate(ParticleWhenDestroyed, gameObject.transform.position, gameObject.transform.rotation);
		Destroy(gameObject);
	}

	public virtual void Active(bool isActive) {
		gameObject.SetActive(isActive);
	}

	protected virtual void OnEnable() {
		if (HideDispose != null) {
			return;
		}

		HideDispose = this.FixedUpdateAsObservable().TakeUntilDestroy(this)
			.Where(_ => transform.position.y < ScreenUtil.screenBottomY)
			.Subscribe(_ => Active(false));
	}

	protected virtual void OnDisable() {
		if (HideDispose != null) {
			HideDispose.Dispose();
		}
		HideDispose = null;
	}
}
