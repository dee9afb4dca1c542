/*
 * Instantiates the Main scene's prefabs from Resources, managers first, then the camera, player,
 * stage, generators, canvas and game-over screen. Afterwards it assigns by field name the
 * references that GameManager and the HcAds manager need.
 */
using UnityEngine;

/// <summary>
/// Builds the Main scene from its prefabs and wires the references its inspector would hold.
/// </summary>
public static class MainScene
{
    static GameObject Load(string path)
    {
        return Object.Instantiate(Resources.Load<GameObject>(path));
    }

    public static void Build()
    {
        Load("Managers/soundManager");
        Load("Managers/languageManager");
        // For active prefabs, each manager's Awake runs as it is instantiated, before any scene
        // object exists.
        var gameManager = Load("Managers/GameManager").GetComponent<GameManager>();
        Load("Managers/ScoreManager");
        Load("Managers/LevelDesignManager");
        Load("Managers/AdsManager");
        Load("Managers/admobManager");
        var hcAds = Load("Managers/HcAdsManager").GetComponent<HcAds.manager>();
        var camera = Load("Main/Camera");
        var player = Load("Main/Player");
        Load("Main/Stage");
        Load("Main/Generators");
        var canvas = Load("Main/Canvas");
        var gameOver = Load("GameOver");

        // GeneratePos must be a direct child of the camera. Otherwise Find returns null and
        // reading gameObject throws.
        Engine.SetField(gameManager, "GeneratePos", camera.transform.Find("GeneratePos").gameObject);
        Engine.SetField(gameManager, "Player", player.GetComponent<Player>());
        Engine.SetField(gameManager, "result", gameOver.GetComponent<Result>());
        Engine.SetField(hcAds, "interParent", canvas);
        Engine.SetField(hcAds, "wallParent", canvas);
    }
}
