/*
 * Runs the big treasure chest reward: two face-down cards, one a randomly drawn skill and one a
 * randomly drawn stat increase, of which the player picks one. SetAndStart draws both rewards,
 * removes any card whose pool is empty, and scales the panel in. It then enters Wait, or goes
 * straight to Open when neither card can be offered. SelectedCard is accepted only in Wait; it
 * applies the chosen reward to the persistent game data, saves, enters Open and runs the flip
 * animation that finally enables OK. CloseTreasureStage returns to None and fades everything out,
 * and all tweens run on unscaled time.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;
using UnityEngine.UI;

public class UiBigTreasure : StateObjectBase<UiBigTreasure, UiBigTreasure.State>
{
    /// <summary>
    /// Panel phases: None while hidden, Wait while a card can be picked, and Open after a pick or
    /// when nothing is offered.
    /// </summary>
    public enum State
    {
        None,
        Wait,
        Open
    }

    [SerializeField] private Transform m_MainPanel = null;

    [SerializeField]
    private Image m_OkFilter = null;
    [SerializeField]
    private Text m_LogText = null;

    [SerializeField] private SkillCard m_SkillCard = null;
    [SerializeField] private ParamUpCard m_ParamUpCard = null;

    /// <summary>
    /// Index 0 is the skill card and index 1 the stat card; SelectedCard, OpenCard and both Prepare
    /// methods rely on this order.
    /// </summary>
    [SerializeField] private CardOpener[] m_CardOpener = new CardOpener[2];

    [SerializeField] private Button m_OkButton = null;

    [SerializeField] private CanvasGroup m_OkButtonCanvasGroup = null;

    // Start is called before the first frame update
    private void Start()
    {
        // States are added in the same order as the State enum values, before the state machine is
        // created and the panel is set to None.
        stateList.Add(new StateBigTreasureNone(this));
        stateList.Add(new StateBigTreasureWait(this));
        stateList.Add(new StateBigTreasureOpen(this));

        stateMachine = new StateMachine<UiBigTreasure>();

        ChangeState(State.None);
    }

    // カードの表示、中身の決定を行う
    public void SetAndStart()
    {
        // Clears any earlier chest's results before drawing; both cards start selectable, and a
        // Prepare method switches a card off when its pool is empty.
        m_ResultSkillId = 0;
        m_ResultParamUpType = PARAMATER_UP_TYPE.MaxHp;

        for (int i = 0; i < m_CardOpener.Length; i++)
        {
            m_CardOpener[i].InitCard();

            m_CanSelectCard[i] = true;
        }

        // スキルカードのセットアップ
        PrepareSkillCard();

        // パラメータカードのセットアップ
        PrepareParamCard();

        // Neither reward can be offered, because every skill is at max level and every stat is at
        // PARAM_UP_LEVEL_MAX. The panel shows a message naming the selected character, enables OK
        // at once and goes to Open, so SelectedCard never accepts a pick; on this path the chest
        // is not marked opened and nothing is saved.
        if (!m_CanSelectCard[0] && !m_CanSelectCard[1])
        {
            string logText = string.Empty;
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                logText = "宝箱がある。\nだが" + GameArchive.I.GetSelectedDeepleParam().m_Name + "はそれを\n必要としないようだ";
            }
            else
            {
                logText = "There is a treasure chest. But " + GameArchive.I.GetSelectedDeepleParam().m_Name + " don't need it.";
            }
            m_LogText.text = logText;
            
            // マップ選択可
            DiveMapUi.I.UpdateStageAfterSelect();

            // ボックスの展開
            m_OkFilter.enabled = true;
            // SetUpdate(true) makes the tween use unscaled time, so it still plays while
            // Time.timeScale is 0.
            m_OkFilter.DOFade(0.8f, 0.3f).SetUpdate(true);

            // ボタンの展開
            m_OkButton.interactable = true;
            m_OkButtonCanvasGroup.DOFade(1f, 0.3f).SetUpdate(true);

            m_MainPanel.gameObject.SetActive(true);
            m_MainPanel.DOScale(Vector3.one, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                ChangeState(State.Open);
            });
            return;
        }

        // 全てのカードをオモテにしておく
        for (int i = 0; i < m_CardOpener.Length; i++)
        {
            // Every card is set face-down before the panel shows; OK stays hidden and disabled
            // until a card has been turned.
            m_CardOpener[i].SetClose();
        }

        // ボックスの展開
        m_OkFilter.enabled = true;
        m_OkFilter.DOFade(0.8f, 0.3f).SetUpdate(true);

        // ボタンの展開
        m_OkButton.interactable = false;
        m_OkButtonCanvasGroup.alpha = 0;

        m_MainPanel.gameObject.SetActive(true);
        m_MainPanel.DOScale(Vector3.one, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            // Picks are accepted only once the 0.3 s scale-in finishes and the state becomes Wait.
            ChangeState(State.Wait);
        });
    }

    // カード選択時の処理
    public void SelectedCard(int _cardNo)
    {
        // Clicks outside Wait are ignored, so a second pick, or one made during the scale-in, does
        // nothing.
        if (!IsCurrentState(State.Wait)) return;

        // 宝箱を開いた状態にする
        DiveMapUi.I.ChangeTreasureFromBig();

        // マップ選択可
        DiveMapUi.I.UpdateStageAfterSelect();

        // カードを最前面に持ってくる
        m_CardOpener[_cardNo].transform.SetSiblingIndex(m_CardOpener.Length);

        // An index other than 0 or 1 returns here, after the map calls above but before any save
        // or state change.
        switch (_cardNo)
        {
            case 0:
                DoLearnSkill();
                break;
            case 1:
                DoParamUp();
                break;
            default:
                return;
        }
        // Both the character's data and the game data are written, because the skill list and stat
        // levels live in m_GameData.
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true);
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        // Switching to Open before the animation blocks further picks while the cards turn.
        ChangeState(State.Open);
        OpenCard(_cardNo);
    }

    #region カードを回して開くアニメーション処理
    /// <summary>
    /// Flips the unchosen card at once, then after 0.5 s centres, scales and turns the chosen one.
    /// That is 0.5 + 0.3 + 0.15 + 0.15 = 1.1 s before OK starts fading in.
    /// </summary>
    public void OpenCard(int _cardNo)
    {
        // Any number except 1 is treated as card 0, so its partner is card 1.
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
                // The card turns edge-on at 90°, snaps to 270° (edge-on from the other side) and
                // swaps to its front face there, so the face change is never seen; it then
                // finishes at 360°.
                m_CardOpener[_cardNo].transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.15f).SetUpdate(true).OnComplete(() =>
                {
                    m_CardOpener[_cardNo].transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
                    SoundMgr.I.PlaySe(SeType.TurnCard);
                    m_CardOpener[_cardNo].VisibleOpenSide();

                    m_CardOpener[_cardNo].transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 0.15f).SetUpdate(true).OnComplete(() =>
                    {
                        // OK becomes usable only after the chosen card is fully face-up.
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

    public void CloseTreasureStage()
    {
        ChangeState(State.None);

        // The filter image is disabled only when its fade-out ends, so it stays visible for the
        // 0.3 s fade.
        m_OkFilter.DOFade(0f, 0.3f).SetUpdate(true).OnComplete(() => { m_OkFilter.enabled = false; });
        m_OkButton.interactable = false;
        m_OkButtonCanvasGroup.DOFade(0f, 0.3f).SetUpdate(true);

        UITweener.CloseUiUnscaledTime(m_MainPanel);
    }

    #region 各カードの処理
    /// <summary>
    /// Holds the results drawn in SetAndStart and applied in SelectedCard; m_CanSelectCard[i] is
    /// false when card i had nothing to draw.
    /// </summary>
    PARAMATER_UP_TYPE m_ResultParamUpType;
    int m_ResultSkillId;
    bool[] m_CanSelectCard = new bool[2];

    // 習得可能なスキルの中から抽選し、その中身をUiに出力
    void PrepareSkillCard()
    {
        // Starts from every skill id and removes each learned skill whose level has reached its
        // master maximum; a skill learned below max stays, so drawing it levels it up.
        var allSkillIds = MasterData.I.GetSkillListFromSkillMasterLevel();

        // 習得済みのスキルは習得可能スキルから除外
        for (int i = 0; i < LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill.Count; i++)
        {
            var skillLv = LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill[i].level;
            var skillId = LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill[i].id;
            var maxLv = MasterData.I.GetSkillMaxLvFromId(skillId);
            if (skillLv >= maxLv)
            {
                allSkillIds.Remove(skillId);
            }
        }

        // An empty pool removes card 0 and marks it unavailable, and m_ResultSkillId stays 0.
        if (allSkillIds.Count <= 0)
        {
            m_CardOpener[0].DeleteCard();
            m_CanSelectCard[0] = false;
            return;
        }

        // Random.Range with int arguments excludes the upper bound, so any index from 0 to Count-1
        // can be drawn.
        m_ResultSkillId = allSkillIds[Random.Range(0, allSkillIds.Count)];
        m_SkillCard.SetSkillInfo(m_ResultSkillId);
    }

    // レベルアップしていない能力の中から抽選し、レベルアップした能力をUiに出力
    void PrepareParamCard()
    {
        List<int> paramIdList = new List<int>();
        // Enum position i is used directly as the index into m_PersistentParamUpLevelNum. Example:
        // with levels {max, 2, max}, only 1 is added to the pool.
        for (int i = 0; i < System.Enum.GetValues(typeof(PARAMATER_UP_TYPE)).Length; i++)
        {
            // 最大レベルに達している能力は除外
            if (LocalDataMgr.I.m_GameData.m_PersistentParamUpLevelNum[i] < DeepleDefine.PARAM_UP_LEVEL_MAX)
            {
                paramIdList.Add(i);
            }
        }

        if (paramIdList.Count <= 0)
        {
            m_CardOpener[1].DeleteCard();
            m_CanSelectCard[1] = false;
            return;
        }

        m_ResultParamUpType = (PARAMATER_UP_TYPE)paramIdList[Random.Range(0, paramIdList.Count)];
        m_ParamUpCard.SetParamCard(m_ResultParamUpType);
    }

    // 実際にスキル習得
    void DoLearnSkill()
    {
        // Works on a copy of the learned list and assigns it back at the end. A skill already in
        // the list gains one level; otherwise it is added at level 1 and the list is re-sorted.
        bool isNewSkill = true;
        var skillList = new List<SkillStruct>(LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill);
        for (int i = 0; i < skillList.Count; i++)
        {
            if (skillList[i].id == m_ResultSkillId)
            {
                isNewSkill = false;
                skillList[i].level++;
                break;
            }
        }

        if (isNewSkill)
        {
            // スキルを新規追加
            skillList.Add(new SkillStruct(m_ResultSkillId, 1));
            // a.id - b.id orders the list by ascending id.
            skillList.Sort((SkillStruct a, SkillStruct b) => a.id - b.id); // ソート
        }

        // ローカルデータに反映
        LocalDataMgr.I.m_GameData.m_PersistentLearnedSkill = skillList;
    }

    // 実際にパラメーターを増加
    void DoParamUp()
    {
        // Adds one level to the chosen stat; PrepareParamCard draws only stats below
        // PARAM_UP_LEVEL_MAX, so one pick can reach that cap but not pass it.
        LocalDataMgr.I.m_GameData.m_PersistentParamUpLevelNum[(int)m_ResultParamUpType]++;
    }
    #endregion
}
