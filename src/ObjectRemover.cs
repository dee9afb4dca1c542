/*
 * Hands every collider tagged Player that enters this 2D trigger to GameManager.DropPlayer, run as
 * a coroutine on this component.
 */
using UnityEngine;
using UniRx;
using UniRx.Triggers;

/// <summary>
/// Playerが接触したら落下処理を開始する
/// </summary>
public class ObjectRemover : MonoBehaviour
{
  public LayerMask removableLayer;

  void Start()
  {
  this.OnTriggerEnter2DAsObservable()
    .Where(x => x.CompareTag("Player"))
    .Subscribe(x =>
    {
        StartCoroutine(GameManager.Instance.DropPlayer(x.gameObject));
    });
  }
}
