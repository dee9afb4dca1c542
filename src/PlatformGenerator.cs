/*
 * Spawns platforms as the generation point rises. Start first reads the platform spacing and the
 * per-level spawn rates from RemoteSettings. It then tracks the current wave level from
 * WaveBarGenerator and watches GeneratePos's y value. Each time that y reaches nextPlatformHeight,
 * CreatePlatform picks a normal, moving or cat prefab using the rates for the current level. It
 * places the prefab at a random x across the screen, and only normal platforms also get an item
 * from ItemGenerator. The threshold is then moved up by platformHeight.
 */
using UnityEngine;
using UniRx;
public class PlatformGenerator : MonoBehaviour
{
    [SerializeField] private GameObject normalPlatformPrefab;
    [SerializeField] private GameObject movingPlatformPrefab;
    [SerializeField] private GameObject catPlatformPrefab;
    [SerializeField] private WaveBarGenerator wbGenerator;

    private float platformHeight = 1f;
    private float nextPlatformHeight;
    private WaveLevel currentWaveLevel = WaveLevel.EASY;
    private const string platformHeightKeyString = "PlatformHeight";

    private RemoteSettingsPlatformRate remoteSettingsPlatformRate;
    /// <summary>
    /// Field initializers are the fallbacks passed to RemoteSettings.GetFloat, which returns them
    /// when a key is absent. catPlatform_EASY has no initializer, so its fallback is 0.
    /// </summary>
    class RemoteSettingsPlatformRate
    {
        public readonly float movingPlatform_EASY = 0.1f;
        public readonly float movingPlatform_NORMAL = 0.3f;
        public readonly float movingPlatform_HARD = 0.5f;
        public readonly float catPlatform_EASY;
        public readonly float catPlatform_NORMAL = 0.1f;
        public readonly float catPlatform_HARD = 0.2f;

        public RemoteSettingsPlatformRate()
        {
            movingPlatform_EASY = RemoteSettings.GetFloat(RemoteSettingsPlatformRateKeyStrings.movingPlatformRateKeyString_EASY, movingPlatform_EASY);
            movingPlatform_NORMAL = RemoteSettings.GetFloat(RemoteSettingsPlatformRateKeyStrings.movingPlatformRateKeyString_NORMAL, movingPlatform_NORMAL);
            movingPlatform_HARD = RemoteSettings.GetFloat(RemoteSettingsPlatformRateKeyStrings.movingPlatformRateKeyString_HARD, movingPlatform_HARD);
            catPlatform_EASY = RemoteSettings.GetFloat(RemoteSettingsPlatformRateKeyStrings.catPlatformRateKeyString_EASY, catPlatform_EASY);
            catPlatform_NORMAL = RemoteSettings.GetFloat(RemoteSettingsPlatformRateKeyStrings.catPlatformRateKeyString_NORMAL, catPlatform_NORMAL);
            catPlatform_HARD = RemoteSettings.GetFloat(RemoteSettingsPlatformRateKeyStrings.catPlatformRateKeyString_HARD, catPlatform_HARD);
        }
    }
    class RemoteSettingsPlatformRateKeyStrings
    {
        public static readonly string movingPlatformRateKeyString_EASY = "MovingPlatformRate_EASY";
        public static readonly string movingPlatformRateKeyString_NORMAL = "MovingPlatformRate_NORMAL";
        public static readonly string movingPlatformRateKeyString_HARD = "MovingPlatformRate_HARD";
        public static readonly string catPlatformRateKeyString_EASY = "CatPlatformRate_EASY";
        public static readonly string catPlatformRateKeyString_NORMAL = "CatPlatformRate_NORMAL";
        public static readonly string catPlatformRateKeyString_HARD = "CatPlatformRate_HARD";
    }

    [SerializeField] ItemGenerator ItemGene;

    void Start()
    {
        // Created in Start rather than at field initialization so the RemoteSettings values are
        // read once, when the component starts.
        remoteSettingsPlatformRate = new RemoteSettingsPlatformRate();

        wbGenerator.CurrentGenerateWaveLevel.Subscribe(x =>
            {
                // The level changes only when WaveBarGenerator publishes a new wave. Until then,
                // EASY rates are used.
                currentWaveLevel = LevelDesignManager.Instance.GetLevel(x);
            }).AddTo(this.gameObject);

        // Must run before the height watcher is set up, because SetNextPlatformBarHeight adds
        // platformHeight.
        SetPlatformHeight();

        // nextPlatformHeight starts at 0, so a platform spawns as soon as the watched y is 0 or
        // above. Example with platformHeight 1: a spawn at y 5.3 sets the next threshold to 6.3.
        this.ObserveEveryValueChanged(_ => GameManager.Instance.GeneratePos.transform.position.y)
            .Where(y => y >= nextPlatformHeight)
            .Subscribe(x =>
            {
                CreatePlatform();
                SetNextPlatformBarHeight(x);
            });
    }

