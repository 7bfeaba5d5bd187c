/*
 * Holds the shared settings of one enemy and resolves hits on it. SetPosAndSide places and mirrors
 * it by side, and RcvDamage decides between death and block from the resist list, then handles the
 * reward, the item drop, the effects and the destruction.
 */
using UnityEngine;
using UnityEngine.Rendering;

/// <summary>
/// 裏エネミーの共通パラメータ
/// </summary>
public class EnemyCommonParam : MonoBehaviour
{
    /// <summary>
    /// Attack types listed here are blocked; any other attack type kills the enemy.
    /// </summary>
    [SerializeField]
    private ATTACK_TYPE[] m_ResistAttackType;       // 受けたダメージが有効

    private SIDE m_MySide;              // エネミーが出現している向き

    public EnemyNo m_EnumyNo = EnemyNo.NONE;

    /// <summary>
    /// Item id 0 means the enemy carries no item.
    /// </summary>
    public uint m_haveItemId;

    // 倒した後にしばらく残るエフェクト
    [SerializeField]
    private DIVE_EFFECT m_DeadEffect = DIVE_EFFECT.EnemyDeadCommon;

    [SerializeField]
    [Header("死亡時にエフェクト出す場所")]
    private GameObject[] m_DeathEffectObj = null;

    [SerializeField]
    [Header("死亡Effectの色")]
    private Color m_DeathEffectColor;

    [SerializeField]
    private SortingGroup m_SortingGroup;    // エネミーのソートグループ

    [SerializeField]
    [Header("エネミーの生成場所")]
    private SPAWN_POS_KIND m_SpawnPos = SPAWN_POS_KIND.FREE;

    [SerializeField]
    [Header("左右それぞれの場合のLocalPos")]
    private Vector2 m_LocalPosRight = Vector2.zero;
    [SerializeField]
    private Vector2 m_LocalPosLeft = Vector2.zero;

    [SerializeField]
    [Header("左右それぞれの場合のLocallScale")]
    private Vector3 m_LocalScaleRight = Vector3.one;
    [SerializeField]
    private Vector3 m_LocalScaleLeft = Vector3.zero;

    public SPAWN_POS_KIND GetSpawnPos()
    {
        return m_SpawnPos;
    }

    public void SetOrderInLayer()
    {
        if (m_SortingGroup)
        {
            m_SortingGroup.sortingOrder = DiveManager.I.m_EnemySpriteOrderInLayer;
        }
    }

    // 外部から位置と向きを指定
    public void SetPosAndSide(Vector2 _pos, SIDE _side)
    {
        // The sorting order is taken from DiveManager before placement. With SIDE.NONE the
        // position is used as given, the current scale is kept and m_MySide is not changed.
        SetOrderInLayer();
        Vector2 pos = _pos;
        Vector3 scale = transform.localScale;

        switch (_side)
        {
            // 通常はこちら表向き
            case SIDE.NONE:
                {
                    break;
                }

            case SIDE.RIGHT:
                {
                    m_MySide = SIDE.RIGHT;
                    pos += m_LocalPosRight;
                    // The scale is replaced, not multiplied, by the per-side value, so each side's
                    // scale field must hold the full final scale.
                    scale = m_LocalScaleRight;
                    break;
                }

            // 左はこちら裏向き
            case SIDE.LEFT:
                {
                    m_MySide = SIDE.LEFT;
                    pos += m_LocalPosLeft;
                    scale = m_LocalScaleLeft;
                    break;
                }
        }

        transform.position = pos;
        transform.localScale = scale;
    }

    public void RcvDamage(ATTACK_TYPE _attackType = ATTACK_TYPE.None, DIVE_EFFECT _hitEffect = DIVE_EFFECT.Hit_Punch, Vector2 _hitPos = new Vector2(), bool _ForceDead = false)
    {
        // プレイ中以外は当たり判定行わない
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING))
        {
            return;
        }

        bool isDead = false;

        // 強制的に死ぬ場合は強制的に死亡する
        if (_ForceDead)
        {
            isDead = true;
        }
        else
        {
            // 攻撃を受けた時に効く属性かどうか調べる
            isDead = (System.Array.IndexOf(m_ResistAttackType, _attackType) == -1);
        }


        // 倒されたら
        if (isDead)
        {
            // ボス戦中の場合、ボスエフェクトから呼ばれた場合のみボスを倒せるようにする
            if (DiveManager.I.IsBossBattle && m_DeathEffectObj.Length > 0)
            {
                DiveManager.I.RcvBeatEnemy(m_DeathEffectObj[0].transform.position);
            }
            else
            {
                DiveManager.I.RcvBeatEnemy(transform.position);
            }

            // アイテム入手
            if (m_haveItemId != 0)
            {
                BackPackManager.I.AddItemToBackpack(m_haveItemId, 1);
            }
            EffectManager.I.PlayEffect(_hitEffect, _hitPos);


            // 死亡時にエフェクト出すゲームオブジェクトが設置されているならそちらを利用
            if (m_DeathEffectObj.Length <= 0)
            {
                EffectManager.I.PlayEffect(m_DeadEffect, transform.position, m_DeathEffectColor);
            }
            else
            {
                for (int i = 0; i < m_DeathEffectObj.Length; i++)
                {
                    EffectManager.I.PlayEffect(m_DeadEffect, m_DeathEffectObj[i].transform.position, m_DeathEffectColor);
                }
            }

            // 自分を削除
            Destroy(gameObject);

        }
        else
        {
            EffectManager.I.PlayEffect(DIVE_EFFECT.EnemyBlock, _hitPos);

            // 特殊処理：火の玉は爆弾の攻撃の時ガード出来ず、大きくなる
            if (_attackType == ATTACK_TYPE.Bomb && m_EnumyNo == EnemyNo.FireGhost)
            {
                AiFireGhost fireghost = GetComponent<AiFireGhost>();

                if (fireghost)
                {
                    fireghost.GetBig();

                    SoundMgr.I.PlaySe(SeType.EnemyDeath);
                    return;
                }
            }

            //SEを鳴らす(耐えられたとき
            SoundMgr.I.PlaySe(SeType.FakerBiting);


        }
    }

    // エネミーが消されたら
    public void DeleteEnemy()
    {
        Destroy(gameObject);
    }

    // エネミーの出現している側を返す
    public SIDE GetHisSide()
    {
        return m_MySide;
    }
}
