/*
 * Keeps a static rate that scales Time.deltaTime for world time, separate from Unity's
 * Time.timeScale, so the two multiply: a timeScale of 0.5 and a rate of 2 give the normal pace.
 */
using UnityEngine;

/// <summary>
/// ゲーム内の時間の進み方。GetWorldSpeed はフレームごとのゲーム内の経過時間
/// </summary>
public static class SelnobexTime
{
    // ゲーム内時間の倍率
    private static float m_TimeRate = 1f;

    public static float GetWorldSpeed()
    {
        return Time.deltaTime * m_TimeRate;
    }

    // TimeScale に影響されない経過時間
    public static float GetRealAddTime()
    {
        return Time.unscaledDeltaTime;
    }

    public static void SetTimeScale(float _scale)
    {
        Time.timeScale = _scale;
    }

    public static void SetTimeRate(float _rate)
    {
        m_TimeRate = _rate;
    }

    public static void DebugSlow()
    {
        // Debug steps compound: two slow calls leave a quarter of the rate.
        m_TimeRate *= 0.5f;
    }

    public static void DebugFast()
    {
        m_TimeRate *= 2f;
    }
}
