/*
 * Runs the memory machine panel, which spends three saved memory pools (talent, skill and item) to
 * rebuild the first dead character slot. SetMemoryMachine loads the pools into a working copy and
 * clears the per-type counters and lamps. In Wait, the add and minus buttons move a fixed cost
 * between the working copy and those counters. Dragging the lever to its bottom calls PulledLever,
 * which rolls a hire type, skills and items, saves the new character and the remaining pools,
 * fills the result widgets and enters ResultAnim. ResultAnim plays the reveal and ends in state
 * end, from which EndMachine may close the panel.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


public class UiMemoryMachine : StateObjectBase<UiMemoryMachine, UiMemoryMachine.State>
{
    /// <summary>
    /// Modes of the panel. Button and lever handlers act only in the modes they check for, so the
    /// current mode decides which input is accepted.
    /// </summary>
    public enum State
    {
        None,
        Wait,
        ResultAnim,
        Tutorial,

        /// <summary>
        /// Entered once the result animation finishes. Like Wait, it lets EndMachine close the
        /// panel.
        /// </summary>
        end,
    }

    /// <summary>
    /// Working copy of the saved memory pools, loaded in SetMemoryMachine: index 0 is talent, 1 is
    /// skill and 2 is item. It is written back to save data only in PulledLever.
    /// </summary>
    int[] m_TempMemory = new int[3];

    /// <summary>
    /// Cost units queued per memory type, using the same indexes as m_TempMemory.
    /// PushedAddMemoryButton caps each entry at 4, and PulledLever reads each entry as the number
    /// of rolls for that type.
    /// </summary>
    int[] m_AddedMemory = new int[3];

    /// <summary>
    /// Character slot to rebuild. When no character is dead this is DeepleNo.NONE and the lever
    /// object is hidden.
    /// </summary>
    DeepleNo m_GetDeepleNo;

    [SerializeField]
    Text m_NameText;

    [SerializeField]
    GameObject m_DeepleRoot;

    [SerializeField]
    RectTransform m_TalentRect;

    [SerializeField]
    RectTransform m_SkillRect;

    [SerializeField]
    RectTransform m_ItemRect;

    [SerializeField]
    RectTransform m_LeverRect;

    [SerializeField]
    Image m_CancelFilter;

    [SerializeField]
    Transform m_MachineTransf;

    [SerializeField]
    GameObject m_LeverObj;

    [SerializeField]
    Transform m_DeepleImageTrans;

    /// <summary>
    /// One image per DEEPLE_LOOKS_ELEMENT value, because PulledLever indexes this array by that
    /// enum's member count.
    /// </summary>
    [SerializeField]
    Image[] m_DeepleImage = new Image[4];

    /// <summary>
    /// Talent name slots. Slots past the new character's talent count are hidden.
    /// </summary>
    [SerializeField]
    Text[] m_TalentText = new Text[5];



    [SerializeField]
    Image[] m_SkillImage = new Image[4];

    [SerializeField]
    Image[] m_ItemImage = new Image[4];

    /// <summary>
    /// One lamp row per memory type, indexed like m_AddedMemory. Each row shows that type's queued
    /// count.
    /// </summary>
    [SerializeField]
    MemoryLampGroup[] m_LampGruop = new MemoryLampGroup[3];

    [SerializeField]
    RectTransform m_CanvasRect;

    [SerializeField]
    Camera m_UiCam;

    /// <summary>
    /// Lowest anchored y of the lever. OnDrag clamps the lever between this value and the rest y,
    /// and a pull fires within 10 units of it.
    /// </summary>
    [SerializeField]
    float m_LeverDownMaxPos;

    public GameObject m_TutoMainObj;

    public CanvasGroup m_TutoMainCanvas;

    /// <summary>
    /// Rest position of the lever, recorded in Awake. Drags and return tweens use it as their
    /// target.
    /// </summary>
    Vector2 m_LeverBasePos = Vector2.zero;


    public static UiMemoryMachine I { get; private set; } = null;
    
    private void Awake()
    {
        // A second instance removes only this component and keeps the first instance as I.
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;

        // States are added in the same order as the State enum members: None, Wait, ResultAnim,
        // Tutorial, end.
        stateList.Add(new StateMemoryMachineNone(this));
        stateList.Add(new StateMemoryMachineWait(this));
        stateList.Add(new StateMemoryMachineResultAnim(this));
        stateList.Add(new StateMemoryMachineTuto(this));
        stateList.Add(new StateMemoryMachineEnd(this));
        stateMachine = new StateMachine<UiMemoryMachine>();

        // Read before any tween or drag has moved the lever, so it holds the layout position.
        m_LeverBasePos = m_LeverRect.anchoredPosition;

        ChangeState(State.None);
    }

    public void SetMemoryMachine()
    {
        // Reloading from save data throws away any queued adjustments that were never committed by
        // a lever pull.
        m_TempMemory[0] = LocalDataMgr.I.m_GameData.m_MemoryTalent;
        m_TempMemory[1] = LocalDataMgr.I.m_GameData.m_MemorySkill;
        m_TempMemory[2] = LocalDataMgr.I.m_GameData.m_MemoryItem;

        for (int i = 0; i < m_AddedMemory.Length; i++)
        {
            m_AddedMemory[i] = 0;
        }

        
        m_DeepleRoot.SetActive(false);
        m_TalentRect.gameObject.SetActive(false);
        m_SkillRect.gameObject.SetActive(false);
        m_ItemRect.gameObject.SetActive(false);

        for (int i = 0; i < m_LampGruop.Length; i++)
        {
            m_LampGruop[i].SetLamp(0);
        }

        // The lever is shown only when a dead slot exists. With DeepleNo.NONE it is hidden, so the
        // machine can be opened but no rebuild can be pulled.
        m_GetDeepleNo = GameArchive.I.GetDeadDeepleNoFirst();
        if (m_GetDeepleNo == DeepleNo.NONE)
        {
            m_LeverObj.SetActive(false);
        }else
        {
            m_LeverObj.SetActive(true);
        }
    }

    /// <summary>
    /// メモリマシンを開く
    /// </summary>
    public void OpenMachine()
    {
        // The panel starts at zero scale and the filter starts fully transparent, so both tweens
        // grow and fade in together over 0.3 seconds. SetUpdate(true) makes them ignore the time
        // scale.
        m_MachineTransf.transform.localScale = Vector2.zero;
        m_CancelFilter.color = new Vector4(0, 0, 0, 0);
        m_CancelFilter.enabled = true;
        m_CancelFilter.DOFade(0.8f, 0.3f).SetUpdate(true);
        m_MachineTransf.DOScale(1.0f, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            // Wait or Tutorial is set only when the scale-in finishes. Handlers that require Wait
            // ignore presses during the opening.
            if (!LocalDataMgr.I.m_TutorialData.m_MemoryMachine)
            {
                ChangeState(State.Tutorial);
            }
            else
            {
                ChangeState(State.Wait);
            }  
        });     
        
    }

    /// <summary>
    /// メモリマシンを終了ボタン
    /// </summary>
    public void EndMachine()
    {
        // Closing is refused during ResultAnim and Tutorial. This keeps a reveal or the tutorial
        // from being cut off.
        if (IsCurrentState(State.Wait) || IsCurrentState(State.end))
        {
            SoundMgr.I.PlaySe(SeType.MemoryMachineClose);
            ChangeState(State.None);
            BaseMainFlow.I.BaseUi.m_UiBaseStats.SetAllStats();
            m_CancelFilter.DOFade(0, 0.3f).SetUpdate(true).OnComplete(() => { m_CancelFilter.enabled = false; });
            m_MachineTransf.DOScale(0f, 0.3f).SetUpdate(true).OnComplete(() =>
            {
                // The base flow returns to Wait only after the scale-out completes.
                BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
            });
        }
    }

    /// <summary>
    /// メモリ追加ボタンを押したら
    /// </summary>
    /// <param name="_btnNo">メモリタイプ</param>
    public void PushedAddMemoryButton(int _btnNo)
    {
        if (!IsCurrentState(State.Wait)) return;

        // Each type takes at most four units, which matches the four default skill and item image
        // slots.
        if(m_AddedMemory[_btnNo] >= 4)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }

        // A unit is accepted only if the working pool still covers the cost. For example, with a
        // pool of 2×cost, two adds leave 0 and a third press is refused.
        if(m_TempMemory[_btnNo] < CommonDefine.CostMemoryForMachine)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_AddMemory);
        m_AddedMemory[_btnNo]++;
        m_LampGruop[_btnNo].SetLamp(m_AddedMemory[_btnNo]);

        m_TempMemory[_btnNo] -= CommonDefine.CostMemoryForMachine;
        // Shows the reduced working pools. Save data itself is unchanged until a pull.
        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetTempMemory(m_TempMemory);
    }

    /// <summary>
    /// メモリ減らすボタンを押したら
    /// </summary>
    /// <param name="_btnNo">メモリタイプ</param>
    public void PushedMinusMemoryButton(int _btnNo)
    {
        if (!IsCurrentState(State.Wait)) return;

        // Refuses the press when nothing is queued, so the refund can never raise a pool above its
        // loaded value.
        if (m_AddedMemory[_btnNo] <= 0)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Cancel);
        m_AddedMemory[_btnNo]--;
        m_LampGruop[_btnNo].SetLamp(m_AddedMemory[_btnNo]);

        // Refunds exactly one unit's cost, which undoes one add.
        m_TempMemory[_btnNo] += CommonDefine.CostMemoryForMachine;
        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetTempMemory(m_TempMemory);
    }

    /// <summary>
    /// レバーを押している時
    /// </summary>
    public void OnDrag()
    {
        if (!IsCurrentState(State.Wait)) return;
        // Stops any running return tween from EndDrag or StartResultAnim, so that tween does not
        // fight the drag.
        m_LeverRect.DOKill();
        Vector3 mousePos = Input.mousePosition;
        Vector2 localMousePos = Vector2.zero;
        // Converts the pointer into canvas-local coordinates. The lever is then locked to its rest
        // x and moves only vertically.
        RectTransformUtility.ScreenPointToLocalPointInRectangle(m_CanvasRect, mousePos, m_UiCam, out localMousePos);
        localMousePos.x = m_LeverBasePos.x;
        localMousePos.y = Mathf.Clamp(localMousePos.y, m_LeverDownMaxPos, m_LeverBasePos.y);
        m_LeverRect.anchoredPosition = localMousePos;
        // Fires near the bottom of the travel. For example, with a bottom of -200, a pointer at
        // -195 gives -195 ≤ -190 and pulls. After a successful pull the state is no longer Wait,
        // so further drag calls return early.
        if (m_LeverRect.anchoredPosition.y <= m_LeverDownMaxPos + 10.0f)
        {
            PulledLever();
        }
    }

    /// <summary>
    /// レバーを離したら
    /// </summary>
    public void EndDrag()
    {
        if (!IsCurrentState(State.Wait)) return;
        // Eases the lever back to rest over one second. OnDrag kills this tween if a new drag
        // starts.
        m_LeverRect.DOAnchorPos(m_LeverBasePos, 1.0f).SetUpdate(true);
    }

    /// <summary>
    /// レバーを引く演出
    /// </summary>
    public void PulledLever()
    {
        if (!IsCurrentState(State.Wait)) return;
        // At least one talent unit is required. Without one, the pull does nothing and the panel
        // stays in Wait.
        if (m_AddedMemory[(int)DiveMemoryType.Talent] <= 0)
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.PulledLever);
        SoundMgr.I.PlaySe(SeType.MemoryResult);
        //ここで結果を出す
        //=============================================
        DeepleParamater newParamater = new DeepleParamater();
        BackPack newBackpack = new BackPack();

        //採用タイプ
        HIRE_TYPE getHireType = CommonDefine.SelectHireTypeArray[CommonDefine.SelectHireTypeArray.Length - 1];
        float[] probabilityTable = CommonDefine.MemoryMachineHireTypeRateBase; //確率テーブル
       for (int i = 0; i < probabilityTable.Length; i++)
        {
            // Raises entry i by talent units × AddHireTypeRateMemoryMachine × i, so later entries
            // gain more. For example, with 2 talent units and a rate of 1, the entries gain 0, 2
            // and 4.
            probabilityTable[i] = probabilityTable[i] + m_AddedMemory[0] * CommonDefine.AddHireTypeRateMemoryMachine * i;
        }

        //乱数で判定
        float probability = 0.0f;
        // Cumulative pick: the first entry whose running sum exceeds the roll wins. With rates 60,
        // 30 and 10 and a roll of 75, the sums are 60 and then 90, so index 1 is chosen. If the
        // sums never exceed the roll, the last hire type set above is kept.
        float roll = Random.Range(0.0f, 100.0f);
        for (int i = 0; i < CommonDefine.MemoryMachineHireTypeRateBase.Length; i++)
        {  
            probability += probabilityTable[i];
            if (roll < probability)
            {
                getHireType = CommonDefine.SelectHireTypeArray[i];
                Debug.Log(getHireType + "が当たりました！");
                break;
            }
        }
        //ランダムでデープルを生成
        newParamater = BaseHireFlow.I.GetRandomDeepleParam(getHireType, true);
        // The body look is always replaced with the robot body.
        newParamater.m_LooksArray[(int)DEEPLE_LOOKS_ELEMENT.Body] = DeepleDefine.RobotBodyNo;



        if (newParamater.BaseParam.AddBackPackSlot != 0)
        {
            newBackpack.m_MaxSlot += newParamater.BaseParam.AddBackPackSlot;
        }

        List<SkillStruct> addedSkillList = new List<SkillStruct>();
        List<int> getAbleSkillList = MasterData.I.GetSkillListFromSkillMasterLevel();
        // Skills the new character already has at max level are removed from the pool, so a roll
        // cannot raise them past their maximum.
        for(int i = 0; i < newParamater.m_LearnedSkillList.Count; i++)
        {
            int skillLv = newParamater.m_LearnedSkillList[i].level;
            int maxLv = MasterData.I.GetSkillMaxLvFromId(newParamater.m_LearnedSkillList[i].id);
            if(skillLv >= maxLv)
            {
                if (getAbleSkillList.Contains(newParamater.m_LearnedSkillList[i].id))
                {
                    getAbleSkillList.Remove(newParamater.m_LearnedSkillList[i].id);
                }
            }

        }
        // One roll per queued skill unit. A skill already learned gains a level, and a new skill
        // is added at level 1 and the list is re-sorted by id. Each picked id leaves the pool, so
        // no skill is picked twice in one pull. Units beyond the pool size grant nothing, but
        // their cost is still spent.
        for (int i = 0; i < m_AddedMemory[(int)DiveMemoryType.Skill]; i++)
        {
            if (getAbleSkillList.Count > 0)
            {
                SkillStruct newLearnSkill = new SkillStruct(getAbleSkillList[Random.Range(0, getAbleSkillList.Count)], 1);
                addedSkillList.Add(newLearnSkill);
                bool isNewSkill = true;
                for (int j = 0; j < newParamater.m_LearnedSkillList.Count; j++)
                {
                    if (newParamater.m_LearnedSkillList[j].id == newLearnSkill.id)
                    {
                        isNewSkill = false;
                        newParamater.m_LearnedSkillList[j].level += 1;
                        break;
                    }
                }
                if (isNewSkill)
                {
                    newParamater.m_LearnedSkillList.Add(newLearnSkill);

                    newParamater.m_LearnedSkillList.Sort((a, b) => a.id - b.id);

                }
                getAbleSkillList.Remove(newLearnSkill.id);
            }
        }

        List<uint> getableItemList = new List<uint>();
        // The item pool covers ids 1 through Count-1, minus backpack items and dive consumables.
        for (uint i = 1; i < MasterData.I.GetAllItemParam().param.Count; i++)
        {
            if (MasterData.I.GetItemParamFromId(i).ItemType == (int)ITEM_TYPE.BackPack)
            {
                continue;
            }else if(MasterData.I.GetItemParamFromId(i).ItemType == (int)ITEM_TYPE.ConsumeDive)
            {
                continue;
            }
            getableItemList.Add(i);
            
        }
        // One item of quantity 1 per queued item unit. Picked ids stay in the pool, so repeats are
        // possible.
        for (int i = 0; i < m_AddedMemory[(int)DiveMemoryType.Item]; i++)
        {
            uint randomItemNo = getableItemList[Random.Range(0, getableItemList.Count)];

            newBackpack.m_ItemList.Add(new BackpackElement(randomItemNo, 1));

        }

        //============================================


        LocalDataMgr.I.m_GameData.m_MemoryTalent = m_TempMemory[(int)DiveMemoryType.Talent];
        LocalDataMgr.I.m_GameData.m_MemorySkill = m_TempMemory[(int)DiveMemoryType.Skill];
        LocalDataMgr.I.m_GameData.m_MemoryItem = m_TempMemory[(int)DiveMemoryType.Item];

        // The new parameters and backpack replace the dead slot's data. Then both the game data
        // and that slot's character data are saved.
        GameArchive.I.SetDeepleParamater(m_GetDeepleNo, newParamater);
        GameArchive.I.SetDeepleBackpack(m_GetDeepleNo, newBackpack);
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        
        LocalDataMgr.I.SaveDeepleData(m_GetDeepleNo, true, true);
        //結果を表示する
        //================================================================
        BaseMainFlow.I.BaseUi.BaseDeeples[(int)m_GetDeepleNo - 1].SetDeepleInfo(newParamater);
        BaseMainFlow.I.BaseUi.m_DeepleButton[(int)m_GetDeepleNo - 1].SetDeepleButton(newParamater);


        for (int i = 0; i < System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length; i++)
        {
            m_DeepleImage[i].sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath((DEEPLE_LOOKS_ELEMENT)i, newParamater.m_LooksArray[i]));
        }

        m_NameText.text = newParamater.m_Name;
        // Names are taken from master data in the region's language. A talent with no master entry
        // leaves its text slot as it was.
        for(int i = 0; i < m_TalentText.Length; i++)
        {
            if(i < newParamater.m_TalentList.Count)
            {
                string talentName = string.Empty;
                Entity_TalentParam.Param param = MasterData.I.GetTalentParamFromId(newParamater.m_TalentList[i]);
                if(param != null)
                {
                    if (GameArchive.I.RegionCode == REGION.JAPANESE)
                    {
                        talentName = param.NameJp;
                    }
                    else
                    {
                        talentName = param.NameEn;
                    }

                    m_TalentText[i].text = talentName;
                    m_TalentText[i].gameObject.SetActive(true);
                }

            }else
            {
                m_TalentText[i].gameObject.SetActive(false);
            }
            
        }
        // Only skills gained in this pull are shown, not the full learned list.
        for(int i = 0; i < m_SkillImage.Length; i++)
        {
            if(i < addedSkillList.Count)
            {
                m_SkillImage[i].sprite = SkillDefine.GetSkillSprite(addedSkillList[i].id);
                m_SkillImage[i].gameObject.SetActive(true);
            }else
            {
                m_SkillImage[i].gameObject.SetActive(false);
            }
        }

        for (int i = 0; i < m_ItemImage.Length; i++)
        {
            if (i < newBackpack.m_ItemList.Count)
            {
                m_ItemImage[i].sprite = ItemDefine.GetItemIconSprite(newBackpack.m_ItemList[i].ItemId);
                m_ItemImage[i].gameObject.SetActive(true);
            }
            else
            {
                m_ItemImage[i].gameObject.SetActive(false);
            }
        }

        //=============================================================
        ChangeState(State.ResultAnim);
        

    }

    /// <summary>
    /// 恒例アニメーション開始
    /// </summary>
    public void StartResultAnim()
    {
        m_LeverRect.DOAnchorPos(m_LeverBasePos, 1.0f).SetUpdate(true);
        // The character root starts stretched tenfold on x and bounces back to normal width.
        m_DeepleRoot.transform.localScale = new Vector3(10.0f, 1.0f, 1.0f);
        Vector2 newAncPos = m_TalentRect.anchoredPosition;
        // The talent panel starts above at y 400, the skill panel to the right at x 550, and the
        // item panel to the left at x -550. Each slides to 0.
        newAncPos.y = 400.0f;
        m_TalentRect.anchoredPosition = newAncPos;
        newAncPos = m_SkillRect.anchoredPosition;
        newAncPos.x = 550.0f;
        m_SkillRect.anchoredPosition = newAncPos;

        newAncPos = m_ItemRect.anchoredPosition;
        newAncPos.x = -550.0f;
        m_ItemRect.anchoredPosition = newAncPos;

        m_DeepleRoot.SetActive(true);
        m_TalentRect.gameObject.SetActive(true);
        m_SkillRect.gameObject.SetActive(true);
        m_ItemRect.gameObject.SetActive(true);

        
        // The steps run one after another: 1 second, then three steps of 0.5 seconds, for 2.5
        // seconds in total. The state end, which allows closing, is set only at the finish.
        Sequence seq = DOTween.Sequence()
            .Append(
                m_DeepleRoot.transform.DOScaleX(1.0f, 1.0f).SetEase(Ease.OutBounce).SetUpdate(true)
                )
           .Append(
               m_TalentRect.DOAnchorPosY(0.0f, 0.5f).SetUpdate(true)
            )
            .Append(
               m_SkillRect.DOAnchorPosX(0.0f, 0.5f).SetUpdate(true)
            )
            .Append(
               m_ItemRect.DOAnchorPosX(0.0f, 0.5f).SetUpdate(true)
            );
        seq.Play().OnComplete(() => ChangeState(State.end));

    }

    /// <summary>
    /// チュートリアル閉じる
    /// </summary>
    public void CloseTuto()
    {
        if (!IsCurrentState(State.Tutorial)) return;

        // Leaving Tutorial runs the tutorial state's Exit, which hides the overlay and saves the
        // tutorial flag.
        ChangeState(State.Wait);
    }
}

public class StateMemoryMachineNone : State<UiMemoryMachine>
{
    public StateMemoryMachineNone(UiMemoryMachine owner)
        : base(owner)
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
public class StateMemoryMachineWait : State<UiMemoryMachine>
{
    public StateMemoryMachineWait(UiMemoryMachine owner)
        : base(owner)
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
public class StateMemoryMachineResultAnim : State<UiMemoryMachine>
{
    public StateMemoryMachineResultAnim(UiMemoryMachine owner)
        : base(owner)
    {

    }
    public override void Enter()
    {
       // The reveal starts as soon as this state is entered.
       Owner.StartResultAnim();
    }
    public override void Execute()
    {



    }

    public override void Exit()
    {

    }

}
public class StateMemoryMachineTuto : State<UiMemoryMachine>
{
    public StateMemoryMachineTuto(UiMemoryMachine owner)
        : base(owner)
    {

    }
    public override void Enter()
    {
        Owner.m_TutoMainObj.SetActive(true);
        Owner.m_TutoMainCanvas.DOFade(1.0f, 0.3f).SetUpdate(true);
    }
    public override void Execute()
    {
        
        
    }

    /// <summary>
    /// The tutorial is marked as seen and saved only after the fade-out ends. From then on,
    /// OpenMachine goes straight to Wait.
    /// </summary>
    public override void Exit()
    {
        Owner.m_TutoMainCanvas.DOFade(0.0f, 0.3f).SetUpdate(true).OnComplete(() =>
        {
            LocalDataMgr.I.m_TutorialData.m_MemoryMachine = true;
            LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);
            Owner.m_TutoMainObj.SetActive(false);
        });
    }

}
public class StateMemoryMachineEnd : State<UiMemoryMachine>
{
    public StateMemoryMachineEnd(UiMemoryMachine owner)
        : base(owner)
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
