/*
 * Plays one configured sound effect through SoundMgr, with optional random volume and pitch.
 */
using UnityEngine;

public class SePlayer : MonoBehaviour
{
    [SerializeField]
    private SeType m_SeType = SeType.None;

    [SerializeField]
    private bool m_RandmoPitch = false;

    [SerializeField]
    private bool m_RandomVol = false;

    public void PlaySe()
    {
        if (m_SeType == SeType.None) return;
        var volume = 1.0f;
        var pitch = 1.0f;
        // When randomised, volume falls in 0.6–1.0 and pitch in 0.8–1.2; otherwise both stay at 1.
        if (m_RandomVol) volume = Random.Range(0.6f, 1.0f);
        if (m_RandmoPitch) pitch = Random.Range(0.8f, 1.2f);

        SoundMgr.I.PlaySe(m_SeType , volume , pitch , 0.0f);


    }
}
