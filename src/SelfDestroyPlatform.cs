/*
 * Destroys its GameObject in the first physics step after its y falls below the screen's bottom
 * edge.
 */
using UnityEngine;
using UniRx.Triggers;
using UniRx;
public class SelfDestroyPlatform : MonoBehaviour
{
    void Start()
    {
        this.FixedUpdateAsObservable()
            .Where(_ => transform.position.y < ScreenUtil.screenBottomY)
            .Subscribe(_ => Destroy(this.gameObject));
    }
}
