/*
 * Runs the camp rest screen: two face-down cards, one restoring HP and one improving armor, of
 * which the player picks one. SetCampAndOpenPanel computes both outcomes up front, fills the
 * before/after and stats texts, turns the cards face-down, scales the panel in and then enters
 * Wait. SelectedCard is accepted only in Wait; it writes the precomputed result into the selected
 * character, saves it, enters Open and runs the card flip that enables OK. ClosePanel acts only
 * from Open, and every tween runs on unscaled time.
 */
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

public class UiCamp : StateObjectBase<UiCamp, UiCamp.State>
{
    public enum State
    {
        None,
        Wait,
        Open
    }

    /// <summary>
    /// Index 0 is the HP card and index 1 the armor card, matching the switch in SelectedCard.
    /// </summary>
    [SerializeField] private CardOpener[] m_CardOpener = new CardOpener[2];

    [SerializeField] private Text m_PreHpText = null;
    [SerializeField] private Text m_NowHpText = null;

    [SerializeField] private Transform m_MainPanel = null;

    [SerializeField] private Text m_PreDurabilityText = null;
    [SerializeField] private Text m_NowDurabilityText = null;
    [SerializeField] private Text m_PreProtectionRatioText = null;
    [SerializeField] private Text m_NowProtectionRatioText = null;

    [SerializeField] private Text m_StatsNowHpText = null;
    [SerializeField] private Text m_StatsMaxHpText = null;
    [SerializeField] private Text m_StatsNowArmorText = null;
    [SerializeField] private Text m_StatsMaxArmorText = null;

    [SerializeField] private Image m_OkFilter = null;
    [SerializeField] private Button m_OkButton = null;
    [SerializeField] private CanvasGroup m_OkButtonCanvasGroup = null;

    /// <summary>
    /// Outcomes are computed when the panel opens and written back on a pick, so the texts shown
    /// and the values applied are the same numbers.
    /// </summary>
    private int m_ResultHp;
    private int m_ResultDurability;
    private int m_ResultProtectionRatio;

    // Start is called before the first frame update
    private void Start()
    {
        stateList.Add(new StateCampNone(this));
        stateList.Add(new StateCampWait(this));
        stateList.Add(new StateCampOpen(this));

        stateMachine = new StateMachine<UiCamp>();

        ChangeState(State.None);
    }

