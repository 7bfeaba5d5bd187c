/*
 * Builds and runs a reward screen that grants randomly rolled rewards in a row of boxes.
 * SetReachReward rolls a weighted reward type for each slot, turns it into a concrete value with
 * GenerateRewardValue, spawns one box per reward, grants and saves the normal rewards at once,
 * then plays the intro, which reveals the boxes and ends in the Open state. The first
 * m_NormalRewardNum entries of m_ResultRewardData and m_RewardBoxList are normal rewards; the rest
 * stay locked until a rewarded ad succeeds, when AfterWatchedVideo unlocks and grants them.
 * PushedOpenReward opens one box per press, shows the log line stored at the same index, and after
 * the last openable box leaves for the base camp or a boss animation.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public partial class UiReachReward : StateObjectBase<UiReachReward, UiReachReward.State> {
    [SerializeField] Image m_FilterImage = null;
    [SerializeField] GameObject m_MainPanel = null;
    [SerializeField] CanvasGroup m_CanvasG = null;
    [SerializeField] Transform m_TitleTextTransf = null;
    [SerializeField] CanvasGroup m_ButtonsCanvas = null;
    [SerializeField] GameObject m_WatchButton = null;
    [SerializeField] GameObject m_BoxBase = null;
    [SerializeField] Transform m_BoxParent = null;
    [SerializeField] GameObject m_CommonEffect = null;
    [SerializeField] GameObject m_RareEffect = null;
    [SerializeField] GameObject m_SRareEffect = null;
    [SerializeField] GameObject m_SSRareEffect = null;
    [SerializeField] Sprite m_SpriteArmor = null;
    [SerializeField] Sprite m_SpriteCrystal = null;
    [SerializeField] Sprite m_SpriteStorage = null;
    [SerializeField] Sprite m_SpriteRescue = null;
    [SerializeField] Sprite m_SpriteDep = null;
    [SerializeField] Text m_OpenButtonText = null;
    [SerializeField] Text m_LogText = null;

    int m_NormalRewardNum = 0;
    int m_WatchRewardNum = 0;
    REACH_REWARD m_CurrentReward = REACH_REWARD.CommonItem;
    bool m_AlreadyRescue = false;
    bool m_AlreadyArmor = false;
    /// <summary>
    /// Index of the next box PushedOpenReward opens; it also picks the matching entry in m_Logs.
    /// </summary>
    int m_OpenBoxIndex = 0;
    /// <summary>
    /// Set by the ad reward callback; it widens the openable range from the normal boxes to all
    /// boxes.
    /// </summary>
    bool m_CanOpenWatchReward = false;
    /// <summary>
    /// Count of boxes already revealed by the VisibleBox coroutine.
    /// </summary>
    int m_OpenCount = 0;

    /// <summary>
    /// One entry per box, normal rewards first, then watch rewards, in the same order as
    /// m_RewardBoxList.
    /// </summary>
    List<RewardData> m_ResultRewardData = new List<RewardData>();
    List<ReachRewardBox> m_RewardBoxList = new List<ReachRewardBox>();
    List<uint> m_CommonItemList = new List<uint>();
    List<uint> m_RareItemList = new List<uint>();
    List<uint> m_SrareItemList = new List<uint>();
    List<uint> m_SSrareItemList = new List<uint>();
    /// <summary>
    /// Log lines appended by the Action methods as rewards are granted. Normal rewards are granted
    /// first and watch rewards later, so index i normally matches box i.
    /// </summary>
    List<string> m_Logs = new List<string>();

    /// <summary>
    /// Sized by the number of DEEPLE_LOOKS_ELEMENT values; GenerateRewardValue replaces it with the
    /// lost character's looks array when a Rescue is rolled, and rescue boxes receive it.
    /// </summary>
    int[] m_RescueDeepleLooksArray = new int[System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length];

    public static UiReachReward I { get; private set; }

    /// <summary>
    /// Keeps a single instance in I; a later instance destroys only this component, not its
    /// GameObject.
    /// </summary>
    void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    void Start() {
        // The states are added in the same order as the members of the State enum.
        stateList.Add(new StateReachRewardNone(this));
        stateList.Add(new StateReachRewardInit(this));
        stateList.Add(new StateReachRewardOpen(this));
        stateList.Add(new StateReachRewardWatching(this));

        stateMachine = new StateMachine<UiReachReward>();
        ChangeState(State.None);
    }

    /// <summary>
    /// Resets all per-screen state, so a fresh set of rewards can be rolled each time this is
    /// called.
    /// </summary>
    public void SetReachReward() {
        m_ResultRewardData.Clear();
        m_RewardBoxList.Clear();
        m_CommonItemList.Clear();
        m_RareItemList.Clear();
        m_SrareItemList.Clear();
        m_SSrareItemList.Clear();
        m_Logs.Clear();
        m_AlreadyArmor = false;
        m_AlreadyRescue = false;
        m_OpenBoxIndex = 0;

        // Queries every id from 0 up to the item table's count, skips ids with no param, and files
        // each item by rarity 1 to 4; items with any other rarity never become rewards.
        for (uint i = 0; i < MasterData.I.GetAllItemParam().param.Count; i ++)
        {
            Entity_ItemParam.Param itemParam = MasterData.I.GetItemParamFromId(i);
            if(itemParam == null)
            {
                continue;
            }
            switch (itemParam.Rarity)
            {
                case 1:
                    m_CommonItemList.Add(i);
                    break;
                case 2:
                    m_RareItemList.Add(i);
                    break;
                case 3:
                    m_SrareItemList.Add(i);
                    break;
                case 4:
                    m_SSrareItemList.Add(i);
                    break;
            }
        }

        // An endless dive always uses the reward counts of layer 7, whatever the current depth.
        if(DiveManager.I.DivingPlayerParam.m_IsEndlessDive)
        {
            m_NormalRewardNum = CommonDefine.GetReachRewardNumFromLayer(7);
            m_WatchRewardNum = CommonDefine.GetWatchReachRewardNumFromLayer(7);
        }
        else
        {
            m_NormalRewardNum = CommonDefine.GetReachRewardNumFromLayer(DiveManager.I.GetDeepLayer());
            m_WatchRewardNum = CommonDefine.GetWatchReachRewardNumFromLayer(DiveManager.I.GetDeepLayer());
        }


        // Total box count. For example, 3 normal and 2 watch rewards give 5 boxes, where indices 3
        // and 4 are the watch rewards.
        int makeRewardNum = m_NormalRewardNum + m_WatchRewardNum;


        //リワードリストを作る
        List<int> useableRewardTypeIndexList = new List<int>();
        for (int i = 0; i < System.Enum.GetValues(typeof(REACH_REWARD)).Length; i ++)
        {
            useableRewardTypeIndexList.Add(i);
        }

        // On Easy every type's rate is scaled by 0.9, so the cumulative table below ends lower and
        // more rolls fall through to the Dep default.
        var difficultyRate = 1.0f;
        if(GameArchive.I.GetSelectedDeepleParam().m_MyDifficulty == DIFFICULTY.Easy)
        {
            difficultyRate = 0.9f;
        }

        for (int i = 0; i < makeRewardNum; i++)
        {
            // Dep is the fallback when the roll exceeds the cumulative total of all rates.
            m_CurrentReward = REACH_REWARD.Dep;
            int rewardValue = 1;

            // Weighted pick: rnd in 0 to 100 is compared with a running sum of rates, and the
            // first type whose sum reaches rnd wins. If the rates summed to 100, on Easy they sum
            // to 90, so a roll of 95 matches no type and stays Dep.
            float rnd = Random.Range(0, 100.0f);
            float nowPer = 0.0f;

            for (int j = 0; j < System.Enum.GetValues(typeof(REACH_REWARD)).Length; j ++)
            {
                nowPer += CommonDefine.GetReachRewardRate((REACH_REWARD)j) * difficultyRate;

                if(rnd <= nowPer)
                {
                    m_CurrentReward = (REACH_REWARD)j;
                    break;
                }
            }

            // This call may change m_CurrentReward to CommonItem when the rolled type can't be
            // granted, so the RewardData below must read m_CurrentReward after it.
            rewardValue = GenerateRewardValue(m_CurrentReward);

            m_ResultRewardData.Add(new RewardData(m_CurrentReward,rewardValue));

            // These flags are set after the value is generated, so only later slots see them; a
            // second Rescue or RepairArmor becomes a common item.
            if(m_CurrentReward == REACH_REWARD.Rescue)
            {
                //リワードが既出なら救出はさせない
                m_AlreadyRescue = true;
            }
            else if(m_CurrentReward == REACH_REWARD.RepairArmor)
            {
                //アーマーが既出なら repair armorはさせない
                m_AlreadyArmor = true;
            }
        }

        //リワード報酬ボックスを作成
        for (int i = 0; i < makeRewardNum; i++)
        {
            // worldPositionStays false keeps the prefab's local layout under m_BoxParent.
            GameObject newBoxObj = Instantiate(m_BoxBase, m_BoxParent,false);
            ReachRewardBox newBox = newBoxObj.GetComponent<ReachRewardBox>();

            REACH_REWARD rwType = m_ResultRewardData[i].m_RewardType;

            bool isWatchedReward = i >= m_NormalRewardNum ? true : false;

            GameObject effectObj = null;
            // The effect shows the tier; CommonItem and Dep fall to the default common effect.
            switch (rwType)
            {
                default:
                    effectObj = m_CommonEffect;
                    break;
            case REACH_REWARD.RareItem:
                effectObj = m_RareEffect;
                break;
            case REACH_REWARD.SrareItem:
            case REACH_REWARD.Crystal:
            case REACH_REWARD.Skill:
            case REACH_REWARD.StorageSizeUp:
            case REACH_REWARD.RepairArmor:
                effectObj = m_SRareEffect;
                break;
            case REACH_REWARD.SSrareItem:
            case REACH_REWARD.Rescue:
                effectObj = m_SSRareEffect;
                break;
            }
            Sprite rewardIcon = null;
            // For item types the reward value is the item id and for Skill it is the skill id, so
            // both look up their own icon; the other types use fixed sprites.
            switch (rwType)
            {
                case REACH_REWARD.CommonItem:
                case REACH_REWARD.RareItem:
                case REACH_REWARD.SrareItem:
                case REACH_REWARD.SSrareItem:
                    rewardIcon = ItemDefine.GetItemIconSprite((uint)m_ResultRewardData[i].m_RewardValue);
                    break;
                case REACH_REWARD.Crystal:
                    rewardIcon = m_SpriteCrystal;
                    break;
                case REACH_REWARD.StorageSizeUp:
                    rewardIcon = m_SpriteStorage;
                    break;
                case REACH_REWARD.RepairArmor:
                    rewardIcon = m_SpriteArmor;
                    break;
                case REACH_REWARD.Skill:
                    rewardIcon = SkillDefine.GetSkillSprite(m_ResultRewardData[i].m_RewardValue);
                    break;
            case REACH_REWARD.Rescue:
                    rewardIcon = m_SpriteRescue;
                    break;
            case REACH_REWARD.Dep:
                    rewardIcon = m_SpriteDep;
                    break;
            }

            // Only instances that carry a ReachRewardBox are configured and added to the list.
            if (newBox)
            {
                bool openWaitFlag = false;
                // Boxes from m_NormalRewardNum onward are the watch rewards and start in the
                // waiting, locked state.
                if(i >= m_NormalRewardNum)
                {
                    openWaitFlag = true;
                    
                }
                newBox.SetBox(rwType, rewardIcon, effectObj, openWaitFlag);
                if(rwType == REACH_REWARD.Rescue)
                {
                    newBox.SetLostDeepleLooks(m_RescueDeepleLooksArray);
                }
                if(rwType == REACH_REWARD.Dep)
                {
                    // Dep boxes show the amount rolled.
                    newBox.SetValueText(m_ResultRewardData[i].m_RewardValue);
                }
                m_RewardBoxList.Add(newBox);
            }
        }

        //リワードを即座に反映
        DoReachReward();

        // Init blocks both buttons during the intro; IntroReachReward switches to Open when its
        // animation ends.
        ChangeState(State.Init);
        IntroReachReward();
    }

    /// <summary>
    /// Returns the value for a rolled type: an item id for item types, a Dep amount, 1 for Crystal
    /// and StorageSizeUp, the missing armor durability, 0 for Rescue, or a skill id. When the type
    /// can't be granted, it sets m_CurrentReward to CommonItem and returns a random common item id
    /// instead.
    /// </summary>
    int GenerateRewardValue(REACH_REWARD _type)
    {
        int rewardValue = 0;
        bool isInvalid = false;

        DeepleParamater dParam = GameArchive.I.GetSelectedDeepleParam();

        switch (_type)
        {
            case REACH_REWARD.Dep:
                rewardValue = CommonDefine.GetReachRewardDepValue();
                break;
            case REACH_REWARD.CommonItem:
                rewardValue = (int)m_CommonItemList[Random.Range(0, m_CommonItemList.Count)];
                break;
            case REACH_REWARD.RareItem:
                rewardValue = (int)m_RareItemList[Random.Range(0, m_RareItemList.Count)];
                break;
            case REACH_REWARD.SrareItem:
                rewardValue = (int)m_SrareItemList[Random.Range(0, m_SrareItemList.Count)];
                break;
            case REACH_REWARD.SSrareItem:
                rewardValue = (int)m_SSrareItemList[Random.Range(0, m_SSrareItemList.Count)];
                break;
            case REACH_REWARD.Crystal:
                rewardValue = 1;
                break;
            case REACH_REWARD.StorageSizeUp:
                // Storage already at the slot cap makes a size-up useless, so it is swapped for a
                // common item.
                if (StorageMgr.I.MyStaroge.m_MaxNum >= CommonDefine.STORAGE_SLOT_MAX)
                {
                    isInvalid = true;
                }
                rewardValue = 1;
                break;
            case REACH_REWARD.RepairArmor:
                if (m_AlreadyArmor)
                {
                    isInvalid = true;
                }
                else
                {
                    ArmorData armorData = dParam.m_ArmorData;
                    // Full armor can't be repaired. Otherwise the value is the missing durability,
                    // for example max 100 and current 70 give 30.
                    if (armorData.m_DurabilityMax == armorData.m_Durability)
                    {
                        isInvalid = true;
                    }
                    else
                    {
                        rewardValue = armorData.m_DurabilityMax - armorData.m_Durability;
                    }
                }
                break;
            case REACH_REWARD.Rescue:
                // Rescue needs a lost character and is granted at most once per screen; the lost
                // character's looks are captured for the box.
                if (GameArchive.I.LostDeepleNo == DeepleNo.NONE || m_AlreadyRescue)
                {
                    isInvalid = true;
                }
                else
                {
                    DeepleParamater lostDeepleParam = GameArchive.I.GetLostDeepleParamater();
                    if (lostDeepleParam != null)
                    {
                        m_RescueDeepleLooksArray = lostDeepleParam.m_LooksArray;
                    }
                } 
                rewardValue = 0;
                break;
            case REACH_REWARD.Skill:
                List<int> unlockableSkillList = new List<int>();
                // Candidates are the unlock skills of skill-master levels above the base camp's
                // current level. For example, level 2 with 5 levels in the table gives levels 3
                // and 4; at level 4 or higher nothing is left and the reward is invalid.
                if (LocalDataMgr.I.m_BaseCampData.m_LevelSkillMaster + 1 >= MasterData.I.GetAllSkillMasterParam().param.Count)
                {
                    isInvalid = true;
                }
                else
                {
                    for (int i = LocalDataMgr.I.m_BaseCampData.m_LevelSkillMaster + 1; i < MasterData.I.GetAllSkillMasterParam().param.Count; i++)
                    {
                        unlockableSkillList.Add(MasterData.I.GetSkillMasterParamFromLevel(i).UnlockSkillId);
                    }

                    // Learned skills already at their max level are removed from the candidates.
                    for (int i = 0; i < dParam.m_LearnedSkillList.Count; i++)
                    {
                        if (unlockableSkillList.Contains(dParam.m_LearnedSkillList[i].id))
                        {
                            int nowLevel = dParam.m_LearnedSkillList[i].level;
                            int maxLevel = MasterData.I.GetSkillParamFromId(dParam.m_LearnedSkillList[i].id).Max_Lv;
                            if (nowLevel >= maxLevel)
                            {
                                unlockableSkillList.Remove(dParam.m_LearnedSkillList[i].id);
                            }
                        }
                    }


                    if (unlockableSkillList.Count <= 0)
                    {
                        isInvalid = true;
                    }
                    else
                    {
                        rewardValue = unlockableSkillList[Random.Range(0, unlockableSkillList.Count)];
                        // This break leaves the switch just as the one after the else does.
                        break;
                    }
                }
                break;
        }

        if (isInvalid)
        {
            m_CurrentReward = REACH_REWARD.CommonItem;
            rewardValue = (int)m_CommonItemList[Random.Range(0, m_CommonItemList.Count)];
        }

        return rewardValue;
    }

    /// <summary>
    /// リワード獲得後のセーブ
    /// </summary>
    void SaveAfterReward()
    {
        StorageMgr.I.SortStorageItem();
        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo);
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
    }

    /// <summary>
    /// Tweens use SetUpdate(true) so they run independent of Time.timeScale. The title scales in,
    /// then punches in a loop while boxes are revealed; after 0.2 seconds per box the buttons fade
    /// in and the state becomes Open.
    /// </summary>
    void IntroReachReward()
    {
        SoundMgr.I.StopEnv(1.0f);
        SoundMgr.I.PlayBgm(BgmType.Reward, 1.0f, true, 0.1f);
        m_FilterImage.enabled = true;
        m_FilterImage.DOFade(0.8f, 0.3f).SetUpdate(true);
        m_TitleTextTransf.localScale = Vector3.zero;
        m_ButtonsCanvas.alpha = 0.0f;
        m_MainPanel.SetActive(true);
        SoundMgr.I.PlaySe(SeType.HideDeeple, 1.0f, 1.0f, 0.0f);
        m_TitleTextTransf.DOScale(1.0f, 2.0f).SetUpdate(true).SetEase(Ease.OutElastic).OnComplete(() => {
            m_TitleTextTransf.DOPunchScale(new Vector3(0.1f, 0.1f, 0.0f), 0.75f, 1, 1.0f).SetUpdate(true).SetLoops(-1);
            StartVisibleBox();
            float waitTime = 0.2f * (m_NormalRewardNum + m_WatchRewardNum);
            DOVirtual.DelayedCall(waitTime, () =>
            {
                m_ButtonsCanvas.DOFade(1.0f, 0.5f).SetUpdate(true).OnComplete(() =>
                {
                    //演出終了
                    ChangeState(State.Open);
                });
            });
        });
    }

    void StartVisibleBox()
    {
        m_OpenCount = 0;
        // WaitForSeconds counts scaled time, so multiplying by timeScale keeps the gap near 0.2
        // real seconds. For example, at timeScale 0.5 it waits 0.1 scaled seconds, matching the
        // 0.2 seconds per box that the intro waits for.
        StartCoroutine(VisibleBox(0.2f * Time.timeScale));
    }

    IEnumerator VisibleBox(float _time)
    {
        // Reveals every box, watch rewards included, one per interval in list order.
        while(m_OpenCount < (m_NormalRewardNum + m_WatchRewardNum))
        {
            
            yield return new WaitForSeconds(_time);
            SoundMgr.I.PlaySe(SeType.OpenBag, 1.0f, 1.0f, 0.0f);
            m_RewardBoxList[m_OpenCount].VisibleBox();
            m_OpenCount++;
        }
    }

    void DoReachReward()
    {
        // Grants only indices 0 to m_NormalRewardNum - 1; the watch range is granted by
        // DoWatchedReward.
        for (int i = 0; i < m_NormalRewardNum; i ++)
        {
            DoActionReward(m_ResultRewardData[i].m_RewardType, m_ResultRewardData[i].m_RewardValue);
        }

        SaveAfterReward();
    }

    void DoWatchedReward()
    {
        // Grants indices m_NormalRewardNum up to the total, only after a successful ad.
        for(int i = m_NormalRewardNum; i < m_NormalRewardNum + m_WatchRewardNum; i ++)
        {
            DoActionReward(m_ResultRewardData[i].m_RewardType, m_ResultRewardData[i].m_RewardValue);
        }

        SaveAfterReward();
    }

    /// <summary>
    /// Dispatches each reward type to its grant method; every grant method except a failed rescue
    /// appends one log line.
    /// </summary>
    void DoActionReward(REACH_REWARD _type,int _value)
    {
        switch (_type)
        {
            case REACH_REWARD.CommonItem:
            case REACH_REWARD.RareItem:
            case REACH_REWARD.SrareItem:
            case REACH_REWARD.SSrareItem:
                ActionGetItem(_value);
                break;
            case REACH_REWARD.Crystal:
                ActionGetCrystal(_value);
                break;
            case REACH_REWARD.RepairArmor:
                ActionRepairArmor(_value);
                break;
            case REACH_REWARD.Rescue:
                ActionRescue(_value);
                break;
            case REACH_REWARD.StorageSizeUp:
                ActionAddStorage(_value);
                break;
            case REACH_REWARD.Skill:
                ActionGetSkill(_value);
                break;
            case REACH_REWARD.Dep:
                ActionGetDep(_value);
                break;
        }
    }

    void ActionGetDep(int _value)
    {
        GameArchive.I.AddDep(_value);
        string log = string.Empty;
        // This log language test uses RegionIsJapan, while the other grant methods compare
        // RegionCode.
        if (GameArchive.I.RegionIsJapan())
        {
            log = _value.ToString() + " Depを獲得！";
        }
        else
        {
            log = "Got " + _value.ToString() + " Dep！";
        }
        m_Logs.Add(log);
    }

    //アイテムをゲットもしくは売却しDepへ
    void ActionGetItem(int _value)
    {
        Entity_ItemParam.Param itemData = MasterData.I.GetItemParamFromId((uint)_value);

        // With a free slot the item is stored as one unit; with full storage it is sold at once
        // and its SellValue is added as Dep.
        if (StorageMgr.I.MyStaroge.m_ItemList.Count < StorageMgr.I.MyStaroge.m_MaxNum)
        {
            StorageMgr.I.MyStaroge.m_ItemList.Add(new BackpackElement((uint)_value,1));
            string log = string.Empty;
            // When the item has no param the log stays empty but is still appended, so later logs
            // keep their box index.
            if(itemData != null)
            {
                if(GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    log = "アイテム " + itemData.NameJp + " を獲得！";
                }
                else
                {
                    log = "Got Item '" + itemData.NameEn + "'!";
                }
            }
            m_Logs.Add(log);
        }
        else
        {
            int sellValue = MasterData.I.GetItemParamFromId((uint)_value).SellValue;
            GameArchive.I.AddDep(sellValue);
            string log = string.Empty;
            if (itemData != null)
            {
                if (GameArchive.I.RegionCode == REGION.JAPANESE)
                {
                    log = "倉庫がいっぱい！ 報酬を売却し\n"+ sellValue + " Depを獲得！";
                }
                else
                {
                    log = "Storage is full !\n Got " + sellValue + " Dep!";
                }
            }
            m_Logs.Add(log);
        }
    }

    void ActionRepairArmor(int _value)
    {
        // Durability is set to the maximum directly rather than raised by the given amount.
        GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_Durability = GameArchive.I.GetSelectedDeepleParam().m_ArmorData.m_DurabilityMax;
        string log = string.Empty;
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            log = "アーマーの耐久値が完全回復！";
        }
        else
        {
            log = "Armor was completely repaired!";
        }
        m_Logs.Add(log);
    }

    void ActionGetCrystal(int _value)
    {
        GameArchive.I.AddCrystal(_value);
        string log = string.Empty;
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            log = "クリスタルを" + _value + "個獲得！";
        }
        else
        {
            log = "Got " + _value + " Crystal!";
        }
        m_Logs.Add(log);
    }

    void ActionRescue(int _value)
    {
        DeepleNo lostDeepleNo = GameArchive.I.LostDeepleNo;

        // Clears the lost flag and restores HP to the base HP times the rescue rate, truncated by
        // the int cast.
        if (lostDeepleNo != DeepleNo.NONE)
        {
            DeepleParamater lostDeepleParam = GameArchive.I.GetLostDeepleParamater();
            lostDeepleParam.IsLost = false;
            lostDeepleParam.m_NowHp = (int)(lostDeepleParam.BaseParam.Hp * DiveDefine.RecoveryHpInRescueRate);
            string log = string.Empty;
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                log = "奇跡！ 行方不明だった\n" + lostDeepleParam.m_Name + "が復帰しました！";
            }
            else
            {
                log = "A miracle! " + lostDeepleParam.m_Name + "\nwho was missing returned!";
            }
            m_Logs.Add(log);
        }
        else
        {
            // With no lost character this returns without adding a log line or saving.
            Debug.LogError("行方不明のDeepleがいないのに報酬が出ています");
            return;
        }

        // The rescued character is saved here because SaveAfterReward saves only the selected
        // character.
        LocalDataMgr.I.SaveDeepleData(lostDeepleNo);
    }

    void ActionAddStorage(int _value)
    {
        StorageMgr.I.MyStaroge.m_MaxNum += (uint)_value;
        // Clamps the slot count at STORAGE_SLOT_MAX.
        if (StorageMgr.I.MyStaroge.m_MaxNum > CommonDefine.STORAGE_SLOT_MAX)
        {
            StorageMgr.I.MyStaroge.m_MaxNum = CommonDefine.STORAGE_SLOT_MAX;
        }
        string log = string.Empty;
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            log = "倉庫のサイズを" + _value + "つ拡張しました";
        }
        else
        {
            log = "Added " + _value + " slot to our storage!";
        }
        m_Logs.Add(log);
    }

    void ActionGetSkill(int _value)
    {
        GameArchive.I.AddSkillToSelectedDeeple(_value);
        string log = string.Empty;
        Entity_SkillParam.Param skillData = MasterData.I.GetSkillParamFromId(_value);
        if (skillData != null)
        {
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                log = "未解除のスキル " + skillData.NameJp + " を獲得！";
            }
            else
            {
                log = "Got locked skill '" + skillData.NameEn + "'!";
            }
        }
        m_Logs.Add(log);
    }

    /// <summary>
    /// 広告視聴完了後のリワードをアンロック状態で表示
    /// </summary>
    void PlayUnlockWatchdeReward()
    {
        //ボタンを表示させておく(テキストを書き換え)
        m_OpenButtonText.text = "Open";
        SoundMgr.I.PlaySe(SeType.RepairArmor, 1f, 1.0f, 0.0f);
        for (int i = m_NormalRewardNum; i < m_NormalRewardNum + m_WatchRewardNum; i++)
        {
            // Unlock only changes the boxes; the rewards are granted by DoWatchedReward.
            m_RewardBoxList[i].Unlock();
        }
    }

    ///<summary>
    ///　小箱を順番に開ける or 全開封後は拠点へ
    /// </summary>
    public void PushedOpenReward()
    {
        // Presses are ignored during the intro, while an ad is shown and after leaving the screen.
        if(!IsCurrentState(State.Open))
        {
            return;
        }

        bool goNext = false;

        // goNext is set once every openable box is open. For example, with 3 normal and 2 watch
        // rewards and no ad, the press made at index 3 leaves the screen.
        if (!m_CanOpenWatchReward)
        {
            if (m_OpenBoxIndex >= m_NormalRewardNum)
            {
                goNext = true;
            }
        }
        else
        {
            if (m_OpenBoxIndex >= (m_NormalRewardNum + m_WatchRewardNum))
            {
                goNext = true;
            }
        }

        if (goNext)
        {
            // Switching to None blocks any further presses while the scene changes or the boss
            // animation plays.
            ChangeState(State.None);
            SoundMgr.I.PlaySe(SeType.Button_Act);

            // Endless dives always go straight back to the base camp and skip the boss check.
            if (DiveManager.I.GetDiveMode() == DIVE_MODE.ENDLESS)
            {
                SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
                return;
            }


            // Battle and LookAtYou always return to base. ShoutAndStep and FindTheHole return only
            // after their scene has been watched once (flag 1). Otherwise, including any other
            // type, the watched flag is saved and the boss animation plays.
            BossActType type = DiveDefine.GetBossActType(DiveManager.I.GetDeepLayer());
            if(type == BossActType.Battle || type == BossActType.LookAtYou)
            {
                SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
                return;

            }
            else if(type == BossActType.ShoutAndStep)
            {
                if(GameArchive.I.m_WatchedBossStep == 1)
                {
                    SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
                    return;
                }

            }
            else if(type == BossActType.FindTheHole)
            {
                if(GameArchive.I.m_WatchedBossFind == 1)
                {
                    SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP);
                    return;
                }
            }


            // The watched flag is saved before the animation starts, so a later ShoutAndStep or
            // FindTheHole check can return directly to the base camp.
            GameArchive.I.SaveWatchedPrefs(type);

            UiBossAnim.I.StartAnim(type);

            m_CanvasG.DOFade(0.0f, 0.5f).SetUpdate(true);
            return;
        }

        // Bounds check, since a rescue with no lost character adds no log line.
        if (m_OpenBoxIndex < m_Logs.Count)
        {
            ChangeLog(m_Logs[m_OpenBoxIndex]);
        }
        m_RewardBoxList[m_OpenBoxIndex].OpenBox();
        ++m_OpenBoxIndex;

        //全開封したら拠点へ移動するボタンに変更
        if (!m_CanOpenWatchReward)
        {
            if (m_OpenBoxIndex >= m_NormalRewardNum)
            {
                ChangeButtonText();
            }
        }
        else
        {
            if (m_OpenBoxIndex >= (m_NormalRewardNum + m_WatchRewardNum))
            {
                ChangeButtonText();
            }

        }
    }

    /// <summary>
    /// Slides the old text out to x -500 while fading it over 0.2 seconds, then swaps the text,
    /// jumps to x 500 and slides it back to 0 while fading in.
    /// </summary>
    void ChangeLog(string _log)
    {
        m_LogText.rectTransform.DOAnchorPosX(-500.0f, 0.2f).SetUpdate(true);
        m_LogText.DOFade(0.0f, 0.2f).SetUpdate(true).OnComplete(() =>
        {
            m_LogText.text = _log;
            Vector2 resetPosition = m_LogText.rectTransform.anchoredPosition;
            resetPosition.x = 500.0f;
            m_LogText.rectTransform.anchoredPosition = resetPosition;
            m_LogText.rectTransform.DOAnchorPosX(0.0f, 0.2f).SetUpdate(true);
            m_LogText.DOFade(1.0f, 0.2f).SetUpdate(true);
        }
        );
    }

    /// <summary>
    /// ボタンの文言を変更
    /// </summary>
    void ChangeButtonText()
    {
        string buttonText = string.Empty;
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            buttonText = "拠点へ";
            
        }
        else
        {
            buttonText = "Go to\nBaseCamp";
        }
        m_OpenButtonText.text = buttonText;
    }

    /// <summary>
    /// ボタンを押したときの処理
    /// </summary>
    public void PushedWatchButton()
    {
        // Watching blocks PushedOpenReward and further ad requests until AfterWatchedVideo returns
        // to Open.
        if(!IsCurrentState(State.Open))
        {
            return;
        }

        ChangeState(State.Watching);
        SoundMgr.I.PlaySe(SeType.Button_Act);
        // CallBackReward runs when the ad ends and RcvGetReaward when a reward is earned;
        // AfterWatchedVideo reads the flag set by the latter.
        AdMobReward.I.SetEndRewardedHandler(CallBackReward);
        AdMobReward.I.Show(RcvGetReaward);
    }

    public void RcvNoReward()
    {
        m_CanOpenWatchReward = false;
    }

    /// <summary>
    /// 完了処理
    /// </summary>
    public void RcvGetReaward()
    {
        m_CanOpenWatchReward = true;
    }

    /// <summary>
    /// 広告視聴後のリワード受け取り処理
    /// </summary>
    public void AfterWatchedVideo()
    {
        // On success the watch boxes are unlocked, their rewards granted and saved, and the watch
        // button hidden; since m_CanOpenWatchReward is now true, PushedOpenReward keeps going
        // through the watch boxes.
        if(m_CanOpenWatchReward)
        {
            PlayUnlockWatchdeReward();

            DoWatchedReward();
            
            m_WatchButton.SetActive(false);

            ChangeState(State.Open);
        }
        else
        {
            // On failure the watch boxes stay locked and the watch button stays visible, so
            // another ad can be tried.
            string message = string.Empty;
            if (GameArchive.I.RegionCode == REGION.JAPANESE)
            {
                message = "追加の報酬を受け取れませんでした。";
            }
            else
            {
                message = "Could not receive the additional rewards.";
            }
            CommonDialog.I.AddText(message, 3.0f);
            ChangeState(State.Open);
        }
    }

    public void CallBackReward()
    {
        StartCoroutine(DelayAfterReward());
    }

    /// <summary>
    /// Waits one frame before handling the end of the ad, so AfterWatchedVideo runs from the next
    /// frame's coroutine update.
    /// </summary>
    IEnumerator DelayAfterReward()
    {
        yield return null;
        AfterWatchedVideo();
    }
}
