/*
 * Launches four particle fireworks again and again: each slot counts down on real time and, when
 * it drops below zero, plays its particle system and draws a new random delay. The four timers
 * drive the loop, so m_Fireworks needs at least four entries, one per slot.
 */
using UnityEngine;

//花火処理
public class Fireworks : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem[] m_Fireworks = null; // 花火パーティクル
    /// <summary>
    /// The starting values stagger the first launches; slot 0 fires on the first frame in which
    /// real time advances.
    /// </summary>
    private float[] m_Timer = { 0.0f, 1.0f, 1.2f, 0.5f }; // タイマー

    // Use this for initialization
    void Start()
    {

    }

    // Update is called once per frame
    void Update()
    {
        for (int i = 0; i < m_Timer.Length; i++)
        {
            // 時間を減らしていく
            m_Timer[i] -= SelnobexTime.GetRealAddTime();

            if (m_Timer[i] < 0.0f)
            {
                // 花火を打ち上げる
                m_Fireworks[i].Play();

                // 打ち上げる時間をランダムに決める
                m_Timer[i] = Random.Range(0.5f, 3.0f) + m_Fireworks[i].startLifetime;

                // ランダムで値を決める
                float colorR = 0.0f;
                float colorG = 0.0f;
                colorR = Random.Range(0.6f, 1.0f);
                colorG = Random.Range(0.8f, 1.2f);
            }
        }
    }
}
