/*
 * Runs a treasure-chest reward screen for the selected character. SetAndStart draws a candidate
 * for each card that can offer one: a skill, a parameter increase, or a talent change.
 * SelectedCard then applies the chosen reward, saves, and flips the cards, and CloseTreasureStage
 * hides the panel. The Prepare methods store their draws in the m_Result fields and the Do methods
 * read them, so SetAndStart must run before SelectedCard. The state only gates input: SelectedCard
 * acts only in Wait, which is reached once the panel finishes scaling in.
 */
using DG.Tweening;
using UnityEngine;

using UnityEngine.UI;
using System.Collections.Generic;

/// <summary>
/// 宝箱UI
/// </summary>
public class UiTreasure : StateObjectBase<UiTreasure, UiTreasure.State>
{
    /// <summary>
    /// None is idle or closing, Wait accepts a card choice, and Open means a choice was made or
    /// nothing could be offered.
    /// </summary>
    public enum State
    {
        None,   // なし
        Wait,   // 選択待ち
        Open,   // 宝箱OPEN
    }



    [SerializeField]
    private Transform m_MainPanel = null;

    [SerializeField]
    private Image m_OkFilter = null;

    [SerializeField]
    private Text m_LogText = null;

    [SerializeField]
    private SkillCard m_SkillCard = null;

    [SerializeField]
    private ParamUpCard m_ParamUpCard = null;

    [SerializeField]
    private TalentCard m_TalentCard = null;

    /// <summary>
    /// Slot order is fixed: 0 is the skill card, 1 the parameter card and 2 the talent card,
    /// matching m_CanSelectCard and the switch in SelectedCard.
    /// </summary>
    [SerializeField]
    private CardOpener[] m_CardOpener = new CardOpener[3];


    [SerializeField]
    private Button m_OkButton = null;

    [SerializeField]
    private CanvasGroup m_OkButtonCanvasGroup = null;


    /// <summary>
    /// Draws made by the Prepare methods in SetAndStart and applied by the Do methods once a card
    /// is picked; an id of 0 means nothing was drawn.
    /// </summary>
    private int m_ResultSkillId = 0;
    private PARAMATER_UP_TYPE m_ResultParamUpType = 0;
    /// <summary>
    /// At most one of the add and delete talent ids is set per chest, because PrepareTalentCard
    /// fills the add id only when no bad talent was found.
    /// </summary>
    private uint m_ResultAddTalentId = 0;
    private uint m_ResultDelTalentId = 0;
    private bool m_ResultTalentSuccess = false;

    /// <summary>
    /// A Prepare method clears a slot's flag when that card has no candidate; when all three are
    /// cleared, the screen skips the choice entirely.
    /// </summary>
    private bool[] m_CanSelectCard = new bool[3];



    //-- Start / Update ---------------------------
    /// <summary>
    /// 初期化
    /// </summary>
    private void Start()
    {
        stateList.Add(new StateTreasureNone(this));
        stateList.Add(new StateTreasureWait(this));
        stateList.Add(new StateTreasureOpen(this));

        this.stateMachine = new StateMachine<UiTreasure>();
        // Starting in None makes SelectedCard ignore presses until SetAndStart has run.
        this.ChangeState(State.None);
    }





    //-- Function ---------------------------
    public void SetAndStart()
    {
        // Clears the previous chest's draws, so DoMeditate's nonzero checks cannot act on an old
        // talent id.
        m_ResultSkillId = 0;
        m_ResultParamUpType = PARAMATER_UP_TYPE.MaxHp;
        m_ResultAddTalentId = 0;
        m_ResultDelTalentId = 0;
        m_ResultTalentSuccess = false;

        DeepleParamater myParam = GameArchive.I.GetSelectedDeepleParam();


        // カードを初期化
        for (int cardNo = 0; cardNo < m_CardOpener.Length; cardNo++)
        {
            // Each card is reset and marked selectable first; the Prepare calls below may then
            // delete it.
            m_CardOpener[cardNo].InitCard();

            m_CanSelectCard[cardNo] = true;   // 基本true
        }


        // カードの設定
        this.PrepareSkillCard();
        this.PrepareParamCard();
        this.PrepareTalentCard();


        // 全部選べない状態になった場合
        if (!m_CanSelectCard[0] && !m_CanSelectCard[1] && !m_CanSelectCard[2])
        {
            string str = string.Empty;
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                str = "宝箱がある。\nだが" + GameArchive.I.GetSelectedDeepleParam().m_Name + "はそれを\n必要としないようだ";
            }
            else
            {
                str = "There is a treasure chest. But " + GameArchive.I.GetSelectedDeepleParam().m_Name + "don't need it.";
            }

            m_LogText.text = str;

            // Called here because SelectedCard, which otherwise makes this call, never runs a
            // choice on this path.
            DiveMapUi.I.UpdateStageAfterSelect();


            m_OkFilter.enabled = true;
            // SetUpdate(true) runs the tween on unscaled time, so it still plays when the time
            // scale is slowed or zero.
            m_OkFilter.DOFade(0.8f, 0.3f).SetUpdate(true);

            m_OkButton.interactable = true;
            m_OkButtonCanvasGroup.DOFade(1.0f, 0.3f).SetUpdate(true);


            m_MainPanel.gameObject.SetActive(true);
            // This path goes straight to Open, so SelectedCard rejects presses; the OK button is
            // already enabled and the player can only close.
            m_MainPanel.DOScale(Vector3.one, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                this.ChangeState(State.Open);
            });


