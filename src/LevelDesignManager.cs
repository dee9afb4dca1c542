/*
 * Maps a wave number to a difficulty, checking HARD first. With the defaults, waves below 3 are
 * EASY, waves 3 to 5 are NORMAL and waves from 6 on are HARD.
 */
using UnityEngine;

public enum WaveLevel
{
    EASY,
    NORMAL,
    HARD,
}

public class LevelDesignManager : SingletonMonoBehaviour<LevelDesignManager>
{
    [SerializeField] int normalWave = 3;
    [SerializeField] int hardWave = 6;

    public WaveLevel GetLevel(int wave)
    {
        if (wave >= hardWave)
        {
            return WaveLevel.HARD;
        }
        if (wave >= normalWave)
        {
            return WaveLevel.NORMAL;
        }
        return WaveLevel.EASY;
    }
}
