/*
 * Powder that passes the item value to the enemy manager's spawn rate and tints its particle
 * effect by that value.
 */
using UnityEngine;
using DG.Tweening;

public class ItemActEnemySpawnRate : ItemActBase
{
    [SerializeField]
    private ParticleSystem m_Effect;

    [SerializeField]
    private Color[] m_Color = new Color[2];
    public override void SetParam(float _value, int _timer)
    {
        SoundMgr.I.PlaySe(SeType.ThrowPawder);

        //敵発生率上昇/減少
        EnemyManager.I.AddSpawnRate(_value);

        // A value of 0.8 shows the first color; values of 1.0 or 1.5 show the second.
        if (_value < 1f)
        {
            m_Effect.startColor = m_Color[0];
        }
        else
        {
            m_Effect.startColor = m_Color[1];
        }

        m_Effect.Play();
        base.SetParam(_value, _timer);
    }
    public override void TimeOut()
    {
        //演出終了
        Destroy(gameObject);
        base.TimeOut();
    }
}
