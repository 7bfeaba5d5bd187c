/*
 * Drives the end-of-dive result screen as a state machine: StartResultFlow enters ResultStart,
 * whose text zoom leads to LevelUp, which either jumps to SelectButton or, after a level-up
 * banner, goes to GetReward. GetReward offers up to three random skill cards or one or two
 * parameter-up cards; after a pick, PushedEndFocusSkill dismisses the overlay and SelectButton
 * shows the continue and return buttons, detouring through the first-clear tutorial while that
 * reward flag is unset. Most tweens call SetUpdate(true), so they run on unscaled time. The button
 * handlers act only in SelectButton and switch to None first.
 */
using System.Collections.Generic;
using DG.Tweening;
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Serializable pair of a reach reward type and its amount, filled by the two-argument constructor.
/// </summary>
[System.Serializable]
public struct RewardData
{
    public REACH_REWARD m_RewardType;
    public int m_RewardValue;
    public RewardData(REACH_REWARD _type , int _value)
    {
        m_RewardType = _type;
        m_RewardValue = _value;
    }
}

public class UiDiveResult : StateObjectBase<UiDiveResult, UiDiveResult.State>
{
    /// <summary>
    /// Each value names one phase of the result screen; Start registers one state object per value.
    /// </summary>
    public enum State
    {
        None,
        ResultStart,
        LevelUp,
        GetReward,
        SelectButton,
        TutoFirstClear,
    }
    [SerializeField] CanvasGroup m_MainCanvasGroup;
    [SerializeField] GameObject m_TextGroup;
    [SerializeField] Text m_LevelInfoText;
    [SerializeField] Text m_RescueText;
    [SerializeField] Text m_SellInfoText;
    [SerializeField] GameObject m_ActButtonGrup;
    public GameObject m_LevelUpObj;
    [SerializeField] SkillCard[] m_SkillCard;
    public Transform m_SkillCardGroup;
    [SerializeField] Image m_CancelFocusSkillImage;
    [SerializeField] GameObject m_ContinueDiveButton;
    [SerializeField] Transform m_ParamCardGroup;
    [SerializeField] ParamUpCard[] m_ParamUpCard;
    [SerializeField] Text m_GotoBaseButtonText;
    /// <summary>
    /// Skill ids offered on the skill cards, index for index with m_SkillCard; an id of 0 marks a
    /// slot with no skill.
    /// </summary>
    int[] m_SelectableSkillIds = new int[3];
    /// <summary>
    /// Parameter types shown on the two param cards; PrepareParamCard fills index 0 before index 1
    /// so the second pick can exclude the first.
    /// </summary>
    PARAMATER_UP_TYPE[] m_ResultParamUpType = new PARAMATER_UP_TYPE[2];
    RewardKind m_CurrentReward;
    private enum RewardKind
    {
        Skill,
        Param,
    }
    /// <summary>
    /// Set by the first FocusGetSkill call so that overlapping flip callbacks focus the chosen card
    /// only once.
    /// </summary>
    private bool m_AlreadyFocus = false; 
    void Start()
    {
        //ステート追加
        stateList.Add(new StateResultNone(this));
        // Together with the None state above, these states are added in the same order as the
        // State enum values.
        stateList.Add(new StateResultStart(this));
        stateList.Add(new StateLevelUp(this));
        stateList.Add(new StateResultGetSkill(this));
        stateList.Add(new StateResultSelectButton(this));
        stateList.Add(new StateResultTutoFirstClear(this));


        //ステートマシン作成
        stateMachine = new StateMachine<UiDiveResult>();
        // Starts in the None state, whose Enter, Execute and Exit do nothing.
        ChangeState(State.None);
    }
    /// <summary>
    /// Fills the headline, rescue and coin texts; for example layer 3, level 1 and _isNewLayer true
    /// in main mode give the English headline "Set a camp on\nlayer 3". Only the JAPANESE and OTHER
    /// region codes set any text.
    /// </summary>
    public void SetGoalText(int _layernum, int _levelNum ,bool _isNewLayer = false , string _rescueName = "" ,int _getCoin = 0)
    { 
        // Level 1 hides the continue-dive button; nothing here shows it again for other levels.
        if(_levelNum == 1)
        {
            m_ContinueDiveButton.SetActive(false);
        }
        bool isJp = GameArchive.I.RegionCode == REGION.JAPANESE;
        switch (GameArchive.I.RegionCode)
        {
            case REGION.JAPANESE:
            // Layer 0 in main mode is checked before the level, so it always shows the
            // deepest-point message.
            if(_layernum == 0 && DiveManager.I.GetDiveMode() == DIVE_MODE.MAIN)
            {
                m_LevelInfoText.text = "最深部に到着・・・・";
            }else if(_levelNum == 1)
            {
                if(DiveManager.I.GetDiveMode() == DIVE_MODE.ENDLESS)
                    m_LevelInfoText.text = "キャンプを設営";
                else if(_isNewLayer)
                    m_LevelInfoText.text = _layernum + "層拠点を設営";
                else
                    m_LevelInfoText.text = _layernum + "層拠点に到着";
            }else
            {
                m_LevelInfoText.text = _levelNum + "区に到着";
            }
            // An empty rescue name hides the rescue line instead of showing blank text.
            if(_rescueName != string.Empty)
            {
                m_RescueText.text = _rescueName + "を救出！";
            }else
            {
                m_RescueText.text = _rescueName;
                m_RescueText.gameObject.SetActive(false);
            }
            m_SellInfoText.text = "x " + _getCoin;
            break;
            case REGION.OTHER:
            if(_layernum == 0 && DiveManager.I.GetDiveMode() == DIVE_MODE.MAIN)
            {
                m_LevelInfoText.text = "Reached Abyss";
            }else if(_levelNum == 1)
            {
                if(DiveManager.I.GetDiveMode() == DIVE_MODE.ENDLESS)
                    m_LevelInfoText.text = "Built a Camp.";
                else if(_isNewLayer)
                    m_LevelInfoText.text = "Set a camp on\nlayer " + _layernum;
                else
                    m_LevelInfoText.text = "Reached camp of\nlayer " + _layernum;
            }else
            {
                m_LevelInfoText.text = "Reached Sector " + _levelNum;
            }
            if(_rescueName != string.Empty)
            {
                m_RescueText.text = "Rescued " + _rescueName;
            }else
            {
                m_RescueText.text = _rescueName;
                m_RescueText.gameObject.SetActive(false);
            }
            m_SellInfoText.text = "x " + _getCoin;
            break;
        }

    }
    public void StartResultFlow()
    {
        // After reaching a base, the go-to-base button is relabelled as a reward button, because
        // PushedGoBaseButton then opens the reach reward screen instead of leaving.
        if(DiveManager.I.m_ReachedBase)
        {
            string rewardMsg = string.Empty;
            if(GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                rewardMsg = "報酬ゲット！";
            }else
            {
                rewardMsg = "Get Rewards!";
            }
            m_GotoBaseButtonText.text = rewardMsg;
        }
        ChangeState(State.ResultStart);
        
    }
    public void VisibleText()
    {
        m_TextGroup.transform.localScale = new Vector2(10f, 10f);
        // Zooms the text group from ten times size down to normal in 0.5 s, then moves on to
        // LevelUp.
        m_TextGroup.transform.DOScale(Vector2.one, 0.5f).SetEase(Ease.Linear).SetUpdate(true).OnComplete(()=>{
            ChangeState(State.LevelUp);
        });
    }
    public void VisibleActButtons()
    {
        // Until the first-clear box flag is set, the tutorial state runs instead of the buttons;
        // BackFromTuto re-enters SelectButton, which checks the flag again.
        if(!LocalDataMgr.I.m_GameData.m_AlreadyGetFirstClearBox)
        {
            ChangeState(State.TutoFirstClear);
        }else
        {
            // The action buttons pop in from zero scale with a bounce.
            m_ActButtonGrup.transform.localScale = Vector2.zero;
            m_ActButtonGrup.transform.DOScale(Vector2.one, 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
        }
    }
    public void BackFromTuto()
    {
        ChangeState(State.SelectButton);
    }
    public void PushedGoDiveButton()
    {
        // Only reacts in SelectButton; switching to None first makes any repeated press fail this
        // check.
        if(IsCurrentState(State.SelectButton))
        {
            ChangeState(State.None);
            SoundMgr.I.PlaySe(SeType.Button_Act , 1f , 1f );
            // The go-dive button passes false and the go-base button passes true to the same call.
            DiveMainFlow.I.RcvSelectedNextScene(false);

            
        }
    }
    public void PushedGoBaseButton()
    {
        if(IsCurrentState(State.SelectButton))
        {
            ChangeState(State.None);
            SoundMgr.I.PlaySe(SeType.Button_Act , 1f , 1f );
            // At a base, the main result canvas fades out over 0.5 s and control passes to the
            // reach reward screen.
            if(DiveManager.I.m_ReachedBase)
            {
                m_MainCanvasGroup.DOFade(0f  ,0.5f).SetUpdate(true);
                UiReachReward.I.SetReachReward();
            }
            else
            {
                DiveMainFlow.I.RcvSelectedNextScene(true);
            }

        }
    }
    public void SetRewardAndStart()
    {
        // A parameter reward comes on each level that is a multiple of LevelUpRewardMakeParamUp;
        // with a divisor of 5, level 10 gives parameter cards and level 11 gives skill cards.
        bool isParamReward = GameArchive.I.GetSelectedDeepleParam().m_Level %
        CommonDefine.LevelUpRewardMakeParamUp == 0;
        if(isParamReward){
            m_CurrentReward = RewardKind.Param;
        }else
        {
            m_CurrentReward = RewardKind.Skill;
        }
        if(m_CurrentReward == RewardKind.Skill)
        {
            //スキルカード用意をして、カード表示して
            if(SetSelectSkill())
            {
                // The card group opens by growing its Y scale to 1; PushedEndFocusSkill shrinks it
                // back to 0.
                m_SkillCardGroup.DOScaleY(1f , 0.3f).SetUpdate(true);
            }else
            {
                // With nothing to offer, the reward step is skipped and the action buttons appear.
                ChangeState(State.SelectButton);
            }
        }else if(m_CurrentReward == RewardKind.Param)
        {
            if(PrepareParamCard())
            {
                m_ParamCardGroup.DOScaleY(1f , 0.3f).SetUpdate(true).SetEase(Ease.InCubic);
            }else
            {
                ChangeState(State.SelectButton);
            }

            
        }
        
    }
    /// <summary>
    /// Builds up to three distinct random skill offers from the master skill list minus each
    /// learned skill already at its max level, passes them to the cards, and returns false only
    /// when no candidate is left.
    /// </summary>
    private bool SetSelectSkill()
    {
        //スキル列取得
        List<int> candidateSkillList = MasterData.I.GetSkillListFromSkillMasterLevel();
        //ディープレの上げたスキル取得
        for (int i = 0; i < DiveManager.I.DivingPlayerParam.m_LearnedSkillList.Count; i++)
        {
            int skillLv =  DiveManager.I.DivingPlayerParam.m_LearnedSkillList[i].level;
            int maxLv = MasterData.I.GetSkillMaxLvFromId(DiveManager.I.DivingPlayerParam.m_LearnedSkillList[i].id);
            // Learned skills below their max level stay candidates and can be offered again.
            if(skillLv >= maxLv)
            {
                candidateSkillList.Remove(DiveManager.I.DivingPlayerParam.m_LearnedSkillList[i].id);
            }
        }
        if(candidateSkillList.Count <= 0)
        {
            return false;
        }else{
            for (int i = 0; i < m_SelectableSkillIds.Length; i++)
            {
                if(candidateSkillList.Count > 0)
                {
                    // Random.Range with int bounds excludes the upper bound, so with 5 candidates
                    // the first pick is an index from 0 to 4; removing each pick keeps the offers
                    // distinct.
                    m_SelectableSkillIds[i] = candidateSkillList[Random.Range(0 , candidateSkillList.Count)];
                    candidateSkillList.Remove(m_SelectableSkillIds[i]);
                }
            }
            for(int j = 0; j < m_SkillCard.Length; j++)
            {
                // Each card reads the id at its own index, so m_SkillCard must not hold more
                // entries than m_SelectableSkillIds.
                m_SkillCard[j].SetSkillInfo(m_SelectableSkillIds[j]);
            }
            return true;
        }
    }
    /// <summary>
    /// Accepts a pick only in GetReward: disables every card that holds a skill, grants the chosen
    /// skill to the selected character and starts the flip sequence.
    /// </summary>
    public void SelectedSkillCard(int _cardNo)
    {
        if(IsCurrentState(UiDiveResult.State.GetReward))
        {
            //デブレイにスキルプラス処理
            for (int i = 0; i < m_SkillCard.Length; i++)
            {
                if(m_SelectableSkillIds[i] != 0)
                {
                    m_SkillCard[i].OffButton();
                }
            }
            GameArchive.I.AddSkillToSelectedDeeple(m_SelectableSkillIds[_cardNo]);
            // Moving the chosen card to sibling index 2 places it after the lower-index siblings
            // so it draws over them.
            m_SkillCard[_cardNo].transform.SetSiblingIndex(2);
            OpenSkillCard(_cardNo);
        }
    }public void OpenSkillCard(int _cardNo)
    {
        
        // otherNo holds the two card indices other than _cardNo; for example card 1 gives 0 and 2.
        int[] otherNo = new int[2];
        switch (_cardNo)
        {
            case 0:
            otherNo[0] = 1;
            otherNo[1] = 2;
            break;
            case 1:
            otherNo[0] = 0;
            otherNo[1] = 2;
            break;
            case 2:
            otherNo[0] = 0;
            otherNo[1] = 1;
            break;
            
            default:

                break;
        }
        // A flip turns the card edge-on at 90 degrees, snaps it to 270 and shows its face, then
        // turns on to 360, so the face changes while the card is edge-on and the turn looks
        // continuous.
        m_SkillCard[_cardNo].transform.DOLocalRotate(new Vector3(0f , 90f ,0f) , 0.3f , RotateMode.Fast).SetUpdate(true)
        .OnComplete(() =>{
            SoundMgr.I.PlaySe(SeType.TurnCard , 1f , 1f );
            m_SkillCard[_cardNo].transform.localRotation = Quaternion.Euler(0f , 270f ,0f);
            m_SkillCard[_cardNo].VisibleOpenSide();
            m_SkillCard[_cardNo].transform.DOLocalRotate(new Vector3(0f , 360f ,0f) , 0.3f , RotateMode.Fast).SetUpdate(true)
            .OnComplete(()=>{
                // The other cards flip only if at least one of them holds a skill; otherwise the
                // chosen card is focused at once.
                if(m_SelectableSkillIds[otherNo[0]] != 0 || m_SelectableSkillIds[otherNo[1]] != 0)
                {
                    SoundMgr.I.PlaySe(SeType.TurnCard , 1f , 1f );
                    OpenOtherCard(otherNo[0] ,_cardNo);
                    OpenOtherCard(otherNo[1] ,_cardNo);
                }
                else
                {
                    FocusGetSkill( _cardNo);
                }
            });
        });
        
    }
    /// <summary>
    /// Flips one unchosen card if its slot holds a skill, then asks to focus the chosen card; when
    /// two cards flip, both call FocusGetSkill and m_AlreadyFocus lets only the first call through.
    /// </summary>
    private void OpenOtherCard(int _cardNo , int selectNo)
    {
        if(m_SelectableSkillIds[_cardNo] != 0)
            m_SkillCard[_cardNo].transform.DOLocalRotate(new Vector3(0f , 90f ,0f) , 0.3f , RotateMode.Fast).SetUpdate(true)
            .OnComplete(() =>{
                m_SkillCard[_cardNo].transform.localRotation = Quaternion.Euler(0f , 270f ,0f);
                m_SkillCard[_cardNo].VisibleOpenSide();
                m_SkillCard[_cardNo].transform.DOLocalRotate(new Vector3(0f , 360f ,0f) , 0.3f , RotateMode.Fast).SetUpdate(true)
                .OnComplete(()=>{
                    FocusGetSkill(selectNo);
                });
            });
    }
    /// <summary>
    /// Dims the screen with the overlay and moves the chosen card to the group's local origin at
    /// full scale, at most once per component.
    /// </summary>
    private void FocusGetSkill(int _cardNo)
    {
        if(!m_AlreadyFocus)
        {
            m_AlreadyFocus = true;
        }else
        {
            return;
        }
        m_CancelFocusSkillImage.enabled = true;
        m_CancelFocusSkillImage.DOFade(0.7f  ,0.5f).SetUpdate(true)
        .OnComplete(()=>{
            // The overlay starts catching clicks only after its fade-in ends.
            m_CancelFocusSkillImage.raycastTarget = true;
        });
        m_SkillCard[_cardNo].transform.DOLocalMove(new Vector3(0f , 0 ,0f) , 0.5f , false).SetUpdate(true);
        m_SkillCard[_cardNo].transform.DOScale(1f, 0.5f).SetUpdate(true);
    }
    /// <summary>
    /// Closes the card group that matches the current reward and fades the overlay out; the state
    /// becomes SelectButton only after that fade finishes.
    /// </summary>
    public void PushedEndFocusSkill()
    {
        if(m_CurrentReward == RewardKind.Skill)
        {
            m_SkillCardGroup.DOScaleY(0f, 0.3f).SetUpdate(true);

        }else
        {
            m_ParamCardGroup.DOScaleY(0f, 0.3f).SetUpdate(true);

        }
        // Clicks are blocked first so the overlay cannot trigger this again during its fade-out.
        m_CancelFocusSkillImage.raycastTarget = false;
        m_CancelFocusSkillImage.DOFade(0f  ,0.5f).SetUpdate(true)
        .OnComplete(()=>{
            m_CancelFocusSkillImage.enabled = false;
            ChangeState(State.SelectButton);
        });
    }

    /// <summary>
    /// Picks two different parameter types still below PARAM_UP_LEVEL_MAX, one per card, treating
    /// the enum's values as indices 0 to n-1 into m_ParamUpLevelNum. If only one type qualifies,
    /// card 0 shows it and card 1 is hidden; returns false only when none qualifies.
    /// </summary>
    private bool PrepareParamCard()
    {
        for(int g = 0; g < 2; g++)
        {
            List<int> canLvUpParamList = new List<int>();
            for (int i = 0; i < System.Enum.GetValues(typeof(PARAMATER_UP_TYPE)).Length; i++)
            {
                if(GameArchive.I.GetSelectedDeepleParam().m_ParamUpLevelNum[i] < DeepleDefine.PARAM_UP_LEVEL_MAX)
                {
                    if(g != 0 )
                    {
                        // In the second round IndexOf searches only the first g entries, so the
                        // type already on card 0 is skipped.
                        if(0 <= System.Array.IndexOf(m_ResultParamUpType , (PARAMATER_UP_TYPE)i , 0 , g))
                        {
                            continue;
                        }
                    }
                    canLvUpParamList.Add(i);

                }
            }
            if(canLvUpParamList.Count <= 0)
            {
                m_ParamUpCard[g].gameObject.SetActive(false);
                if(g == 0) return false;
            }
            else{
                // The pick is uniform over the qualifying types, since the int Random.Range
                // excludes the list count.
                m_ResultParamUpType[g] =  (PARAMATER_UP_TYPE)canLvUpParamList[Random.Range(0 , canLvUpParamList.Count)];
                m_ParamUpCard[g].SetParamCard(m_ResultParamUpType[g]);  
            }
        }
        return true;
    }
    /// <summary>
    /// Accepts a pick only in GetReward: locks both cards, fades out the other one, raises the
    /// chosen parameter by one level and saves, then centres the chosen card under the dimming
    /// overlay.
    /// </summary>
    public void SelectedParamCard(int _no)
    {
        if(!IsCurrentState(UiDiveResult.State.GetReward)) return;
        SoundMgr.I.PlaySe(SeType.SpeedUp , 1f , 1f );
        int notSelectNum = 1;
        // notSelectNum is the other card: 0 when 1 is chosen, 1 when 0 is chosen.
        if(_no == 1) notSelectNum = 0;
        for(int i = 0; i < m_ParamUpCard.Length; i++)
        {
            //ボタン禁止
            var param_button = m_ParamUpCard[i].GetComponent<Button>();
            // A missing Unity component tests false, so cards without a Button or CanvasGroup are
            // skipped rather than failing.
            if(param_button)
            {
                param_button.interactable = false;
            }
            var param_canvas = m_ParamUpCard[i].GetComponent<CanvasGroup>();
            if(param_canvas)
            {
                param_canvas.interactable = false;
                param_canvas.blocksRaycasts = false;
                if(i == notSelectNum)
                {
                    param_canvas.DOFade(0 , 1f).SetUpdate(true);
                }
            }
        }
        GameArchive.I.GetSelectedDeepleParam().LevelUpParam(m_ResultParamUpType[_no] , 1);
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo , true , true);

        m_CancelFocusSkillImage.enabled = true;
        m_CancelFocusSkillImage.DOFade(0.7f  ,0.5f).SetUpdate(true)
        .OnComplete(()=>{
            m_CancelFocusSkillImage.raycastTarget = true;
        });
        m_ParamUpCard[_no].transform.DOScale(1f, 0.5f).SetUpdate(true);
        // The chosen card slides to anchored x 0 while scaling to 1; PushedEndFocusSkill later
        // hides the param group because m_CurrentReward is Param.
        m_ParamUpCard[_no].GetComponent<RectTransform>().DOAnchorPosX(0, 0.5f).SetUpdate(true);

    }    

