/*
 * Drives the ranking panel through three modes. OpenPanel works only from None: it enters Wait,
 * fills each rank row and fades in the filter and the panel. ClosePanel works from Wait and
 * returns the base flow to Wait. A stats button opens the shared character status panel for a
 * stored ranker and switches to Detail, and CloseStatus switches back. Sending the high score and
 * showing the leaderboard are allowed only in Wait.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiRanking : StateObjectBase<UiRanking, UiRanking.State>
{
    public enum State
    {
        None,
        Wait,
        Detail,

    }


    /// <summary>
    /// メインのパネルTransform
    /// </summary>
    [SerializeField]
    Transform m_MainPanel;

    [SerializeField]
    Image m_CancelFilter;

    [SerializeField]
    RankSet[] m_RankSet;

    [SerializeField]
    Text m_SendScoreText;

    // Start is called before the first frame update
    void Start()
    {
        // States are added in the same order as the State enum members: None, Wait, Detail.
        stateList.Add(new StateRankingNone(this));
        stateList.Add(new StateRankingWait(this));
        stateList.Add(new StateRankingDetail(this));
        stateMachine = new StateMachine<UiRanking>();
        ChangeState(State.None);
    }

    /// <summary>
    /// ランキングパネルを開く
    /// </summary>
    public void OpenPanel()
    {
        if (!IsCurrentState(State.None)) return;

        SoundMgr.I.PlaySe(SeType.OpenPanel);
        ChangeState(State.Wait);
        SetRankingUi();
        m_CancelFilter.color = Color.clear;
        m_CancelFilter.enabled = true;
        m_CancelFilter.DOFade(0.5f, 0.3f).SetUpdate(true);
        UITweener.OpenUiUnscaledTime(m_MainPanel, 0.0f);
    }

    /// <summary>
    /// ランキングパネルを閉じる
    /// </summary>
    public void ClosePanel()
    {
        if (!IsCurrentState(State.Wait)) return;
        SoundMgr.I.PlaySe(SeType.ClosePanel);
        ChangeState(State.None);

        m_CancelFilter.DOFade(0.0f, 0.3f).SetUpdate(true).OnComplete(() => { m_CancelFilter.enabled = false; });
        UITweener.CloseUiUnscaledTime(m_MainPanel, 0.0f);
        // The base flow changes right away, while the panel's close tween is still running.
        BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);

    }

    /// <summary>
    /// ランキングUIをセットする
    /// </summary>
    private void SetRankingUi()
    {
        for(int i = 0; i < m_RankSet.Length; i++)
        {
            // Each row receives its own rank index, starting at 0 for the top row.
            m_RankSet[i].SetScore(i);
        }
    }


    /// <summary>
    /// ステータスを見るボタンを押したら
    /// </summary>
    /// <param name="_no"></param>
    public void PushedStatsButton(int _no)
    {
        if (!IsCurrentState(State.Wait)) return;
        // Rows with no stored ranker at that index are refused with the no-action sound.
        if(_no >= LocalDataMgr.I.m_RankingData.m_RankerDeepleParam.Count)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }
        BaseMainFlow.I.BaseUi.m_DeepleStatusUi.SetDeepleAndOpen(LocalDataMgr.I.m_RankingData.m_RankerDeepleParam[_no]);
        // Detail blocks ClosePanel and the send and leaderboard buttons until CloseStatus runs.
        ChangeState(State.Detail);
    }

    /// <summary>
    /// ステータス画面を閉じる
    /// </summary>
    public void CloseStatus()
    {
        // Detail switches back to Wait before the shared status panel is closed.
        if (!IsCurrentState(State.Detail)) return;
        ChangeState(State.Wait);
        SoundMgr.I.PlaySe(SeType.ClosePanel);
        BaseMainFlow.I.BaseUi.m_DeepleStatusUi.ClosePanel();
    }

    /// <summary>
    /// ハイスコア送信
    /// </summary>
    public void PushedSendHighScore()
    {
        if (!IsCurrentState(State.Wait)) return;

        // There is nothing to report when no ranker record is stored.
        if(LocalDataMgr.I.m_RankingData.m_RankerDeepleParam.Count <= 0)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }
        long score = LocalDataMgr.I.m_RankingData.m_RankerDeepleParam[0].m_DeepScore;
        RankingUtility.ReportScore();

        string t = string.Empty;
        if(GameArchive.I.RegionCode == REGION.JAPANESE)
        {
            t = "ハイスコア\n送信済み";
        }else
        {
            t = "ALREADY\nSENT";
        }
        // The label switches to the sent text in the region's language.
        m_SendScoreText.text = t;
        

    }

    /// <summary>
    /// ランキングボードの表示
    /// </summary>
    public void PushedShowLeaderboard()
    {
        if (!IsCurrentState(State.Wait)) return;
        RankingUtility.ShowLeaderboardUI();
    }


}

/// <summary>
/// The ranking states carry no behaviour of their own. They only mark the mode that the UiRanking
/// handlers check.
/// </summary>
public class StateRankingNone : State<UiRanking>
{
    public StateRankingNone(UiRanking owner) : base(owner) { }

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

public class StateRankingWait : State<UiRanking>
{
    public StateRankingWait(UiRanking owner) : base(owner) { }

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
public class StateRankingDetail : State<UiRanking>
{
    public StateRankingDetail(UiRanking owner) : base(owner) { }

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
