/*
 * Offers one rewarded-ad reward from a panel and pays it out after the ad. Start rolls or reloads
 * the offered reward from PlayerPrefs and shows its sprite and amount. OpenMainPanel moves None to
 * Wait, and PushedWatchButton moves Wait to Watching and hands two callbacks to AdMobReward:
 * GetRewardFromTv only raises m_GotReward, and CallBackReward defers AfterReward by one frame.
 * AfterReward either grants crystals or DEP, marks the offer for re-rolling and saves, or shows a
 * failure message. Both paths set Wait before CloseMainPanel, which returns to None and puts
 * BaseMainFlow back in its Wait state.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class UiRewardTv : StateObjectBase<UiRewardTv, UiRewardTv.State>
{
    /// <summary>
    /// Single live instance; when a second component wakes, it destroys itself and leaves this one
    /// in place.
    /// </summary>
    public static UiRewardTv I { get; private set; }

    [SerializeField] Transform m_MainPanel = null;
    [SerializeField] Image m_CancelFilter = null;

    [SerializeField] Image m_RewardImage = null;
    [SerializeField] Text m_RewardValueText = null;

    [SerializeField][Header("0がDEP、1がクリスタル")] Sprite[] m_RewardSprites = null;

    REWARD_FROM_TV m_CurrentRewardType = REWARD_FROM_TV.RANDOM;
    int m_CurrentRewardValue = 0;

    string m_RewardTypeFromTvKey = "REWARD_FROM_TV";
    string m_RewardValueFromTvKey = string.Empty;

    /// <summary>
    /// Set only by the ad's reward callback and cleared each time a watch starts, so AfterReward
    /// grants nothing unless the ad reported a reward after the last PushedWatchButton.
    /// </summary>
    bool m_GotReward = false;
    public enum State { None, Wait, Watching }

    void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;

        // States are added in the same order as the State enum values.
        stateList.Add(new StateRewardTvNone(this));
        stateList.Add(new StateRewardTvWait(this));
        stateList.Add(new StateRewardTvWatching(this));

        stateMachine = new StateMachine<UiRewardTv>();
        ChangeState(State.None);
    }

    void Start()
    {
        SetReward();
    }

    public void OpenMainPanel()
    {
        if (!IsCurrentState(State.None))
        {
            return;
        }

        ChangeState(State.Wait);

        SoundMgr.I.PlaySe(SeType.OpenPanel, 1f, 1f, 0f);

        m_CancelFilter.enabled = true;
        UITweener.OpenUiUnscaledTime(m_MainPanel, 0f);
    }

    void SetReward()
    {
        m_CurrentRewardType = (REWARD_FROM_TV)PlayerPrefs.GetInt(m_RewardTypeFromTvKey, 0);
        m_CurrentRewardValue = PlayerPrefs.GetInt(m_RewardValueFromTvKey, 0);

        // A new reward is rolled after one was claimed, or when nothing usable is stored (type
        // RANDOM or value 0).
        bool shouldUpdate = LocalDataMgr.I.m_GameData.m_WillUpdateRewardTv || m_CurrentRewardType == REWARD_FROM_TV.RANDOM || m_CurrentRewardValue == 0;

        if (shouldUpdate)
        {
            // 更新するべき
            if (UnityEngine.Random.Range(0f, 100f) <= CommonDefine.REWARD_CRISTAL_RATE_FROM_TV)
            {
                m_CurrentRewardType = REWARD_FROM_TV.CRYSTAL;
            }
            else
            {
                m_CurrentRewardType = REWARD_FROM_TV.DEP;
            }

            if(m_CurrentRewardType == REWARD_FROM_TV.DEP)
            {
                m_CurrentRewardValue = CommonDefine.REWARD_DEP_FROM_TV;
            }
            else
            {
                m_CurrentRewardValue = 1;
            }

            // The new roll is stored and m_WillUpdateRewardTv is cleared, so later starts reuse
            // the same offer until a reward is claimed.
            PlayerPrefs.SetInt(m_RewardTypeFromTvKey, (int)m_CurrentRewardType);
            PlayerPrefs.SetInt(m_RewardValueFromTvKey, m_CurrentRewardValue);

            LocalDataMgr.I.m_GameData.m_WillUpdateRewardTv = false;

            LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);
        }

        // Applied to both stored and freshly rolled values: crystals always show 1, and DEP is
        // held between 100 and 1000, so a stored 50 shows 100 and 5000 shows 1000.
        if(m_CurrentRewardType == REWARD_FROM_TV.CRYSTAL)
        {
            m_CurrentRewardValue = 1;
        }
        else
        {
            m_CurrentRewardValue = Mathf.Clamp(m_CurrentRewardValue, 100, 1000);
        }


        // The sprite array is indexed by the enum value minus one.
        m_RewardImage.sprite = m_RewardSprites[(int)m_CurrentRewardType - 1];
        m_RewardValueText.text = m_CurrentRewardValue.ToString();
    }

    public void CloseMainPanel()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.ClosePanel, 1f, 1f, 0f);

        m_CancelFilter.enabled = false;
        UITweener.CloseUiUnscaledTime(m_MainPanel, 0f);
        
        ChangeState(State.None);

        // Hands control back to the base screen's Wait state on every close, including the close
        // after a reward.
        BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
    }

    public void PushedWatchButton()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        // Cleared before the ad starts so an earlier result cannot carry over into this watch.
        m_GotReward = false;


        SoundMgr.I.PlaySe(SeType.Button_Act, 1f, 1f, 0f);

        // The panel closes while the ad plays, but the cancel filter stays enabled until
        // CloseMainPanel runs.
        UITweener.CloseUiUnscaledTime(m_MainPanel, 0f);
        ChangeState(State.Watching);
        AdMobReward.I.SetEndRewardedHandler(CallBackReward);
        AdMobReward.I.Show(GetRewardFromTv, null);
    }

    public void GetRewardFromTv()
    {
        m_GotReward = true;
    }

    public void AfterReward()
    {
        if (m_GotReward)
        {
            SoundMgr.I.PlaySe(SeType.Button_Buy, 1f, 1f, 0f);
            // The gain effect is anchored to the selected deeple's base object; the list is
            // indexed by the selected number minus one.
            BaseMainFlow.I.BaseUi.m_GetSomethingInBase.SetTarget(BaseMainFlow.I.BaseUi.BaseDeeples[(int)GameArchive.I.m_SelectedDeepleNo - 1].transform);

            if (m_CurrentRewardType == REWARD_FROM_TV.CRYSTAL)
            {
                GameArchive.I.AddCrystal(m_CurrentRewardValue);
                BaseMainFlow.I.BaseUi.m_GetSomethingInBase.GetCrystal();
            }
            else
            {
                GameArchive.I.AddDep(m_CurrentRewardValue);
                BaseMainFlow.I.BaseUi.m_GetSomethingInBase.GetDep(m_CurrentRewardValue);
            }

            // Claiming marks the offer to be re-rolled by the next SetReward call.
            LocalDataMgr.I.m_GameData.m_WillUpdateRewardTv = true;
            LocalDataMgr.I.m_GameData.m_CanGetRewardTv = false;

            LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

            BaseMainFlow.I.SetRewardTv();
            // CloseMainPanel only runs from Wait, so the state is moved out of Watching first.
            ChangeState(State.Wait);

            CloseMainPanel();
            BaseMainFlow.I.BaseUi.m_UiBaseStats.SetAllStats();

        }
        else
        {
            RcvNoReward();
        }
    }

    public void RcvNoReward()
    {
        string s = string.Empty;
        if (GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            s = "報酬を受け取れませんでした。";
        }
        else
        {
           s = "Could not receive the reward.";
        }

        CommonDialog.I.AddText(s, 3f);

        ChangeState(State.Wait);
        CloseMainPanel();
    }

    public void CallBackReward()
    {
        // Runs AfterReward on the next frame through a coroutine instead of inside the ad
        // callback.
        StartCoroutine(DelayAfterReward());
    }

    IEnumerator DelayAfterReward()
    {
        yield return null;
        AfterReward();
    }
}

/// <summary>
/// Empty state; the panel only checks which state is current, so these classes carry no behaviour.
/// </summary>
public class StateRewardTvNone : State<UiRewardTv>
{
    public StateRewardTvNone(UiRewardTv owner) : base(owner)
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

public class StateRewardTvWait : State<UiRewardTv>
{
    public StateRewardTvWait(UiRewardTv owner) : base(owner)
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

public class StateRewardTvWatching : State<UiRewardTv>
{
    public StateRewardTvWatching(UiRewardTv owner) : base(owner)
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
