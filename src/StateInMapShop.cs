/*
 * Holds the state objects that InMapShopFlow registers. None and WcallSell do nothing. Wait
 * refreshes price colours and shows the main panel and cancel button; leaving it hides both, so
 * the main panel also closes while the popup is open. WcallItem opens the popup over a backdrop
 * that fades to 0.8 alpha in 0.3 seconds. SellSelect rebuilds the sell icons and scales the sell
 * panel in. Every tween uses SetUpdate(true), so it runs on unscaled time and still plays when the
 * time scale is zero.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class StateInMapShopNone : State<InMapShopFlow>
{
    public StateInMapShopNone(InMapShopFlow owner) : base(owner)  // 親クラスのコンストラクタ
    {
    }
    public override void Enter()
    {
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
public class StateInMapShopWait : State<InMapShopFlow>
{
    public StateInMapShopWait(InMapShopFlow owner) : base(owner)  // 親クラスのコンストラクタ
    {
    }
    public override void Enter()
    {
        Owner.CheckCanBuyItem();
        Owner.m_CanselButton.enabled = true;
        UITweener.OpenUiUnscaledTime(Owner.m_MainPanelTrans, 0);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.m_CanselButton.enabled = false;
        UITweener.CloseUiUnscaledTime(Owner.m_MainPanelTrans, 0);
    }
}
public class StateInMapShopWcallItem : State<InMapShopFlow>
{
    public StateInMapShopWcallItem(InMapShopFlow owner) : base(owner)  // 親クラスのコンストラクタ
    {
    }
    public override void Enter()
    {
        UITweener.OpenUiUnscaledTime(Owner.m_WcallBuyItem.transform, 0);
        // Kills a pending fade-out first; otherwise its OnComplete could disable the backdrop in
        // the middle of this fade-in.
        Owner.m_WcallBackFilter.DOKill();
        // The fade always starts from fully transparent black.
        Owner.m_WcallBackFilter.color = new Vector4(0, 0, 0, 0);
        Owner.m_WcallBackFilter.enabled = true;
        Owner.m_WcallBackFilter.DOFade(0.8f, 0.3f).SetUpdate(true);
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        UITweener.CloseUiUnscaledTime(Owner.m_WcallBuyItem.transform, 0);
        Owner.m_WcallBackFilter.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            // The backdrop is disabled only after it has faded out, so it keeps blocking input
            // until then.
            Owner.m_WcallBackFilter.enabled = false;
        });
    }
}
public class StateInMapShopSellSelect : State<InMapShopFlow>
{
    public StateInMapShopSellSelect(InMapShopFlow owner) : base(owner)  // 親クラスのコンストラクタ
    {
    }
    public override void Enter()
    {
        Owner.m_CanselButton.enabled = true;
        // The icons are built before the panel becomes visible, so it never shows a stale list.
        Owner.SetSellItemUI();
        Owner.m_SellMainPanel.gameObject.SetActive(true);
        Owner.m_SellMainPanel.DOScale(1, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            // Scrolling is reset and enabled only after the panel reaches full size.
            Owner.SetTopScrollContents(true);
        });
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        Owner.m_CanselButton.enabled = false;
        Owner.m_SellMainPanel.DOScale(0, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            Owner.SetTopScrollContents(false);
            // The panel is deactivated only after it has scaled to 0.
            Owner.m_SellMainPanel.gameObject.SetActive(false);
        });
    }
}
public class StateInMapShopWcallSell : State<InMapShopFlow>
{
    public StateInMapShopWcallSell(InMapShopFlow owner) : base(owner)  // 親クラスのコンストラクタ
    {
    }
    public override void Enter()
    {
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
