/*
 * Keeps a descending list of the best scores, at most GameDefine.MAX_COUNT_FOR_SAVE_SCORE long,
 * and records whether the latest score beat the previous best.
 */
using System.Collections.Generic;
using UnityEngine;

public class LocalSaveData
{
    public int HowManyTimeOpenApp = 0;

    [SerializeField] private List<float> m_cacheScores = new List<float>();
    public List<float> AllScore { get { return m_cacheScores; } }

    public bool IsCurrentNo1Score { get; private set; }
    public void AddScore(float f)
    {
        if (m_cacheScores.Count > 0)
        {
            // The flag uses a strict greater-than, so tying the best score is not No.1. On an
            // empty list the flag keeps its previous value.
            IsCurrentNo1Score = (f > m_cacheScores[0]);
        }

        // Example with a maximum of 3 and [10, 8, 5]: adding 7 drops 5 and gives [10, 8, 7], while
        // adding 5 is rejected.
        if (m_cacheScores.Count == GameDefine.MAX_COUNT_FOR_SAVE_SCORE)
        {
            if (f <= m_cacheScores[m_cacheScores.Count - 1])
            {
                return;
            }

            m_cacheScores.RemoveAt(m_cacheScores.Count - 1);
        }

        m_cacheScores.Add(f);
        // Sorting ascending and then reversing keeps index 0 as the highest score and the last
        // index as the lowest.
        m_cacheScores.Sort();
        m_cacheScores.Reverse();
    }
}
