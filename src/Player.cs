/*
 * Wires the player's reactions through observables. Touching an item uses it, and leaving a level
 * bar while moving up reports it as reached. Reaching wave 1 switches the game to PLAYING, and
 * that status resets the score baseline to the current height. While PLAYING, each new highest y
 * sets the score to the height climbed. Touching an enemy while not boosting shakes the camera,
 * plays the death animation and disables jumping.
 */
using UnityEngine;
using UniRx.Triggers;
using System;
using UniRx;
using DG.Tweening;

[RequireComponent(typeof(Rigidbody2D), typeof(PlayerAnime))]
public class Player : MonoBehaviour
{
    private Rigidbody2D rigidbody2d_;

    private PlayerAnime playerAnime_;
    private PlayerJump playerJump_;

    private float basePlayerPosY;
    private float highestPlayerPosY;
    public int currentWave { get; set; }

    void Start()
    {
        rigidbody2d_ = GetComponent<Rigidbody2D>();

        playerAnime_ = GetComponent<PlayerAnime>();
        playerJump_ = GetComponent<PlayerJump>();

        this.OnTriggerEnter2DAsObservable()
            .Where(col => col.GetComponent<IUsableItem>() != null)
            .Select(col => col.GetComponent<IUsableItem>())
            .Subscribe(item => item.Use(this));

        // Only exits with zero or upward vertical velocity count, so falling back down through a
        // bar does not report it again.
        this.OnTriggerExit2DAsObservable()
            .Where(_ => rigidbody2d_.velocity.y >= 0f)
            .Where(col => col.GetComponent<ILevelBar>() != null)
            .Select(col => col.GetComponent<ILevelBar>())
            .Subscribe(bar => bar.Reached(this));

        // Fires when currentWave is exactly 1, which starts play and sends the game_start
        // analytics event.
        this.ObserveEveryValueChanged(x => x.currentWave)
            .Where(x => x > 0)
            .Where(x => x == 1)
            .Subscribe(_ =>
            {
                GameManager.Instance.ChangeStatus(GameStatus.PLAYING);
                UnityEngine.Analytics.Analytics.CustomEvent("game_start");
            });

        GameManager.Instance
            .currentStatus
            .Where(x => x == GameStatus.PLAYING)
            .Subscribe(_ =>
            {
                // Resetting here makes the score relative to where the player stood when play
                // began.
                ScoreManager.Instance.score.Value = 0f;
                basePlayerPosY = transform.position.y;
                highestPlayerPosY = basePlayerPosY;
            }).AddTo(this.gameObject);

        this.ObserveEveryValueChanged(player => player.transform.position.y)
            .Where(_ => GameManager.Instance.currentStatus.Value == GameStatus.PLAYING)
            .Where(y => y > highestPlayerPosY)
            .Subscribe(y =>
            {
                highestPlayerPosY = y;
                ScoreManager.Instance.score.Value = highestPlayerPosY - basePlayerPosY;
            });

        this.OnTriggerEnter2DAsObservable()
            .Where(_ => playerJump_.isBoost.Value == false)
            .Where(col => col.GetComponent<IEnemy>() != null)
            .Select(col => col.GetComponent<IEnemy>())
            .Subscribe(enemy =>
            {
                Camera.main.DOShakePosition(0.1f, 1, 3, 90.0f);
                playerAnime_.Dead();

                playerJump_.isAbleToJump.Value = false;

            });
    }
}
