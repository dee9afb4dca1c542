/*
 * Scales the object from zero to full size over one second with an overshoot, half a second after
 * its first frame.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;
using DG.Tweening;

public class TitleAnimation : MonoBehaviour {

	void Awake() {
		transform.localScale = Vector3.zero;
	}
	void Start() {

		this.UpdateAsObservable().First()
			.Delay(System.TimeSpan.FromSeconds(0.5f))
			.Subscribe(_ => {
				transform.DOScale(Vector3.one,1f).SetEase(Ease.OutBack);
      });
  }

}
