/*
 * Heads-up display for the simulator mode, reached through the static I. SetInitText fills the
 * goal count, coin count, zeroed timer and current mode's high score once. UpdateTimerText and
 * UpdateCoinText are then called to refresh those two figures from the dive manager.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiSimulator : MonoBehaviour {
    [SerializeField]
    private Text m_TimerText;
    [SerializeField]
    private Text m_CoinText;
    [SerializeField]
    private Text m_GoalText;
    [SerializeField]
    private GameObject m_MainPanel;

    [SerializeField]
    private Text m_HighscoreText;

    public static UiSimulator I { get; private set; }
    private void Awake()
    {
        // A second instance removes only this component and leaves the first as I.
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;
    }
    public void SetInitText()
    {
        //ゴールのやつだけ、ここで一回セットしたら変更ないから１回セット

        int _goal = DiveManager.I.GetSimuratorGoalCount;
        m_GoalText.text = "/" + _goal.ToString();

        //コインのセットも1回はしないといけない
        UpdateCoinText();

        //DEFAULT=00.00……
        m_TimerText.text = "00.00";

        //ハイスコアの表示
        float _highscore = 9999;
        // Coin50 reads the mid high score; every other mode reads the short one.
        if (GameArchive.I.m_CurrentSimulatorMode == SIMULATOR_MODE.Coin50)
        {
            //mid
            _highscore = LocalDataMgr.I.m_RankingData.m_SimulaterHighScoreMid;
        }
        else
        {
            //short
            _highscore = LocalDataMgr.I.m_RankingData.m_SimulaterHighScoreShort;
        }
        m_HighscoreText.text = _highscore.ToString();

    }

    public void VisibleMainPanel(bool _act)
    {
        m_MainPanel.SetActive(_act);
    }



    public void UpdateTimerText()
    {
        float _time = DiveManager.I.GetSimulatorTImer;
        // Truncates to two decimals: 12.345 becomes 1234.5, floors to 1234, and shows as 12.34.
        _time *= 100;
        _time = Mathf.Floor(_time);
        _time = _time / 100;

        m_TimerText.text = _time.ToString();
    }

    public void UpdateCoinText()
    {
        int _coin = DiveManager.I.GetCoinCount;
        m_CoinText.text = _coin.ToString();

        //コイン10枚ごとにパンチスケールアニメーション
        m_CoinText.transform.DOKill(true);
        // The kill above completes any running punch, so the scale is restored before a new one.
        // Zero also passes the check, so 0, 10 and 20 coins each punch.
        if(_coin % 10 == 0)
        {
            m_CoinText.transform.DOPunchScale(Vector3.one * 0.3f, 1.0f, 10, 1.0f).SetUpdate(true);
        }
    }

}
