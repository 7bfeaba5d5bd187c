/*
 * Serializable ranking record holding the top kill count, the ranker parameters, and two simulator
 * high scores that start at 99999.
 */
using System.Collections.Generic;

[System.Serializable]
public class RankingData
{
    public uint m_KillTop = 0;
    public List<DeepleParamater> m_RankerDeepleParam = new List<DeepleParamater>();
    public float m_SimulaterHighScoreShort = 99999f;
    public float m_SimulaterHighScoreMid = 99999f;
}
