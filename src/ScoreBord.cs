/*
 * Shows the saved score list as a single panel loaded from Resources. CreateAndShow instantiates
 * the prefab under a parent, or returns the panel already open. Start fills one row per saved
 * score, opens the animator and only then wires the close button. Closing plays the close
 * animation, whose EndAnime event destroys the panel, and OnDestroy clears the static instance so
 * the next call builds a new one.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using System.Collections;
using UnityEngine.SceneManagement;

public class ScoreBord : MonoBehaviour {

    private static readonly string RESOUCES_PREFAB_PATH = "ScoreBord";
    /// <summary>
    /// Animator bool that drives both the open and the close animation.
    /// </summary>
    private readonly int ANIM_BORD_ACTIVE = Animator.StringToHash("ScoreBordActive");

    [SerializeField]
    private GameObject BordParent;
    [SerializeField]
    private Text EmptyScoreTxt;
    [SerializeField]
    private Button CloseBtn;

    [SerializeField]
    private GameObject ContentsParent;
    [SerializeField]
    private ScoreBordContent Content;
    [SerializeField]
    private Sprite[] Icons;
    [SerializeField]
    private Animator Anim;

    private int ContentCount = 0;

    public enum LankIcon
    {
        No1 = 0,
        No2 = 1,
        No3 = 2,
        Other  = 3,
        Other2 = 4
    }

    /// <summary>
    /// Alternates the icon for ranks beyond third.
    /// </summary>
    private bool OtherSwitchFlag = false;
    private static ScoreBord intc = null;

    public static bool isActive { get { return intc != null; } }

    public static ScoreBord CreateAndShow(GameObject parent)
    {
        if (intc != null) return intc;

        var o = Resources.Load<GameObject>(RESOUCES_PREFAB_PATH);
        var obj = Instantiate(o, parent.transform, false);

        intc = obj.GetComponent<ScoreBord>();

        return intc;
    }

    void Awake()
    {
        Content.setUnitTxt(GameDefine.SCORE_UNIT);
    }

    public void Open()
    {
        Anim.SetBool(ANIM_BORD_ACTIVE,true);
    }

    public void Close()
    {
        Anim.SetBool(ANIM_BORD_ACTIVE, false);
    }

    /// <summary>
    /// Animation event at the end of the close animation; destroying here clears the instance in
    /// OnDestroy.
    /// </summary>
    private void EndAnime()
    {
        Destroy(gameObject);
    }

    private IEnumerator Start()
    {
        var hasContents = DataManager.SaveData.AllScore.Count > 0;
        EmptyScoreTxt.gameObject.SetActive(!hasContents);
        Content.gameObject.SetActive(hasContents);

        if (hasContents)
        {
            for (var i = 0; i < DataManager.SaveData.AllScore.Count; i++)
            {
                CloneContent(DataManager.SaveData.AllScore[i]);
            }

            // Waits until the end of the frame after building the rows, before opening.
            yield return new WaitForEndOfFrame();
        }

        Open();
        CloseBtn.onClick.AddListener(ClickCloseBtn);
    }

    public event Action OnClickClose = () => { };

    private void ClickCloseBtn()
    {
        if(OnClickClose != null) OnClickClose();
        Close();
    }

    void OnDestroy()
    {
        intc = null;
        Resources.UnloadUnusedAssets();
    }

    private ScoreBordContent CloneContent(float score)
    {
        ContentCount++;

        var icon = getIcon(ContentCount);
        // The first row reuses the template already in the prefab; later rows are clones placed
        // under ContentsParent.
        var cloneObj = ContentCount == 1 ? Content : Instantiate(Content, ContentsParent.transform);

        cloneObj.setLankImg(icon);
        cloneObj.setLankTxt(ContentCount);
        cloneObj.setScoreTxt(GameDefine.getScoreOnlyTxt(score));

        return cloneObj;
    }

    private Sprite getIcon(int lank)
    {
        // Converts the 1-based rank to an icon index: ranks 1 to 3 use Icons 0 to 2, and later
        // ranks alternate starting with Icons[4], so rank 4 gets 4, rank 5 gets 3 and rank 6 gets
        // 4.
        lank--;

        //Other対応
        if (lank < 0 || lank > (int)LankIcon.No3) {
            lank = OtherSwitchFlag ? (int)LankIcon.Other : (int)LankIcon.Other2;
            OtherSwitchFlag = !OtherSwitchFlag ;
        }
        return Icons[lank];
    }
}