    public void SetCampAndOpenPanel()
    {
        // Heals 30% of base HP, truncated and capped at base HP. Example: base 55 and current 45
        // give addHp 16 (16.5 truncated), then 61, which is clamped to 55.
        var addHp = (int)(GameArchive.I.GetSelectedDeepleParam().BaseParam.Hp * 0.3f);
        var currentHp = GameArchive.I.GetSelectedDeepleParam().m_NowHp;
        m_ResultHp = currentHp + addHp;
        m_ResultHp = Mathf.Clamp(m_ResultHp, 0, GameArchive.I.GetSelectedDeepleParam().BaseParam.Hp);

        m_PreHpText.text = currentHp.ToString();
        m_NowHpText.text = m_ResultHp.ToString();

        // アーマーの内訳
        var armorData = GameArchive.I.GetSelectedDeepleParam().m_ArmorData;
        m_PreDurabilityText.text = armorData.m_Durability.ToString();
        m_PreProtectionRatioText.text = armorData.m_ProtectionRatio.ToString() + "%";

        // Armor gains one durability point, up to m_DurabilityMax, and one protection percent, up
        // to ARMOR_PROTECTION_MAX.
        m_ResultDurability = Mathf.Clamp(armorData.m_Durability + 1, 0, armorData.m_DurabilityMax);
        m_ResultProtectionRatio = Mathf.Clamp(armorData.m_ProtectionRatio + 1, 0, CommonDefine.ARMOR_PROTECTION_MAX);

        m_NowDurabilityText.text = m_ResultDurability.ToString();
        m_NowProtectionRatioText.text = m_ResultProtectionRatio.ToString() + "%";

        // 妖精のフルパラ
        m_StatsNowHpText.text = currentHp.ToString();
        // The stats block shows current values, not results, against their maximums.
        m_StatsMaxHpText.text = GameArchive.I.GetSelectedDeepleParam().BaseParam.Hp.ToString();
        m_StatsNowArmorText.text = armorData.m_Durability.ToString();
        m_StatsMaxArmorText.text = armorData.m_DurabilityMax.ToString();

        // 全てのカードをオモテにしておく
        for (int i = 0; i < m_CardOpener.Length; i++)
        {
            // InitCard then SetClose resets both cards face-down; unlike the treasure panel, no
            // card is ever removed here.
            m_CardOpener[i].InitCard();
            m_CardOpener[i].SetClose();
        }

        // ボックスの展開
        m_OkFilter.enabled = true;
        m_OkFilter.DOFade(0.8f, 0.3f).SetUpdate(true);

        // ボタンの展開
        m_OkButton.interactable = false;
        m_OkButtonCanvasGroup.alpha = 0;

        m_MainPanel.gameObject.SetActive(true);
        // Wait starts only when the 0.3 s scale-in ends, so no pick is accepted while the panel
        // grows.
        m_MainPanel.DOScale(Vector2.one, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            ChangeState(State.Wait);
        });
    }

    public void ClosePanel()
    {
        // Closes only from Open, that is, after a card has been picked and turned.
        if (!IsCurrentState(State.Open)) return;

        ChangeState(State.None);

        m_OkFilter.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() => { m_OkFilter.enabled = false; });
        m_OkButton.interactable = false;
        m_OkButtonCanvasGroup.DOFade(0f, 0.3f).SetUpdate(true);

        UITweener.CloseUiUnscaledTime(m_MainPanel);
    }

    // カード選択時の処理
    public void SelectedCard(int _cardNo)
    {
        // Picks outside Wait are ignored, which blocks a second pick while the first card turns.
        if (!IsCurrentState(State.Wait)) return;

        // マップ選択可
        DiveMapUi.I.UpdateStageAfterSelect();

        // カードを最前面に持ってくる
        m_CardOpener[_cardNo].transform.SetSiblingIndex(m_CardOpener.Length);

        switch (_cardNo)
        {
            case 0:
                DoRecvHp();
                break;
            case 1:
                DoAromred();
                break;
            default:
                return;
        }
        // Only the selected character's data is saved here, since the camp changes just that
        // character's HP and armor.
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true);
        ChangeState(State.Open);
        OpenCard(_cardNo);
    }

    #region カードを回して開くアニメーション処理
    /// <summary>
    /// Follows the same sequence as the treasure panel. The unchosen card flips at once; the chosen
    /// card turns after 0.5 s, with the edge-on snap from 90° to 270° hiding the face swap; OK is
    /// enabled at the end.
    /// </summary>
    public void OpenCard(int _cardNo)
    {
        // Any number except 1 pairs with card 1.
        int otherCardNo = 0;
        switch (_cardNo)
        {
            case 0:
            default:
                otherCardNo = 1;
                break;
            case 1:
                otherCardNo = 0;
                break;
        }

        SoundMgr.I.PlaySe(SeType.TurnCard);
        OpenOtherCard(otherCardNo);

        DOVirtual.DelayedCall(0.5f, () =>
        {
            m_CardOpener[_cardNo].transform.DOLocalMove(Vector2.zero, 0.3f).SetUpdate(true);
            m_CardOpener[_cardNo].transform.DOScale(1f, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                m_CardOpener[_cardNo].transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.15f).SetUpdate(true).OnComplete(() =>
                {
                    m_CardOpener[_cardNo].transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
                    SoundMgr.I.PlaySe(SeType.TurnCard);
                    m_CardOpener[_cardNo].VisibleOpenSide();

                    m_CardOpener[_cardNo].transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 0.15f).SetUpdate(true).OnComplete(() =>
                    {
                        m_OkButtonCanvasGroup.DOFade(1f, 0.3f).SetUpdate(true);
                        m_OkButton.interactable = true;
                    });
                });
            });
        }).SetUpdate(true);
    }

    private void OpenOtherCard(int _cardNo)
    {
        m_CardOpener[_cardNo].transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.15f).SetUpdate(true).OnComplete(() =>
        {
            m_CardOpener[_cardNo].transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
            m_CardOpener[_cardNo].VisibleOpenSide();
            m_CardOpener[_cardNo].transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 0.15f, RotateMode.FastBeyond360).SetUpdate(true);
        });
    }
    #endregion

    #region 各カードの処理
    /// <summary>
    /// Writes the HP precomputed in SetCampAndOpenPanel, which must therefore run first.
    /// </summary>
    public void DoRecvHp()
    {
        GameArchive.I.GetSelectedDeepleParam().m_NowHp = m_ResultHp;
    }
    /// <summary>
    /// Writes both precomputed armor values into the selected character's armor data.
    /// </summary>
    public void DoAromred()
    {
        GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_Durability = m_ResultDurability;
        GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_ProtectionRatio = m_ResultProtectionRatio;
    }
    #endregion
}
