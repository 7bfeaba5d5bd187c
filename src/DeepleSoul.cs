/*
 * A soul projectile that hits the boss once: on touching a Boss-tagged collider it disables its
 * own collider, deals the soul damage, plays a sound and hit particles, and hides its visuals.
 */
using UnityEngine;
using DG.Tweening;

public class DeepleSoul : MonoBehaviour
{
    [SerializeField]
    private ParticleSystem m_AttackEffect;
	[SerializeField]
	GameObject m_SoulObj = null;
    [SerializeField]
    private CircleCollider2D m_MyColl;
	[SerializeField]
	ParticleSystem m_TrailEffect = null;
    /// <summary>
    /// ツルハシ以外で攻撃を仕掛けるのはこちら
    /// </summary>
    /// <param name="_coll"></param>
    void OnTriggerEnter2D(Collider2D _coll)
    {
        if (_coll.gameObject.tag == "Boss")
        {
            m_MyColl.enabled = false;

            DiveManager.I.GiveBossDamage(DiveDefine.SOUL_DAMAGE);
            SoundMgr.I.PlaySe(SeType.Laser, 1f, 2f);
            m_AttackEffect.Play();
			m_TrailEffect.Stop();
			m_SoulObj.SetActive( false );

            // Destruction waits for the hit effect's duration so the particles can finish.
            Destroy(this.gameObject, m_AttackEffect.duration);
        }
    }
}
