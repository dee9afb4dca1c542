/*
 * One row of the score board, holding a rank icon, an optional rank number, the score and the unit
 * text, each set by its own setter.
 */
using TMPro;
using UnityEngine;
using UnityEngine.UI;

public class ScoreBordContent : MonoBehaviour {

    [SerializeField]
    private Image LankImgRender;
    [SerializeField]
    private TextMeshProUGUI LankTxt;
    [SerializeField]
    private TextMeshProUGUI ScoreTxt;
    [SerializeField]
    private TextMeshProUGUI UnitTxt;

    public void setLankImg(Sprite img)
    {
        LankImgRender.sprite = img;
    }

    public void setLankTxt(int lank)
    {
        // Ranks 1 to 3 rely on their icon alone, so the number shows only from rank 4 on; for
        // example, 2 hides the text and 5 shows "5".
        var isShowLank = lank > 3;

        LankTxt.gameObject.SetActive(isShowLank);
        if(isShowLank) LankTxt.text = lank.ToString();
    }

    public void setScoreTxt(string txt)
    {
        ScoreTxt.text = txt;
    }

    public void setUnitTxt(string txt)
    {
        UnitTxt.text = txt;
    }
}
