/*
 * Runs the game-over screen. Awake records the background colour and hides the object, and each
 * OnEnable resets the screen and drops the player sprite from above the sub camera. When the
 * player reaches the kill object, a coroutine reveals the logo, score and buttons in stages while
 * the background fades in. Play Again reloads the active scene, either after a stocked reward
 * video or after an interstitial ad shown once enough game overs have been counted.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;
using TMPro;
using DG.Tweening;

public class Result : MonoBehaviour
{
    [SerializeField] Camera subCam;
    [SerializeField] SpriteRenderer Bg;
    [SerializeField] GameObject GameOverCanvas;
    [SerializeField] Transform Player;
    [SerializeField] GameObject WaterParticle;
    [SerializeField] Result_killObj  KillObj;
    [SerializeField] Image titleLogo;
    [SerializeField] Button playAgainBtn;
    [SerializeField] TextMeshProUGUI ScoreTxt;
    [SerializeField] Button ScoreBtn;
    [SerializeField] TextMeshProUGUI HighScoreTxt;
    [SerializeField] TextMeshProUGUI CurrentHighScoreTxt;
    [SerializeField] GameObject HighScoreParticle;
    [SerializeField] Button ShareBtn;

    /// <summary>
    /// Alpha gained per second; starting from 0, the fade reaches full opacity in about one second.
    /// </summary>
    private static readonly float FADE_IN_ADD_ALPHA = 1f;
    private static readonly float PLAYER_DEFAULT_Y_OFFSET = 5.0f;
    private static readonly float TITLE_AND_BTN_ANIM_START_DELAY = 1.0f;

    private bool isFadeIn = false;
    private Color bgDefaultColor;
    private Color CurrentColor;

    /// <summary>
    /// Set from the ad callback and read in Update, which performs the reload there.
    /// </summary>
    private bool IsAdmobInterClosed;

    private void Awake()
    {
        bgDefaultColor = Bg.color;
        // Stays hidden until something else activates it, which is what runs OnEnable.
        gameObject.SetActive(false);
    }

    private void Start()
    {
        if (!AdsManager.Instance.IsStockRewordVideo)
        {
            // Counts one more game over per Start; for example, with an interval of 3 the
            // interstitial starts loading on the third Start since Update last reset the count.
            if (++AdsManager.Instance.IntersticialCount >= GameDefine.ADS.SHOW_INTERSTISIAL_INTERVAL)
            {
                admobManager.instance.loadInterstitial();
            }
        }
        playAgainBtn.onClick.AddListener(ClickPlayAgain);
        ScoreBtn.onClick.AddListener(ClickScoreBtn);
        ShareBtn.onClick.AddListener(ClickShareBtn);
    }

    private void ClickScoreBtn()
    {
        var script = ScoreBord.CreateAndShow(GameOverCanvas);
        script.OnClickClose += () => { }; 
    }

    private void ClickPlayAgain()
    {
        if (AdsManager.Instance.IsStockRewordVideo)
        {
            // The reload happens in the video callback whatever the result, and the stock flag is
            // cleared first.
            AdsManager.Instance.ShowRewordVideo((result) =>
            {
                AdsManager.Instance.IsStockRewordVideo = false;
                ReloadMainSean();
            });
        }
        else
        {
            //広告
            if (admobManager.instance.isLoadedIntersticial() && AdsManager.Instance.IntersticialCount >= GameDefine.ADS.SHOW_INTERSTISIAL_INTERVAL)
            {
                // The interstitial is shown only when it is loaded and the count has reached the
                // interval; the listener reports its close or failure and Update then reloads,
                // while otherwise the scene reloads at once.
                IsAdmobInterClosed = false;
                admobManager.instance.admobEvent.AddListener(AdmobEvent);
                admobManager.instance.showInterstitial();
            }
            else ReloadMainSean();
        }
    }

    /// <summary>
    /// True only for the SCRREN type with a closed or fail state; any other event sets the flag
    /// back to false.
    /// </summary>
    private void AdmobEvent(admob_type type, admob_state state)
        => IsAdmobInterClosed = type == admob_type.SCRREN && state == admob_state.closed
            || type == admob_type.SCRREN && state == admob_state.fail;

    private void ClickShareBtn()
    {
        GameManager.Instance.ShareManager.share_screenShot($"NEW SCORE : {GameDefine.getScoreTxt(ScoreManager.Instance.score.Value)}");
    }

    private void ReloadMainSean()
    {
        UnityEngine.SceneManagement.SceneManager.LoadScene(UnityEngine.SceneManagement.SceneManager.GetActiveScene().buildIndex);
    }

    private void OnEnable()
    {
        soundManager.Instance.PlaySe("fall_toillet",soundManger_clipState.SE);
        KillObj.OnHitPlayer += HitKillObjEvent;

        //fade Set
        CurrentColor = bgDefaultColor;
        // The background keeps its original RGB but starts fully transparent so Update can fade it
        // in.
        CurrentColor.a = 0;
        Bg.color = CurrentColor;

        // Both texts first get the high-score line built from the first saved score, so at least
        // one saved score must exist; ScoreTxt is then replaced with the current score.
        CurrentHighScoreTxt.text = ScoreTxt.text = $"HIGH SCORE : {GameDefine.getScoreOnlyTxt(DataManager.SaveData.AllScore[0])} <size=\"50\">{GameDefine.SCORE_UNIT}</size>";
        if (ScoreManager.Instance != null)
        {
            ScoreTxt.text = $"{GameDefine.getScoreOnlyTxt(ScoreManager.Instance.score.Value)} <size=\"80\">{GameDefine.SCORE_UNIT}</size>";
        }else
        {
            // Without a ScoreManager the score shows a fixed 1000.
            ScoreTxt.text = $"{GameDefine.getScoreOnlyTxt(1000)} <size=\"80\">{GameDefine.SCORE_UNIT}</size>";
        }

        HighScoreParticle.SetActive(false);
        HighScoreTxt.gameObject.SetActive(false);
        CurrentHighScoreTxt.gameObject.SetActive(false);
        WaterParticle.SetActive(false);
        Player.gameObject.SetActive(false);
        ScoreBtn.gameObject.SetActive(false);
        titleLogo.gameObject.SetActive(false);
        playAgainBtn.gameObject.SetActive(false);
        ScoreTxt.gameObject.SetActive(false);
        ShareBtn.gameObject.SetActive(false);

        var playerPos = Player.position;
        // Places the player PLAYER_DEFAULT_Y_OFFSET units above the top edge of the sub camera's
        // view, so it enters from off screen and falls.
        playerPos.y = subCam.ViewportToWorldPoint(new Vector3(1, 1, -subCam.transform.position.z)).y + PLAYER_DEFAULT_Y_OFFSET;
        Player.position = playerPos;
        Player.gameObject.SetActive(true);

        if (AdsManager.Instance.IsStockRewordVideo)
        {
            AdsManager.Instance.loadVideo();
        }
    }
    
    void Update()
    {
        if (isFadeIn)
        {
            CurrentColor.a += FADE_IN_ADD_ALPHA * Time.deltaTime;
            Bg.color = CurrentColor;

            // Clamps the last frame's overshoot back to exactly 1 and ends the fade.
            if (Bg.color.a >= 1.0f)
            {
                CurrentColor.a = 1.0f;
                Bg.color = CurrentColor;
                isFadeIn = false;
            }
        }

        if (IsAdmobInterClosed)
        {
            // The flag is cleared first so the reload runs once; the interstitial count restarts
            // at zero and the listener is removed before leaving the scene.
            IsAdmobInterClosed = false;
            AdsManager.Instance.IntersticialCount = 0;
            admobManager.instance.admobEvent.RemoveListener(AdmobEvent);
            ReloadMainSean();
        }
    }

    private void HitKillObjEvent(GameObject obj)
    {
        // Unsubscribing makes the reveal run once per showing; OnEnable subscribes again the next
        // time.
        KillObj.OnHitPlayer -= HitKillObjEvent;
        WaterParticle.SetActive(true);
        obj.SetActive(false); 

        //Animation
        StartCoroutine(titleAndBtnAnime());
    }

    /// <summary>
    /// Reveal timeline after the hit: logo and fade at 1.0 s, score at 1.3 s plus high-score
    /// effects if this run is the best, high score text at 1.4 s, score button at 1.5 s, Play Again
    /// at 2.0 s, Share at 2.3 s.
    /// </summary>
    IEnumerator titleAndBtnAnime()
    {
        yield return new WaitForSeconds(TITLE_AND_BTN_ANIM_START_DELAY);

        titleLogo.gameObject.SetActive(true);
        isFadeIn = true;

        yield return new WaitForSeconds(0.3f);
        ScoreTxt.gameObject.SetActive(true);

        if(DataManager.SaveData.IsCurrentNo1Score)
        {
            soundManager.Instance.PlaySe("high_score", soundManger_clipState.SE);
            HighScoreParticle.SetActive(true);
            HighScoreTxt.gameObject.SetActive(true);
        }

        yield return new WaitForSeconds(0.1f);
        CurrentHighScoreTxt.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.1f);
        ScoreBtn.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.5f);
        playAgainBtn.gameObject.SetActive(true);

        yield return new WaitForSeconds(0.3f);
        ShareBtn.gameObject.SetActive(true);
    }
}
