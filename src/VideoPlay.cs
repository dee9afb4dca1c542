/*
 * Reward-video spot: it stays hidden until AdsManager reports a loaded video, then offers that
 * video when the Player touches it while one is ready. The prompt pauses player movement.
 * Declining, or any outcome of the video, resumes movement and deactivates the spot. A completed
 * or skipped video adds one use to the jump skill.
 */
using UnityEngine;
using System;
using UniRx.Triggers;
using UniRx;
using UnityEngine.Networking;
using UnityEngine.Analytics;

/// <summary>
/// ジャンプスキル記事使用権ゲットスポットの挙動
/// Player接触かつ広告が動画再生準備可能のとき広告を提示
/// </summary>
[RequireComponent(typeof(Collider2D))]
public class VideoPlay : MonoBehaviour
{
  [SerializeField]
  private JumpSkill jumpSkill;

  void Awake()
  {
    // まず見えなくする
    var sr = GetComponent<SpriteRenderer>();
    sr.enabled = false;

    // 動画ロード
    AdsManager.Instance.loadVideo();
    AdsManager.Instance.WaitForVideoReady(() =>
    {
        // 準備完了で姿現す！
        sr.enabled = true;

    });
  }

  void Start()
  {
    setJumpSkill();

    // プレイヤー接触→動画再生準備態勢のとき
    this.OnTriggerEnter2DAsObservable()
    .Where(col => col.CompareTag("Player"))
    .Where(_ => AdsManager.Instance.VideoIsReady)
    .Subscribe(_ =>
    {
      yesNobox yn = yesNobox.Create();
      yn.setText("動画をみると\nアイテムゲットだよ！","見る","見ない");

      // 動画による広告挿入を行うかどうか聞くときは止める
      GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(false);

      // 変な名前だけど、見るっていう意味ですので
      yn.OnClickYes += () =>
      {
        Analytics.CustomEvent("ad_offer");
        // HandleShowResult receives the outcome and restores movement afterwards.
        AdsManager.Instance.ShowRewordVideo(HandleShowResult);
      };

      // 見ないなら、さようならもう会えない
      yn.OnClickNo += () =>
      {
        Analytics.CustomEvent("ad_doesnt_offer");
        GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(true);
        gameObject.SetActive (false);
      };
    });
  }

  private void HandleShowResult(AdsManager.ResultState result)
  {
    switch (result)
    {
      case AdsManager.ResultState.Complete:
        // アイテムゲット演出
        ItemCutInAnime.CreateAndShow(UIManager.Instance.MainCanvas);
        // 広告終了と同時に実行する
        jumpSkill.IncrementAvailableTimes();
        break;

      case AdsManager.ResultState.Skipped:
        // みないだに広告が終わってることもあるので、そういう事態が来たら、一応
        jumpSkill.IncrementAvailableTimes();
        break;
    }

    // This runs for every result, including ones that grant nothing.
    GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(true);
    gameObject.SetActive (false);

  }

  private void setJumpSkill()
  {
    // 指定がないときは、Playerに聞く
    if (jumpSkill != null) return;

    // An inspector-assigned skill is kept; otherwise the player's own JumpSkill is used.
    jumpSkill = GameManager.Instance.Player.GetComponent<JumpSkill>();
  }
}