            return;
        }

        // カードを伏せる
        for (int cardNo = 0; cardNo < m_CardOpener.Length; cardNo++)
        {
            m_CardOpener[cardNo].SetClose();
        }


        m_OkFilter.enabled = true;
        m_OkFilter.DOFade(0.8f, 0.3f).SetUpdate(true);

        // The OK button stays hidden and disabled until a card has been picked and flipped, so the
        // player must choose.
        m_OkButton.interactable = false;
        m_OkButtonCanvasGroup.alpha = 0.0f;


        m_MainPanel.gameObject.SetActive(true);
        m_MainPanel.DOScale(Vector3.one, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            // Wait is entered only after the scale-in finishes, so presses during the pop-in are
            // ignored.
            this.ChangeState(State.Wait);
        });
    }


    public void SelectedCard(int _cardNo)
    {
        if (!this.IsCurrentState(State.Wait))
        {
            return;
        }

        // Runs before the reward is applied and saved.
        DiveMapUi.I.UpdateStageAfterSelect();

        // 選んだカードが一番上に来るように
        m_CardOpener[_cardNo].transform.SetSiblingIndex(m_CardOpener.Length);

        switch (_cardNo)
        {
            case 0:
                DoLearnSkill();
                break;
            case 1:
                DoParamUp();
                break;
            case 2:
                DoMeditate();
                break;
            default:
                // An unknown card number returns here, before anything is saved or the state
                // changes.
                return;
        }

        // Saving happens after the Do method, so the stored data includes the new reward.
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo);

        // Switching to Open before the animation starts makes any further presses return at the
        // state check.
        this.ChangeState(State.Open);
        this.OpenCard(_cardNo);
    }


    public void OpenCard(int _cardNo)
    {
        // Holds the two unpicked card numbers; for example, picking 1 flips 0 and 2. Any unknown
        // number falls back to flipping 1 and 2.
        int[] other = new int[2];
        switch (_cardNo)
        {
            case 0: other[0] = 1; other[1] = 2; break;
            case 1: other[0] = 0; other[1] = 2; break;
            case 2: other[0] = 0; other[1] = 1; break;
            default: other[0] = 1; other[1] = 2; break;
        }


        // オープンする前のアニメ
        // 選んだカードがスライドして真ん中に表示される
        SoundMgr.I.PlaySe(SeType.TurnCard);

        // ここで残りのカードをひっくり返す
        OpenOtherCard(other[0]);
        OpenOtherCard(other[1]);

        // The 0.5 s delay lets the other cards' two 0.15 s half-turns finish before the chosen
        // card moves to the center.
        DOVirtual.DelayedCall(0.5f, () =>
        {
            m_CardOpener[_cardNo].transform.DOLocalMove(Vector2.zero, 0.3f).SetUpdate(true);
            m_CardOpener[_cardNo].transform.DOScale(1.0f, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                // The card turns edge-on at 90°, jumps to 270° while still edge-on, swaps to its
                // face, and then turns to 360°. It looks like a single continuous flip, and the
                // face ends up unmirrored.
                m_CardOpener[_cardNo].transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.15f).SetUpdate(true).OnComplete(() =>
                {
                    m_CardOpener[_cardNo].transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
                    SoundMgr.I.PlaySe(SeType.TurnCard);
                    m_CardOpener[_cardNo].VisibleOpenSide();
                    m_CardOpener[_cardNo].transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 0.15f).SetUpdate(true).OnComplete(() =>
                    {
                        // The OK button is enabled only once the chosen card is fully face up.
                        m_OkButtonCanvasGroup.DOFade(1.0f, 0.3f).SetUpdate(true);
                        m_OkButton.interactable = true;
                    });
                });
            });
        });
    }
    private void OpenOtherCard(int cardNo)
    {
        m_CardOpener[cardNo].transform.DOLocalRotate(new Vector3(0f, 90f, 0f), 0.15f).SetUpdate(true).OnComplete(() =>
        {
            // Performs the same edge-on jump and face swap as the chosen card, but with no sound,
            // centering or button change.
            m_CardOpener[cardNo].transform.localRotation = Quaternion.Euler(0f, 270f, 0f);
            m_CardOpener[cardNo].VisibleOpenSide();
            m_CardOpener[cardNo].transform.DOLocalRotate(new Vector3(0f, 360f, 0f), 0.15f, RotateMode.FastBeyond360).SetUpdate(true);
        });
    }







    /// <summary>
    /// 宝箱取得時のUIを閉じる（OKを押した時）
    /// </summary>
    public void CloseTreasureStage()
    {
        // Switching to None first makes any late card press return while the panel fades out.
        this.ChangeState(State.None);


        m_OkFilter.DOFade(0.0f, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            // The filter is disabled only after it is fully transparent, so it fades out instead
            // of vanishing.
            m_OkFilter.enabled = false;
        });

        m_OkButton.interactable = false;
        m_OkButtonCanvasGroup.DOFade(0.0f, 0.3f).SetUpdate(true);

        UITweener.CloseUiUnscaledTime(m_MainPanel);
    }


    /// <summary>
    /// スキルカードの設定
    /// </summary>
    private void PrepareSkillCard()
    {
        List<int> learnableSkillIdList = MasterData.I.GetSkillListFromSkillMasterLevel();

        // Iterates backward so that RemoveAt does not shift entries that are still to be checked.
        for (int i = learnableSkillIdList.Count - 1; i >= 0; i--)
        {
            // 隊員が覚えた数
            int numCurrentDeepleSkillLv = GameArchive.I.GetSelectedDeepleSkillLevel(learnableSkillIdList[i]);
            int numSkillMaxLv = MasterData.I.GetSkillMaxLvFromId(learnableSkillIdList[i]);

            // Example: a skill at level 3 with a max of 3 is removed, while one at level 2 stays a
            // candidate.
            if (numCurrentDeepleSkillLv >= numSkillMaxLv)
            {
                learnableSkillIdList.RemoveAt(i);
            }
        }


        // 覚えられるスキルがなければ、カードを消す
        if (learnableSkillIdList.Count <= 0)
        {
            m_CardOpener[0].DeleteCard();
            m_CanSelectCard[0] = false;
            return;
        }


        // The int overload excludes its upper bound, so any index from 0 to Count−1 can be picked.
        int resultIndex = UnityEngine.Random.Range(0, learnableSkillIdList.Count);
        m_ResultSkillId = learnableSkillIdList[resultIndex];

        m_SkillCard.SetSkillInfo(m_ResultSkillId);
    }


    /// <summary>
    /// パラメーターアップのカード設定
    /// </summary>
    private void PrepareParamCard()
    {



        // もう上限までLvUPしてたら、抽選に含まない
        List<int> canParamUpList = new List<int>();
        // The loop index is used both as the m_ParamUpLevelNum index and, once cast, as the enum
        // value. This requires the enum values to run from 0 to count−1 in the array's order.
        for (int i = 0; i < System.Enum.GetValues(typeof(PARAMATER_UP_TYPE)).Length; i++)
        {
            if (GameArchive.I.GetSelectedDeepleParam().m_ParamUpLevelNum[i] >= DeepleDefine.PARAM_UP_LEVEL_MAX)
            {
                continue;
            }

            canParamUpList.Add(i);
        }

        // 候補がなければ、カードを消す
        if (canParamUpList.Count <= 0)
        {
            m_CardOpener[1].DeleteCard();
            m_CanSelectCard[1] = false;
            return;
        }


        // Picks one uncapped parameter with equal chance; the cast turns the stored index back
        // into the enum value.
        int resultIndex = UnityEngine.Random.Range(0, canParamUpList.Count);
        m_ResultParamUpType = (PARAMATER_UP_TYPE)canParamUpList[resultIndex];

        // 抽出したパラメータ上昇カードの設定
        m_ParamUpCard.SetParamCard(m_ResultParamUpType);
    }


    /// <summary>
    /// 精神統一のカード設定
    /// </summary>
    private void PrepareTalentCard()
    {
        DeepleParamater currentDeeple = GameArchive.I.GetSelectedDeepleParam();




        // 特性の引き直しチェック
        m_ResultTalentSuccess = UnityEngine.Random.Range(0f, 100f) <= CommonDefine.CHANGE_TALENT_SUCCESS_RATE;   // 成功率


        // 抽選に失敗したら次の抽選は行わない
        if (!m_ResultTalentSuccess)
        {
            // 抽選カードの設定
            m_TalentCard.SetCardFailure();
            return;
        }



        // マイナス特性があれば、それを削除対象にする
        bool exist = false;
        // The first bad talent in list order becomes the removal target, and the break keeps it to
        // one.
        for (int i = 0; i < currentDeeple.m_TalentList.Count; i++)
        {
            Entity_TalentParam.Param currentParam = MasterData.I.GetTalentParamFromId(currentDeeple.m_TalentList[i]);

            if (currentParam.Type == (int)TALENT_TYPE.Bad)
            {
                exist = true;
                m_ResultDelTalentId = (uint)currentParam.Id;

                // 抽選カードの設定
                m_TalentCard.SetCardSuccess(true, m_ResultDelTalentId);

                break;
            }
        }




        // マイナス特性がなく、最大限持ってる場合
        if (!exist && currentDeeple.m_TalentList.Count >= DeepleDefine.HAVE_TALENT_MAX)
        {
            m_CardOpener[2].DeleteCard();
            m_CanSelectCard[2] = false;
            return;
        }

        // 追加なので、今のTargetは持ってはならない
        if (!exist)
        {
            // The add path offers only talents whose Target differs from the Target of every
            // talent already owned.
            List<int> nowTalentTargetList = new List<int>();
            List<uint> characterTargetTalentIdList = new List<uint>();


            // 今持っている特性のTargetを回収
            for (int i = 0; i < currentDeeple.m_TalentList.Count; i++)
            {
                Entity_TalentParam.Param currentParam = MasterData.I.GetTalentParamFromId(currentDeeple.m_TalentList[i]);
                nowTalentTargetList.Add(currentParam.Target);
            }


            // 全特性から今もっているTarget以外を回収
            for (uint talentId = 1; talentId < MasterData.I.GetAllTalentParam().param.Count; talentId++)
            {
                Entity_TalentParam.Param currentParam = MasterData.I.GetTalentParamFromId(talentId);

                // マイナス系はここで抽選させない
                if (currentParam.Type == (int)TALENT_TYPE.Bad)
                {
                    continue;
                }

                // もってるものかどうか
                if (nowTalentTargetList.Contains(currentParam.Target))
                {
                    continue;
                }

                characterTargetTalentIdList.Add(talentId);
            }



            // Each remaining candidate has an equal chance.
            int resultIndex = UnityEngine.Random.Range(0, characterTargetTalentIdList.Count);
            m_ResultAddTalentId = characterTargetTalentIdList[resultIndex];


            // 抽選カードの設定
            m_TalentCard.SetCardSuccess(false, m_ResultAddTalentId);
        }
    }






    /// <summary>
    /// スキル習得
    /// </summary>
    private void DoLearnSkill()
    {
        // Applies the skill drawn in PrepareSkillCard.
        GameArchive.I.AddSkillToSelectedDeeple(m_ResultSkillId);
    }


    /// <summary>
    /// パラメータアップ
    /// </summary>
    private void DoParamUp()
    {
        DeepleParamater myParam = GameArchive.I.GetSelectedDeepleParam();

        // LvUP
        myParam.LevelUpParam(m_ResultParamUpType);
    }


    /// <summary>
    /// 精神統一
    /// </summary>
    private void DoMeditate()
    {
        DeepleParamater myParam = GameArchive.I.GetSelectedDeepleParam();


        // マイナス特性の削除
        if (m_ResultDelTalentId != 0)
        {
            myParam.m_TalentList.Remove(m_ResultDelTalentId);

            myParam.SetTalentForBaseParam(m_ResultDelTalentId, true);

            // 引き直し後にBackPackの値を超えてたらBackPackを調整する
            GameArchive.I.SetBackPackSizeAfterChangeParam();
        }

        else if (m_ResultAddTalentId != 0)
        {
            // The talent is added to the list before SetTalentForBaseParam is called with it.
            myParam.m_TalentList.Add(m_ResultAddTalentId);

            myParam.SetTalentForBaseParam(m_ResultAddTalentId);
        }
    }
}


#region State_ステート

/// <summary>
/// These state classes have empty bodies; they serve only as the entries that ChangeState and
/// IsCurrentState work with, and all behavior stays in UiTreasure.
/// </summary>
public class StateTreasureNone : State<UiTreasure>
{
    public StateTreasureNone(UiTreasure owner) : base(owner)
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

/// <summary>
/// Marks the only state in which SelectedCard accepts a pick.
/// </summary>
public class StateTreasureWait : State<UiTreasure>
{
    public StateTreasureWait(UiTreasure owner) : base(owner)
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

/// <summary>
/// Entered after a pick, or directly when no card can be chosen; only the OK close is left.
/// </summary>
public class StateTreasureOpen : State<UiTreasure>
{
    public StateTreasureOpen(UiTreasure owner) : base(owner)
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
#endregion
