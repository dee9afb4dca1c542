/*
 * Moves the player to the opposite side of the view when it enters this anchor's trigger, by
 * reflecting its viewport x.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Attach Anchor Object
/// </summary>
/// <description>画面の左右端に触れたプレイヤーを、反対側にワープする</description>
public class WrapPlayer : MonoBehaviour
{
    /// <summary>
    /// オフセット値
    /// </summary>
    private float offset = 0.05f;

    void Start()
    {
        this.OnTriggerEnter2DAsObservable()
            .Where(col => { return col.CompareTag("Player"); })
            .Subscribe(col =>
            {
                //カメラ範囲下限を基準に、viewポートから見た座標を算出
                Vector3 viewPortPos = Camera.main.WorldToViewportPoint(
                    new Vector3(col.transform.position.x, col.transform.position.y, 0f)
                );

                // Shifts the reflected position inward; e.g. viewport x 1.02 becomes 1 - 1.02 +
                // 0.05 = 0.03, and -0.02 becomes 0.97.
                float fix = (viewPortPos.x > 0.5f) ? offset : -offset;

                // x座標を修正して、ワールド座標系に変換しなおす
                col.transform.position = Camera.main.ViewportToWorldPoint(
                    new Vector3(1f - viewPortPos.x + fix, viewPortPos.y, viewPortPos.z)
                );
            });
    }

}
