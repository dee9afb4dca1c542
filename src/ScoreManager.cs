/*
 * From Start on, every score value is formatted into the UI score text.
 */
using UnityEngine;
using UniRx;

public class ScoreManager : SingletonMonoBehaviour<ScoreManager>
{
    public FloatReactiveProperty score = new FloatReactiveProperty(0f);

    void Start()
    {
        score.Subscribe(x => UIManager.Instance.ScoreTxt.text = GameDefine.getScoreTxt(x));
    }
}