    /// <summary>
    /// 高さをセットする。
    /// </summary>
    private void SetPlatformHeight()
    {
        // Falls back to the current value (1) when the remote key is missing.
        platformHeight = RemoteSettings.GetFloat(platformHeightKeyString, platformHeight);
    }

    /// <summary>
    /// 次のプラットフォームを生成する高さをセット
    /// </summary>
    /// <param name="currentPlatformHeight"></param>
    private void SetNextPlatformBarHeight(float currentPlatformHeight)
    {
        nextPlatformHeight = currentPlatformHeight + platformHeight;
    }

    /// <summary>
    /// プラットフォームを生成する。
    /// </summary>
    private void CreatePlatform()
    {
        float movingPlatformRate = GetMovingPlatformRate();

        float catPlatformRate = GetCatPlatformRate();

        GameObject platform = GetPlatform(movingPlatformRate, catPlatformRate);

        // The x offset is a random value between the screen's left and right bounds, added to
        // GeneratePos's x. y, z and rotation come straight from GeneratePos.
        Vector3 pos = new Vector3(GameManager.Instance.GeneratePos.transform.position.x + Random.Range(ScreenUtil.screenLeftX, ScreenUtil.screenRightX), GameManager.Instance.GeneratePos.transform.position.y, GameManager.Instance.GeneratePos.transform.position.z);
        Instantiate(platform, pos, GameManager.Instance.GeneratePos.transform.rotation);

        // Items are attached only when the chosen prefab's name contains "Normal". Moving and cat
        // platforms never get one.
        if (platform.name.IndexOf("Normal") > -1)
        {
            ItemGene.GetItemClient(pos, GameManager.Instance.GeneratePos.transform.rotation);
        }
    }

    /// <summary>
    /// One roll rnd in [0, 1] decides the prefab. rnd below movingPlatformRate gives a moving
    /// platform, and rnd above 1 - catPlatformRate gives a cat platform. Example with NORMAL
    /// defaults 0.3 and 0.1: rnd &lt; 0.3 is moving, rnd &gt; 0.9 is cat, and anything else is
    /// normal. If the two rates add up to more than 1, the moving check wins because it is tested
    /// first.
    /// </summary>
    private GameObject GetPlatform(float movingPlatformRate, float catPlatformRate)
    {
        GameObject platform = normalPlatformPrefab;

        float rnd = Random.Range(0f, 1f);
        if (rnd < movingPlatformRate)
        {

            platform = movingPlatformPrefab;
        }
        else if (1f - (catPlatformRate) < rnd)
        {

            platform = catPlatformPrefab;
        }

        return platform;
    }

    /// <summary>
    /// 移動Platformの出現率を取得
    /// </summary>
    /// <returns></returns>
    private float GetMovingPlatformRate()
    {
        float ret = 0f;
        switch (currentWaveLevel)
        {
            case WaveLevel.EASY:
                ret = remoteSettingsPlatformRate.movingPlatform_EASY;
                break;

            case WaveLevel.NORMAL:
                ret = remoteSettingsPlatformRate.movingPlatform_NORMAL;
                break;

            case WaveLevel.HARD:
                ret = remoteSettingsPlatformRate.movingPlatform_HARD;
                break;

            // Any level other than the three listed uses the EASY rate.
            default:
                ret = remoteSettingsPlatformRate.movingPlatform_EASY;
                break;
        }

        return ret;
    }

    /// <summary>
    /// 猫Platformの出現率を取得
    /// </summary>
    /// <returns></returns>
    private float GetCatPlatformRate()
    {
        float ret = 0f;

        switch (currentWaveLevel)
        {
            case WaveLevel.EASY:
                ret = remoteSettingsPlatformRate.catPlatform_EASY;
                break;

            case WaveLevel.NORMAL:
                ret = remoteSettingsPlatformRate.catPlatform_NORMAL;
                break;

            case WaveLevel.HARD:
                ret = remoteSettingsPlatformRate.catPlatform_HARD;
                break;

            // Any level other than the three listed uses the EASY rate.
            default:
                ret = remoteSettingsPlatformRate.catPlatform_EASY;
                break;
        }

        return ret;
    }
}