    /// <summary>
    /// Idle state with no behaviour; the button handlers enter it to stop reacting to further
    /// presses.
    /// </summary>
    public class StateResultNone : State<UiDiveResult>
    {
        public StateResultNone(UiDiveResult owner) : base(owner)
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
    /// Entering starts the text zoom, whose completion moves to LevelUp.
    /// </summary>
    public class StateResultStart : State<UiDiveResult>
    {
        public StateResultStart(UiDiveResult owner) : base(owner)
        {
        }

        public override void Enter()
        {
            Owner.VisibleText();
        }

        public override void Execute()
        {
            
        }

        public override void Exit()
        {
        }
    }
    public class StateLevelUp : State<UiDiveResult>
    {
        /// <summary>
        /// Reset in Enter so the squash runs once per visit to this state.
        /// </summary>
        bool m_Squashed;

        public StateLevelUp(UiDiveResult owner) : base(owner)
        {
        }

        public override void Enter()
        {
            m_Squashed = false;
            // Without a level-up there is no banner and no reward, so the flow goes straight to
            // SelectButton and the return skips the banner setup.
            if(!DiveManager.I.LevelUp)
            {
                Owner.ChangeState(State.SelectButton);
                return;
                
            }
            
            Owner.m_LevelUpObj.transform.localScale = Vector2.zero;
        
            // The banner pops from zero to full scale with a bounce before the squash in Execute.
            Owner.m_LevelUpObj.transform.DOScale(Vector2.one , 0.5f).SetEase(Ease.OutBounce).SetUpdate(true);
        }

