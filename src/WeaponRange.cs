/*
 * Weapon hitbox: when its trigger meets a collider tagged "EnemyWeak", it looks for
 * EnemyCommonParam on that object or its nearest ancestor that has one. It then deals damage of
 * this weapon's type, placing the hit point one unit past the struck collider on the side away
 * from the weapon. With m_CollIsDeath set, the weapon object destroys itself after a hit.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class WeaponRange : MonoBehaviour
{
    [SerializeField]
    public ATTACK_TYPE m_AttackType;
    [SerializeField]
    private bool m_CollIsDeath;

    [SerializeField]
    private DIVE_EFFECT m_HitEffect = DIVE_EFFECT.Hit_Punch;

    private void OnTriggerEnter2D(Collider2D _coll)
    {
        //子タグの衝突
        if (_coll.tag == "EnemyWeak")
        {
            EnemyCommonParam _param = _coll.GetComponent<EnemyCommonParam>();
            Transform _trans = _coll.transform;
            // Walks up the parents; reaching the root without a match ends with no damage.
            while (!_param)
            {
                _trans = _trans.transform.parent;
                if (!_trans)
                {
                    return;
                }
                _param = _trans.GetComponent<EnemyCommonParam>();
            }
            if (_param)
            {
                Vector2 _vec = transform.position - _coll.transform.position;
                _vec = _vec.normalized;
                // With the weapon at (0,0) and the collider at (3,0), the direction is (-1,0) and
                // the hit point is (4,0).
                Vector2 _pos = (Vector2)_coll.transform.position - (_vec);
                _param.RcvDamage(m_AttackType, m_HitEffect, _pos, false);

                //hammer用
                if (m_CollIsDeath)
                {
                    Destroy(gameObject);
                }
            }

        }
    }
}
