/*
 * Turns touch input into player commands, but only while the dive flow is in the DIVING state.
 */
using UnityEngine;

/// <summary>
/// タッチしたときの制御を管理する
/// </summary>
public class TouchController : SelnobexTouchControllerBase
{
    /// <summary>
    /// プレイヤー制御
    /// </summary>
    [SerializeField]
    [Header("タッチ受信先")]
    private PlayerController m_PlayerController = null;

    // タップとみなす最大移動距離
    private float m_TapMaxDistance = 25;
    /// <summary>
    /// 離したときの処理
    /// </summary>
    public override void OnTouchOff()
    {
        // ダイブ中でないなら処理しない
        if( !DiveMainFlow.I.IsCurrentState( DiveFlowState.DIVING ) ) return;

        // 離したときの処理
        // プレイヤーに
        m_PlayerController.ReleaseHold();

        // Every release ends a hold, and a move of at most 25 between press and release also
        // counts as a tap; for example, 10 counts as a tap while 30 does not.
        var _distance = Vector2.Distance(m_TouchStartPos, m_TouchReleasePos);
        // 移動距離がタップ判定距離以下なら処理
        if (_distance <= m_TapMaxDistance)
        {
                m_PlayerController.RcvOneTouch();
        }
    }

    /// <summary>
    /// 移動を関知したときの挙動
    /// </summary>
    public override void OnMove()
    {
        // ダイブ中でないなら処理しない
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING)) return;

        // Forwards the base class's move amounts to the player on each call.
        m_PlayerController.RcvFromTouchCtrl(m_MoveX, m_MoveY);
    }
}
