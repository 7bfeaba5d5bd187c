/*
 * Drifts a cloud enemy upward at a constant rate while its sideways drift changes to a new random
 * value at a fixed interval. The eye is offset toward the side the cloud is drifting. Start scales
 * the horizontal speed by difficulty and makes the first ChangeMoveX call. Each call tweens moveX
 * over half a second and schedules the next call. Update reads the shared moveX every frame, and
 * StartBlind applies a blind debuff when called from outside.
 */
using UnityEngine;
using DG.Tweening;

public class AiEnemyCloud : SelnobexMonoBehaviour
{
    // 自分の座標
    private Transform m_MyTransf;

    // 目座標
    [SerializeField]
    private Transform m_MyEyeTransf;

    // 移動距離X
    private float moveX = 0;

    // インスペクタから操作
    [SerializeField]
    private float m_MoveSpeedX = 3f;

    [SerializeField]
    private float m_MoveSpeedY = 1f;

    [SerializeField]
    private float m_TimeUpdateMoveX = 2f;

    [SerializeField]
    private float m_TimeDebuff = 7f;

    // 次の ChangeMoveX の遅延呼び出し
    private Tween m_DelayCall;

    private void Start()
    {
        m_MyTransf = this.transform;

        // 難易度速さ変更
        float speedRate = 1f;
        switch (DiveManager.I.DivingPlayerParam.m_MyDifficulty)
        {
            case DIFFICULTY.Easy:
                speedRate = 0.9f;
                break;

            case DIFFICULTY.Hard:
                speedRate = Random.Range(1.1f, 1.3f);
                break;
        }
        // On Hard each cloud rolls its own factor between 1.1 and 1.3, so clouds drift sideways at
        // different speeds.
        m_MoveSpeedX *= speedRate;

        ChangeMoveX();
    }

    private void Update()
    {
        if (m_MyTransf)
        {
            // moveX stays within -1 to 1, so the sideways step is at most m_MoveSpeedX times the
            // world speed.
            m_MyTransf.Translate(moveX * m_MoveSpeedX *  SelnobexTime.GetWorldSpeed(), m_MoveSpeedY * SelnobexTime.GetWorldSpeed(), 0);

            if (m_MyEyeTransf)
            {
                Vector3 targetPos = m_MyEyeTransf.localPosition;
                // The eye's local x is set to moveX itself, so a drift of 0.7 puts the eye 0.7
                // units right of center.
                targetPos.x = moveX;
                m_MyEyeTransf.localPosition = targetPos;
            }
        }
    }

    // 霧デバフ
    public void StartBlind()
    {
        BuffMgr.I.GetBuff(BUFF_TYPE.Blind, BUFF_DEBUFF.Debuff, 0f, m_TimeDebuff);
    }

    private void ChangeMoveX()
    {
        float newMoveX = 0f;

        // Within 1 unit of the left limit the new drift is forced rightward (0.5 to 1), and near
        // the right limit it is forced leftward. Otherwise it can be anything from -1 to 1.
        if ( m_MyTransf.position.x < -EnemyDefine.EnemySpawnVectMaxX + 1f )
        {
            newMoveX = Random.Range(0.5f, 1f);
        }
        else if( m_MyTransf.position.x > EnemyDefine.EnemySpawnVectMaxX - 1f )
        {
            newMoveX = Random.Range(-1f, -0.5f);
        }
        else
        {
            newMoveX = Random.Range(-1f, 1f);
        }

        // Tweening over 0.5 seconds lets the cloud and its eye ease into the new drift instead of
        // jumping.
        DOTween.To(() => moveX, (num) => moveX = num, newMoveX, 0.5f);
        // The method reschedules itself, so the single call in Start keeps changing the drift
        // every m_TimeUpdateMoveX seconds until OnDestroy kills the pending call.
        m_DelayCall = DOVirtual.DelayedCall(m_TimeUpdateMoveX, () => { ChangeMoveX(); }, true).SetUpdate(false);
    }

    private void OnDestroy()
    {
        m_DelayCall.Kill();
    }
}
