using UnityEngine;
using UnityEngine.UI;

public class BaseUiBinder : MonoBehaviour
{
    /// <summary>
    /// Null until the first instance's Awake has run, so another object's Awake that runs earlier
    /// can read null here.
    /// </summary>
    public static BaseUiBinder I { get; private set; }

    //deepleのボタンたち
    [SerializeField]
    private BaseDeeple[] m_BaseDeeples;
    public DeepleButton[] m_DeepleButton;

    //ディープルの選択、交代に関するUi
    public UiDeeplePopUp m_UiDeeplePopUp;
    public UiSetBackPack m_UiSetBackPack;
    [SerializeField]
    private BaseDeepleInfo m_BaseDeepleInfo;
    public UiMoveToBase m_UiMoveToBase;
    public UiSetSkill m_UiSetSkill;
    public RectFollowTransform m_PopUpIconFollow;//ディープル選択時にこちらで追加のポップアップを見せる

    ///また別のポップアップ
    public UiSkillMasterFlow m_UiSkillMasterFlow;
    public UiMemoryMachine m_UiMemoryMachine;
    public GetSomethingInBase m_GetSomethingInBase;

    /*ベース画面を開いたときにワンバウンドするためのパラメータ表示*/
    public UiCraftman m_UiCraftman;
    public UiBaseStats m_UiBaseStats;
    public DeepleStatusUi m_DeepleStatusUi;
    public LevelUpShopMaster m_ItemUnlockUi;
    public LevelUpShopMaster m_SkillUnlockUi;
    public SettingUI m_SettingUi;

    /// <summary>
    /// 追加の部屋画面
    /// </summary>
    public UiAddStorage m_UiAddStorage;

    /// <summary>
    /// エンドレスダイブ系画面
    /// </summary>
    public UiEndlessDive m_UiEndlessDive;
    public UiRanking m_UiRanking;

    public CanvasGroup m_DebugButtonCanvas;

    //アニメーション中Sim(実際にはベース画面の周りのObjを非表示にする)
    public GameObject m_BaseSimlater;

    public PresentBox m_PresentBox;
    public ParticleSystem m_PresentOpenEffect;//プレゼントが開く時のパーティクル

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }

    /// <summary>
    /// ベースにいるディープルを取得
    /// </summary>
    public BaseDeeple[] BaseDeeples
    {
        get
        {
            return m_BaseDeeples;
        }
    }

    public BaseDeepleInfo BaseDeepleInfo
    {
        get
        {
            return m_BaseDeepleInfo;
        }
    }
}
