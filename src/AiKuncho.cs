/*
 * Scrolls a set of enemy bodies and their background leftward forever, wrapping each body back to
 * the right once it is far enough left. It also handles the player being caught by a mouth. Start
 * scales the speed by difficulty and shifts every root left by one shared random amount. Update
 * moves the roots and the background offsets. GetPlayer runs only while the dive flow is in
 * DIVING: it disables the sensors and closes the mouths. If the player holds deadly poison, this
 * enemy then takes damage after a delay; otherwise the flow stops and the player is eaten.
 */
using UnityEngine;
using DG.Tweening;

// 全体のパラメータ
public class AiKuncho : SelnobexMonoBehaviour
{
    // 本体
    private Transform m_BaseTransform;

    // 移動床背景
    [SerializeField]
    private _2dxFX_Offset[] m_BackBodyOffset;

    // 座標　参照
    [SerializeField]
    private Transform[] m_RootObjTransf;

    // スピード
    [SerializeField]
    private float m_MoveSpeed;

    // 当たり判定
    [SerializeField]
    private PolygonCollider2D[] m_SensorColl;

    // 口の触れるオブジェ上
    [SerializeField]
    private Transform[] m_HeadUp;

    // 口の触れるオブジェ下
    [SerializeField]
    private Transform[] m_HeadDown;

    // 食うエフェクト
    [SerializeField]
    private ParticleSystem[] m_CloseMouthEffect;
 
    private void Start()
    {
        // 難易度速さ変更
        float speedRate = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                speedRate = 0.9f;
                break;

            case DIFFICULTY.Hard:
                speedRate = Random.Range(1f, 1.2f);
                break;
        }
        m_MoveSpeed *= speedRate;
 
        // A single random shift of 0 to 30 units is applied to every root, so their spacing is
        // kept while the pattern's position varies.
        float randomChange = Random.Range(0f, 30f);
        for (int i = 0; i < m_RootObjTransf.Length; i++) 
        {
            Vector3 newSpawnPos = m_RootObjTransf[i].position;
            newSpawnPos -= new Vector3(randomChange, 0, 0);
            m_RootObjTransf[i].position = newSpawnPos;
        }
       
        // m_BaseTransform is set here, and Update depends on it. Unity runs Start before the first
        // Update.
        m_BaseTransform = this.transform;
    }

    private void Update()
    {
        // クンチョ本体とその口部分
        for( int i = 0; i < m_RootObjTransf.Length; i++ )
        {
            m_RootObjTransf[i].Translate(new Vector3(m_MoveSpeed * -1 * SelnobexTime.GetWorldSpeed(), 0, 0));

            // 画面左から未来に飛んで行った時
            if ( m_RootObjTransf[i].position.x < -60f * m_BaseTransform.localScale.x )
            {
                Vector3 newSpawnXPos = m_RootObjTransf[i].position;
                newSpawnXPos.x += 86f * m_BaseTransform.localScale.x;
                m_RootObjTransf[i].position = newSpawnXPos;
            }
        }

        // 背景
        for( int i = 0; i < m_BackBodyOffset.Length; i++ )
        {
            // The background moves at a third of the body speed and wraps by +1 below -0.5, which
            // keeps it roughly within -0.5 to 0.5. For example, -0.52 becomes 0.48.
            m_BackBodyOffset[i]._OffsetX -= SelnobexTime.GetWorldSpeed() * m_MoveSpeed / 3f;
            if( m_BackBodyOffset[i]._OffsetX < -0.5f )
            {
                m_BackBodyOffset[i]._OffsetX++;
            }
        }
    }

    // プレイヤーを食う
    public void GetPlayer()
    {
        // Besides this check, the sensors are disabled at once, and the non-poison branch moves
        // the flow to NONE. Both keep a second catch from running.
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING)) return;

        // 当たり判定ＯＦＦ
        for( int i = 0; i < m_SensorColl.Length; i++ )
        {
            m_SensorColl[i].enabled = false;
        }

        // 口上を閉じる
        for( int i = 0; i < m_HeadUp.Length; i++ )
        {
            // The upper and lower mouth parts all rotate to zero over 0.2 seconds, closing the
            // mouth.
            m_HeadUp[i].DORotate(new Vector3(0, 0, 0), 0.2f, RotateMode.Fast).SetUpdate(false);
        }
        for (int i = 0; i < m_HeadDown.Length; i++)
        {
            m_HeadDown[i].DORotate(new Vector3(0, 0, 0), 0.2f, RotateMode.Fast).SetUpdate(false);
        }

        // SE
        SoundMgr.I.PlaySe(SeType.ActBalloon, 1f, 1f);

        // 毒もってたらダメージ
        if (DiveManager.I.m_DeepleHaveDeadlyPoison)
        {
            // The 0.6-second delay outlasts the 0.2-second mouth close. The damage goes to this
            // enemy's own EnemyCommonParam, if it has one.
            DOVirtual.DelayedCall(0.6f, () =>
            {
                EnemyCommonParam eater = this.GetComponent<EnemyCommonParam>();
                if( eater )
                {
                    eater.RcvDamage( ATTACK_TYPE.None, DIVE_EFFECT.Hit_Stab, DiveManager.I.GetPlayerTransF().position, true );
                }
            });
        }
        else
        {
            // クンチョから出られないようにする
            DiveMainFlow.I.ChangeState(DiveFlowState.NONE);

            // クンチョに食われる
            DOVirtual.DelayedCall(0.2f, () =>
            {
                // This runs once the 0.2-second mouth close has finished. The dive flow is already
                // NONE by then, so GetPlayer cannot run again.
                DiveManager.I.FuckKunchoEat();

                for( int i = 0; i < m_CloseMouthEffect.Length; i++ )
                {
                    m_CloseMouthEffect[i].Play();
                }
            });
        }
    }
}
