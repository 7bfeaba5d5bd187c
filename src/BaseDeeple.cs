/*
 * Shows one base-camp diver only when its saved parameters place it in the base, and dresses it
 * from those parameters. It switches between selected and unselected: while selected, its marker
 * and trigger collider are on and the facility pop-up icon follows it. Animations play by passing
 * the State name straight to the Animator.
 */
using UnityEngine;

/// <summary>
/// 拠点にいるディープル。選ばれたものが BaseDeepleController で歩き、
/// 当たり判定 ("Player" タグ) で施設のトリガー (BaseObjTrigger) に触れる
/// </summary>
public class BaseDeeple : MonoBehaviour
{
    // Animator のステート名と同じ名前
    public enum State
    {
        Idle,
        Walk,
        Mine,
    }

    [SerializeField] private DeepleSpriteSetter m_SpriteSetter;
    [SerializeField] private Animator m_Animator;
    // 選択中の印
    [SerializeField] private GameObject m_SelectedObj;
    // 施設に触れる当たり判定。選択中だけ有効
    [SerializeField] private Collider2D m_Coll;

    /// <summary>
    /// 拠点にいるディープルだけを見せる。生きていて行方不明でなく、レイヤーのレベル1にいて
    /// ダイブの途中 (エンドレス、挑戦中のステージ、マップを見た) でないもの (BaseMainFlow.PushedDeeple と同じ条件)
    /// </summary>
    public void SetDeepleInfo(DeepleParamater _param)
    {
        // The stage lookup is the last operand, so it only runs once the cheaper checks have
        // passed; a stage whose Level is not 1 also keeps the diver hidden.
        bool inBase = !_param.IsDead && !_param.IsLost && !_param.m_IsEndlessDive
            && _param.m_ChallengeStageArrayNo <= -1 && !_param.m_LookedMap
            && MasterData.I.GetStageParamFromId(_param.m_CurrentStage).Level == 1;

        // A diver that is elsewhere hides its whole object, so its looks are only refreshed while
        // it is shown.
        gameObject.SetActive(inBase);
        if (inBase)
        {
            changeLooks(_param);
        }
    }

    public void changeLooks(DeepleParamater _param)
    {
        m_SpriteSetter.SetSprite(_param.m_LooksArray, _param.m_BackPackColor);
    }

    public void RcvSelect()
    {
        m_SelectedObj.SetActive(true);
        m_Coll.enabled = true;
        // 施設のポップアップアイコンは選択中のディープルについていく
        BaseUiBinder.I.m_PopUpIconFollow.SetTarget(transform);
    }

    public void RcvNoSelect()
    {
        m_SelectedObj.SetActive(false);
        // Turning the collider off stops an unselected diver from touching facility triggers; the
        // pop-up icon target is not reset here.
        m_Coll.enabled = false;
    }

    /// <summary>
    /// 拠点移動をやめたら、元の立ち姿に戻る
    /// </summary>
    public void CanselMoveBase()
    {
        PlayAnim(State.Idle);
    }

    public void PlayAnim(State _state)
    {
        // Renaming a State member needs the matching Animator state renamed too.
        m_Animator.Play(_state.ToString());
    }
}
