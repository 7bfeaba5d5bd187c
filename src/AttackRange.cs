/*
 * Deals hit damage through a 2D trigger box: on touching a collider tagged EnemyWeak, it finds
 * EnemyCommonParam on that object or its nearest ancestor and passes it the attack type, hit
 * effect and a contact point.
 */
using UnityEngine;
using DG.Tweening;

public class AttackRange : MonoBehaviour
{

    [SerializeField, Header("コライダー")]
    BoxCollider2D m_AttackRangeColl2D;

    public ATTACK_TYPE m_AttackType;

    public void SetCollider(bool _enable)
    {
        // Fetches the box on first use when the Inspector left it unset.
        if (!m_AttackRangeColl2D)
        {
            m_AttackRangeColl2D = GetComponent<BoxCollider2D>();
        }

        m_AttackRangeColl2D.enabled = _enable;
    }

	public DIVE_EFFECT m_HitEffect = 	DIVE_EFFECT.Hit_Punch;

    private void OnTriggerEnter2D(Collider2D _coll)
    {
		if ( _coll.tag == "EnemyWeak" )
		{
			EnemyCommonParam targetCommon = _coll.GetComponent<EnemyCommonParam>();

			Transform targetTf = _coll.transform;
			// まずは「今ぶつかった物」からコンポーネントを探す。
			// なかったらその親を辿っていく。
			while ( !targetCommon )
			{
				targetTf = targetTf.transform.parent;

				if ( !targetTf )
				{
					return;
				}

				targetCommon = targetTf.GetComponent<EnemyCommonParam>();
			}

			if ( targetCommon )
			{
				// attack effect を生成
				// 当たったところの中間くらいに出す？
				Vector2 effectPos = Vector2.Lerp( this.transform.position, _coll.transform.position, 0.5f );
				targetCommon.RcvDamage( m_AttackType, m_HitEffect, effectPos, false );
			}
		}
    }
}
