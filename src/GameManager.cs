/*
 * Holds the game status as a reactive property and runs the player's drop as a coroutine. The
 * player is frozen first. A continue dialog may be offered once; if it is not taken, the score is
 * saved, reported to Analytics and the result screen is shown.
 */
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UnityEngine.Analytics;
using UniRx;

public enum GameStatus
{
    TITLE,
    PLAYING,
    RESULT,
}

public class GameManager : SingletonMonoBehaviour<GameManager>
{
    public GameObject GeneratePos;
    public Player Player;
    public ShareManager ShareManager;
    [SerializeField] Result result;
    public GameStatus defaultStatus = GameStatus.TITLE;

    public ReactiveProperty<GameStatus> currentStatus { get; private set; }

    bool isContinueOffered = false;
    bool isDropping = false;

    protected override void Awake()
    {
        base.Awake();
        // This is created in Awake rather than at the declaration so that the inspector's
        // defaultStatus becomes the starting value.
        currentStatus = new ReactiveProperty<GameStatus>(defaultStatus);
    }

    public void ChangeStatus(GameStatus status)
    {
        currentStatus.Value = status;
    }

    public IEnumerator DropPlayer(GameObject player)
    {
        // isDropping blocks a second drop while this one waits for the dialog's answer or is
        // finishing.
        if (currentStatus.Value == GameStatus.RESULT || isDropping)
        {
            yield break;
        }
        isDropping = true;

        var movement = player.GetComponent<PlayerMovement>();
        movement.Active(false);

        var score = ScoreManager.Instance.score.Value;
        var scores = DataManager.SaveData.AllScore;
        // A continue is offered only once per manager. It needs at least START_SCORE_COUNT saved
        // scores, and fewer than START_SCORE_RANK of them may exceed the score plus
        // START_SCORE_OFFSET.
        if (!isContinueOffered
            && scores.Count >= GameDefine.CONTINUE.START_SCORE_COUNT
            && scores.Count(x => x > score + GameDefine.CONTINUE.START_SCORE_OFFSET) < GameDefine.CONTINUE.START_SCORE_RANK)
        {
            isContinueOffered = true;
            Continue.BtnType? answer = null;
            Continue.CreateAndShow(UIManager.Instance.MainCanvas).Onclick += x => answer = x;
            // Polled each frame until the dialog's click handler stores an answer.
            while (answer == null)
            {
                yield return null;
            }

            if (answer == Continue.BtnType.CONTINUE)
            {
                movement.Active(true);
                player.GetComponent<JumpSkill>().ContinueInvoke(player.GetComponent<Player>());
                // The revived cat touches the remover again as it starts to move: not a new drop.
                yield return new WaitForSeconds(0.5f);
                isDropping = false;
                yield break;
            }
        }

        // Reached both when no continue is offered and when the dialog is answered with anything
        // but CONTINUE.
        DataManager.SaveData.AddScore(score);
        DataManager.Save();
        Analytics.CustomEvent("game_over", new Dictionary<string, object>
        {
            { "score", GameDefine.getScoreForAnaritics((int)(score * 100)) }
        });
        ChangeStatus(GameStatus.RESULT);
        result.gameObject.SetActive(true);
    }
}
