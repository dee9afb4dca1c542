/*
 * Spawns wave bars, and up to three high-score bars, at the GameManager spawn point as it rises.
 * Start reads the bar spacing, then checks the spawn point's height every frame. Each time the
 * height reaches the next threshold, a bar is placed and the threshold is raised. Bars are pooled
 * in lists: an inactive bar is moved back to the spawn point before a new one is instantiated.
 */
using System.Collections.Generic;
using System.Linq;
using UnityEngine;
using UniRx;

public class WaveBarGenerator : MonoBehaviour
{
    [SerializeField]
    private GameObject bar;

    [SerializeField]
    private GameObject HighScoreBar;

    [SerializeField]
    private Sprite[] HighScoreBarSprites;

    /// <summary>
    /// Holds the wave number of the most recently placed bar; it is set after SetWave, so it
    /// reports the bar's own value.
    /// </summary>
    public IntReactiveProperty CurrentGenerateWaveLevel = new IntReactiveProperty(0);

    /// <summary>
    /// Vertical spacing between wave bars; it is 25 unless remote settings override it in
    /// SetWaveHeight.
    /// </summary>
    private float waveHeight = 25f;

    /// <summary>
    /// Height the spawn point must reach for the next bar; it starts at 0, so the first bar appears
    /// once the spawn point is at or above 0.
    /// </summary>
    private float nextWaveBarHeight;

    private const string waveHeightKeyString = "WaveHeight";

    /// <summary>
    /// Index of the next saved score (and sprite) for a high-score bar; it counts down from 2 to 0,
    /// so at most three such bars appear.
    /// </summary>
    private int HighScoreCounter = 2;

    private List<WaveBar> WaveBars = new List<WaveBar>();
    private List<HighScoreWaveBar> HighScoreWaveBars = new List<HighScoreWaveBar>();

    /// <summary>
    /// Kept so the high-score subscription can end itself once the counter drops below 0.
    /// </summary>
    private System.IDisposable HighScoreDispose;

    private void Start()
    {
        SetWaveHeight();

        this.ObserveEveryValueChanged(_ => GameManager.Instance.GeneratePos.transform.position.y)
            .Where(y => y >= nextWaveBarHeight)
            .Subscribe(x =>
            {
                CreateWaveBar();
                // The threshold comes from the observed height, not the previous threshold; e.g.
                // with spacing 25 and height 3.4, the next bar appears at 28.4.
                SetNextWaveBarHeight(x);
            });


        // Runs only when more than two scores are saved, so indices 2, 1 and 0 all exist.
        if (DataManager.SaveData.AllScore.Count > HighScoreCounter)
        {
            // Subtracting 20 means a high-score bar appears once the spawn point is 20 units past
            // the score; the Where reads the counter on every check, so after each bar it waits on
            // the next lower index.
            HighScoreDispose = this.ObserveEveryValueChanged(_ => GameManager.Instance.GeneratePos.transform.position.y - 20f)
            .Where(y => y >= DataManager.SaveData.AllScore[HighScoreCounter])
            .Subscribe(x =>
            {
                CreateHighScoreWaveBar(HighScoreBarSprites[HighScoreCounter], true);
                HighScoreCounter--;
                if(HighScoreCounter < 0)
                {
                    HighScoreDispose.Dispose();
                }
               
            });
        }
    }

    private void SetWaveHeight()
    {
        // Falls back to the current value, 25, when the key is absent.
        waveHeight = RemoteSettings.GetFloat(waveHeightKeyString, waveHeight);
    }

    private void SetNextWaveBarHeight(float currentBarHeight)
    {
        // 最後に生成したWaveBarからどのぐらい上あたりに次を生成するか
        this.nextWaveBarHeight = currentBarHeight + waveHeight;
    }

    private void CreateWaveBar()
    {
        // Reuses the first inactive pooled bar; a new one is made only when every pooled bar is
        // active.
        var waveBar = WaveBars.FirstOrDefault(x => !x.IsActive);

        if (waveBar == null)
        {
            var go = Instantiate(bar, GameManager.Instance.GeneratePos.transform.position, GameManager.Instance.GeneratePos.transform.rotation);
            waveBar = go.GetComponent<WaveBar>();
            WaveBars.Add(waveBar);
        }
        else
        {
            waveBar.transform.position = GameManager.Instance.GeneratePos.transform.position;
            waveBar.transform.rotation = GameManager.Instance.GeneratePos.transform.rotation;
        }

        // Labels the bar one wave past the player's current wave.
        waveBar.SetWave(GameManager.Instance.Player.currentWave + 1);
        CurrentGenerateWaveLevel.Value = waveBar.wave;
    }

    private void CreateHighScoreWaveBar(Sprite sprite, bool UseVibration)
    {
        // Same pooling as CreateWaveBar, with a separate list for high-score bars.
        var highScoreWaveBar = HighScoreWaveBars.FirstOrDefault(x => !x.IsActive);

        if (highScoreWaveBar == null)
        {
            var go = Instantiate(HighScoreBar, GameManager.Instance.GeneratePos.transform.position, GameManager.Instance.GeneratePos.transform.rotation);
            highScoreWaveBar = go.GetComponent<HighScoreWaveBar>();
            HighScoreWaveBars.Add(highScoreWaveBar);
        }
        else
        {
            highScoreWaveBar.transform.position = GameManager.Instance.GeneratePos.transform.position;
            highScoreWaveBar.transform.rotation = GameManager.Instance.GeneratePos.transform.rotation;
        }

        highScoreWaveBar.SetSprite(sprite, UseVibration);
    }

}
