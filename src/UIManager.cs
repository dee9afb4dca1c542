/*
 * Persistent UI singleton that shows the panel set matching the game status. The status is applied
 * once from defaultStatus in Awake and again on every change after each load of the "Main" scene.
 * Start loads the ad icons into the footer, may show an interstitial, and hooks up the pause and
 * settings buttons. The pause dialog, the settings window and the interstitial all disable player
 * movement while open and re-enable it when closed. Ad clicks and interstitial results are sent as
 * analytics events.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;
using UnityEngine.SceneManagement;
using TMPro;
using UniRx;
using System.Linq;

public class UIManager : SingletonMonoBehaviour<UIManager>
{

    [SerializeField, Header("TitleのときだけアクティブになるUI")]
    GameObject UIWhatShouldBeActiveOnlyWhenStatusIsTitle;

    [SerializeField, Header("PlayingのときだけアクティブになるUI")]
    GameObject UIWhatShouldBeActiveOnlyWhenStatusIsPlaying;

    [SerializeField, Header("ResultのときだけアクティブになるUI")]
    GameObject UIWhatShouldBeActiveOnlyWhenStatusIsResult;

    [SerializeField, Header("TitleとPlayingのときだけアクティブになるUI")]
    GameObject UIWhatShouldBeActiveOnlyWhenStatusIsTitleOrPlaying;

    [SerializeField]
    Button pauseBtn;

    [SerializeField]
    TextMeshProUGUI scoreTxt;

    [SerializeField]
    Button jumpSkillButton;

    [SerializeField]
    Text jumpSkillTimesText;

    [SerializeField]
    Button settingBtn;

    public GameObject MainCanvas => this.gameObject;

    public TextMeshProUGUI ScoreTxt => scoreTxt;

    public Button JumpSkillButton => jumpSkillButton;

    public Text JumpSkillTimesText => jumpSkillTimesText;

    public Button SettingBtn => settingBtn;

    [SerializeField] GameObject ValsaraAdsIcon;
    [SerializeField] GameObject Footer;

    protected override void Awake()
    {
        base.Awake();
        DontDestroyOnLoad(this.gameObject);
        // The status subscription is made on every load of the "Main" scene. AddTo ties it to that
        // scene's GameManager, so it ends when a reload of Main destroys the old one.
        SceneManager.sceneLoaded += (s, mode) =>
        {
            if (s.name != "Main")
            {
                return;
            }

            GameManager.Instance
                .currentStatus
                .Subscribe(x =>
                {
                    UIWhatShouldBeActiveOnlyDirection(x);
                }).AddTo(GameManager.Instance.gameObject);
        };

        // Applies the default layout immediately, before any status change has been published.
        UIWhatShouldBeActiveOnlyDirection(GameManager.Instance.defaultStatus);
    }

    private void Start()
    {
        //アイコン広告
        StartCoroutine(HcAds.manager.Instance.loadIcons(LoadValsaraIconAds));

        //インステ広告
        LoadValsaraInsteAds();

        SettingBtn.onClick.AddListener(ClickSettingBtn);

        pauseBtn.onClick.AddListener(ClickPauseBtn);
    }

    /// <summary>
    /// Each known status sets all four panel groups explicitly. Any other status leaves the current
    /// visibility as it is.
    /// </summary>
    void UIWhatShouldBeActiveOnlyDirection(GameStatus state)
    {
        switch (state)
        {
            case GameStatus.TITLE:

                UIWhatShouldBeActiveOnlyWhenStatusIsTitle.SetActive(true);
                UIWhatShouldBeActiveOnlyWhenStatusIsPlaying.SetActive(false);
                UIWhatShouldBeActiveOnlyWhenStatusIsResult.SetActive(false);

                UIWhatShouldBeActiveOnlyWhenStatusIsTitleOrPlaying.SetActive(true);
                break;

            case GameStatus.PLAYING:

                UIWhatShouldBeActiveOnlyWhenStatusIsTitle.SetActive(false);
                UIWhatShouldBeActiveOnlyWhenStatusIsPlaying.SetActive(true);
                UIWhatShouldBeActiveOnlyWhenStatusIsResult.SetActive(false);

                UIWhatShouldBeActiveOnlyWhenStatusIsTitleOrPlaying.SetActive(true);
                break;

            case GameStatus.RESULT:

                UIWhatShouldBeActiveOnlyWhenStatusIsTitle.SetActive(false);
                UIWhatShouldBeActiveOnlyWhenStatusIsPlaying.SetActive(false);
                UIWhatShouldBeActiveOnlyWhenStatusIsResult.SetActive(true);

                UIWhatShouldBeActiveOnlyWhenStatusIsTitleOrPlaying.SetActive(false);
                break;

            default:
                break;
        }
    }

    void ClickPauseBtn()
    {
        // Only this handler checks GameManager.Instance for null. The other handlers use it
        // directly.
        if (GameManager.Instance != null)
        {
            GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(false);
        }

        var yn = yesNobox.Create();
        yn.setText("Pauses the Game", "Go Back", null);
        // Only Yes resumes play, after a 0.5-second delay in GoBackGame.
        yn.OnClickYes += () =>
        {
            StartCoroutine(GoBackGame());
        };
    }

    IEnumerator GoBackGame()
    {
        yield return new WaitForSeconds(0.5f);
        GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(true);
    }

    void ClickSettingBtn()
    {
        GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(false);
        var script = Setting.CreateAndShow(this.gameObject);
        script.OnClose += () =>
        {
            GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(true);
        };
    }

    void LoadValsaraInsteAds()
    {
        // Shows the interstitial when the open count is a multiple of ONE_IN_FOR_INTERSTITIAL.
        // Example: with 3, opens 0, 3, 6 and so on show it. Movement is disabled first and
        // re-enabled in ValsaraInsteAdsClick.
        if (DataManager.SaveData.HowManyTimeOpenApp % GameDefine.VALSARA_ADS.ONE_IN_FOR_INTERSTITIAL == 0)
        {
            GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(false);
            HcAds.manager.Instance.showInterstitial(ValsaraInsteAdsClick);
        }
    }

    void ValsaraInsteAdsClick(int appID, bool isEnd)
    {
        GameManager.Instance.Player.GetComponent<PlayerMovement>().Active(true);
        // appID is that of the ad just shown, whose meta was found before it was shown.
        string appName = HcAds.manager.Instance.metas.contents
            .FirstOrDefault(x => x.appID == appID).appName;

        if (!string.IsNullOrEmpty(appName))
        {
            var key = "hc_ad_inter";
            var param = new System.Collections.Generic.Dictionary<string, object>();
            param.Add("appName", appName);
            param.Add("success", isEnd);
            // Every platform other than iPhone is reported as Android.
            param.Add("OS", Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android");
            UnityEngine.Analytics.Analytics.CustomEvent(key, param);
        }
    }

    void LoadValsaraIconAds(HcAds.hcAdsNativeData data)
    {
        StartCoroutine(_LoadValsaraIconAds(data));
    }

    IEnumerator _LoadValsaraIconAds(HcAds.hcAdsNativeData data)
    {
        //アイコンはシャッフルして表示
        data.contents.Shuffle();

        yield return new WaitForEndOfFrame();

        // Adds one icon per frame. Each new icon becomes the footer's first child, so later icons
        // sit before earlier ones.
        for (int i = 0; i < data.contents.Count; i++)
        {
            GameObject icon = Instantiate(this.ValsaraAdsIcon, Footer.transform, false);

            icon.transform.SetAsFirstSibling();

            ValsaraAdsIcon script = icon.GetComponent<ValsaraAdsIcon>();

            script.Onclick += ValsaraAdsClick;

            script.setting(data.contents[i].sprite, data.contents[i].meta.appID, data.contents[i].meta.androidUrl);


            // Stops after index MAX_ICON_COUNT - 1. Example: with a maximum of 4, icons 0 to 3 are
            // created even if the list is longer.
            if (GameDefine.VALSARA_ADS.MAX_ICON_COUNT - 1 <= i)
            {
                break;
            }
            yield return new WaitForEndOfFrame();
        }
    }

    void ValsaraAdsClick(int appID)
    {
        string appName = HcAds.manager.Instance.metas.contents
            .FirstOrDefault(x => x.appID == appID).appName;

        // Clicks with no matching app name are not sent.
        if (!string.IsNullOrEmpty(appName))
        {
            var key = "hc_ad_Icon";
            var param = new System.Collections.Generic.Dictionary<string, object>();
            param.Add("appName", appName);
            param.Add("OS", Application.platform == RuntimePlatform.IPhonePlayer ? "iOS" : "Android");
            UnityEngine.Analytics.Analytics.CustomEvent(key, param);
        }
    }
}