        public override void Execute()
        {
            // Once StateTimer passes 1.5, the banner squashes flat once and its completion moves
            // to GetReward.
            if(!m_Squashed && Owner.StateTimer > 1.5f)
            {
                m_Squashed = true;
                Owner.m_LevelUpObj.transform.DOScaleX(2f , 0.2f).SetEase(Ease.OutBounce).SetUpdate(true);
                Owner.m_LevelUpObj.transform.DOScaleY(0f , 0.2f).SetEase(Ease.OutBounce).SetUpdate(true)
                    .OnComplete(()=>{
                        Owner.ChangeState(State.GetReward);
                });
            }
        }

        public override void Exit()
        {
        }
    }
    /// <summary>
    /// Entering chooses the level-up reward and shows its cards, or moves to SelectButton when
    /// nothing can be offered.
    /// </summary>
    public class StateResultGetSkill : State<UiDiveResult>
    {
        public StateResultGetSkill(UiDiveResult owner) : base(owner)
        {
        }

        public override void Enter()
        {
            Owner.SetRewardAndStart();
        }

        public override void Execute()
        {

        }

        public override void Exit()
        {
        }
    }
    /// <summary>
    /// Entering either pops up the action buttons or hands over to the first-clear tutorial.
    /// </summary>
    public class StateResultSelectButton : State<UiDiveResult>
    {
        public StateResultSelectButton(UiDiveResult owner) : base(owner)
        {
        }

        public override void Enter()
        {
            Owner.VisibleActButtons();
        }

        public override void Execute()
        {

        }

        public override void Exit()
        {
        }
    }
    /// <summary>
    /// Entering switches the dive tutorial UI to its first-clear stage; BackFromTuto leaves this
    /// state for SelectButton.
    /// </summary>
    public class StateResultTutoFirstClear : State<UiDiveResult>
    {
        public StateResultTutoFirstClear(UiDiveResult owner) : base(owner)
        {
        }

        public override void Enter()
        {
            DiveTutorialUi.I.ChangeState(DiveTutorialUi.State.FirstClearStage);
        }

        public override void Execute()
        {

        }

        public override void Exit()
        {

        }
    }

}
