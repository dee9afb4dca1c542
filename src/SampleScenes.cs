/*
 * Builds each sample scene by instantiating only the prefabs it needs from Resources. The GameOver
 * sample also brings the sound manager and both ad managers.
 */
using UnityEngine;

/// <summary>
/// Scene builders of the sample scenes: they place the prefabs and wire references between them.
/// </summary>
public static class SampleScenes
{
    static GameObject Load(string path)
    {
        return Object.Instantiate(Resources.Load<GameObject>(path));
    }

    public static void BuildStoryAndSound()
    {
        Load("Managers/soundManager");
        Load("Samples/StoryAndSound");
    }

    public static void BuildHcAds()
    {
        var ads = Load("Managers/HcAdsManager").GetComponent<HcAds.manager>();
        var canvas = Load("Samples/HcAds");
        // Both ad parents point at the sample's own canvas, as MainScene does with its canvas.
        Engine.SetField(ads, "interParent", canvas);
        Engine.SetField(ads, "wallParent", canvas);
    }

    public static void BuildScoreBord()
    {
        Load("Samples/ScoreBord");
    }

    public static void BuildGameOver()
    {
        Load("Managers/soundManager");
        Load("Managers/AdsManager");
        Load("Managers/admobManager");
        Load("Samples/GameOver");
    }

    public static void BuildWheel()
    {
        Load("Samples/Wheel");
    }
}
