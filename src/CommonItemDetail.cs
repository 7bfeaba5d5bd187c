using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// 共通 詳細参照画面
/// 名前、売値、詳細説明を引数に受けて表示するだけ。
/// 呼び出しすぎたので共通化しました
public class CommonItemDetail : StateObjectBase<CommonItemDetail, CommonItemDetail.State>
{
    public enum State
    {
        None,   // 待機
        Wait,   // 入る
    }


    /// UIオブジェクト
    [SerializeField] private Transform m_MainPanel;
    [SerializeField] private Image m_CancelFilter;
    [SerializeField] private Image m_ItemIconImage;
    [SerializeField] private Text m_ItemNameText;
    [SerializeField] private Text m_SellValueText;
    [SerializeField] private Text m_DetailText;


    // シングルトン化
    public static CommonItemDetail I { get; private set; }
    //================================
    void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }
    private void Start()
    {
        
        /// ステートの登録
        stateList.Add(new StateItemDetailNone(this));
        // States are added in the same order as the State enum members, and the machine is created
        // before the first ChangeState.
        stateList.Add(new StateItemDetailWait(this));
        stateMachine = new StateMachine<CommonItemDetail>();

        // 最初は待機状態
        ChangeState(State.None);
    }

    //================================



    /// 引数にもとづいてパラメータを記録
    public void SetAndOpen( uint _id )
    {
        // Open calls while the popup is showing are ignored; the state changes before the item
        // lookup below.
        if (!IsCurrentState(State.None)) return;
        ChangeState(State.Wait);

        /// ItemIdから情報を引っ張ってくる
        Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(_id);
        if ( param == null ) return;


        ///アイコンを取り出し
        m_ItemIconImage.sprite = ItemDefine.GetItemIconSprite(_id);

        // ねだん
        m_SellValueText.text = param.SellValue.ToString();

        // 言語設定 名前、詳細
        if( GameArchive.I.RegionCode == REGION.JAPANESE )
        {
            m_ItemNameText.text = param.NameJp;
            m_DetailText.text = param.DetailJp;
        }
        else
        {
            m_ItemNameText.text = param.NameEn;
            m_DetailText.text = param.DetailEn;
        }

        // The filter starts fully transparent and already blocks taps, then its alpha tweens to
        // 0.8 over 0.3 seconds, still running while Time.timeScale is 0.
        m_CancelFilter.color = new Vector4(0, 0, 0, 0);
        m_CancelFilter.enabled = true;
        m_CancelFilter.raycastTarget = true;
        // A fade-out still running from ClosePanel is stopped, so its completion does not disable
        // the filter while the view is open.
        m_CancelFilter.DOKill();
        m_CancelFilter.DOFade(0.8f, 0.3f).SetUpdate(true);

        /// 表示
        UITweener.OpenUiUnscaledTime(m_MainPanel, 0);
    }


    /// 画面を閉じる用
    public void ClosePanel()
    {
        // Only an open popup can close; raycasts drop at once so taps pass through during the
        // fade, and the image is disabled only when that fade finishes.
        if (!IsCurrentState(State.Wait)) return;
        ChangeState(State.None);

        m_CancelFilter.raycastTarget = false;
        m_CancelFilter.DOFade(0, 0.3f).SetUpdate(true).OnComplete( ()=> { m_CancelFilter.enabled = false; });

        /// 部品を閉じる
        UITweener.CloseUiUnscaledTime(m_MainPanel, 0 );

    }

}


//=================================================================================================
//=================================================================================================
// 待機
public class StateItemDetailNone : State<CommonItemDetail>
{
    public StateItemDetailNone(CommonItemDetail owner) : base(owner) { }
    public override void Enter() { }
    public override void Execute() { }
    public override void Exit() { }
}
//=================================================================================================
//=================================================================================================
// 入る
public class StateItemDetailWait : State<CommonItemDetail>
{
    public StateItemDetailWait(CommonItemDetail owner) : base(owner) { }
    public override void Enter() { }
    public override void Execute() { }
    public override void Exit() { }
}
