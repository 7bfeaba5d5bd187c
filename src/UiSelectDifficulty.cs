/*
 * Lets the player pick a difficulty before a dive and shows its rate multipliers. OpenMainPanel
 * (None to Wait) loads the last choice from PlayerPrefs, defaulting to Normal, and SetDifficulty
 * redraws the colour, the label and four percentage texts. PushedDifficultyButton cycles the
 * choice. PushedDiveButton writes it to the selected deeple, saves it, stores it as the next
 * default and closes with the dive flag. CloseMainPanel returns to None and sends BaseMainFlow to
 * dive or Wait.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSelectDifficulty : StateObjectBase<UiSelectDifficulty, UiSelectDifficulty.State>
{
    public static UiSelectDifficulty I { get; private set; }

    [SerializeField] Transform m_MainPanel = null;
    [SerializeField] Image m_CancelFilter = null;
    [SerializeField] GameObject m_EnemyUpdate = null;
    [SerializeField] Text m_EnemyRateText = null;
    [SerializeField] Text m_ExpRateText = null;
    [SerializeField] Text m_DepRateText = null;
    [SerializeField] Text m_TreasureRateText = null;

    [SerializeField] Image m_DifficultyButtonImage = null;
    [SerializeField] Text m_DifficultyButtonText = null;
    [SerializeField] Color[] m_DifficultyButtonColors = null;

    DIFFICULTY m_CurrentDifficulty = DIFFICULTY.Easy;

    /// <summary>
    /// PlayerPrefs key holding the last difficulty confirmed by PushedDiveButton; cycling alone
    /// does not write it.
    /// </summary>
    string m_DifficultyKey = "DIFFICULTY";

    public enum State { None, Wait }

    void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }
        I = this;

        stateList.Add(new StateSelectDifficultyNone(this));
        stateList.Add(new StateSelectDifficultyWait(this));

        stateMachine = new StateMachine<UiSelectDifficulty>();
        ChangeState(State.None);
    }

    public void OpenMainPanel()
    {
        if (!IsCurrentState(State.None))
        {
            return;
        }
        ChangeState(State.Wait);

        m_CurrentDifficulty = (DIFFICULTY)PlayerPrefs.GetInt(m_DifficultyKey, (int)DIFFICULTY.Normal);

        SetDifficulty();

        SoundMgr.I.PlaySe(SeType.OpenPanel, 1f, 1f, 0f);

        m_CancelFilter.enabled = true;
        UITweener.OpenUiUnscaledTime(m_MainPanel, 0f);
    }

    /// <summary>
    /// _goDIve picks the base flow state entered after closing: dive when true, Wait otherwise.
    /// </summary>
    public void CloseMainPanel(bool _goDIve = false)
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.ClosePanel, 1f, 1f, 0f);

        m_CancelFilter.enabled = false;
        UITweener.CloseUiUnscaledTime(m_MainPanel, 0f);
        ChangeState(State.None);

        if (_goDIve)
        {
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.dive);
        }
        else
        {
            BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);
        }
    }

    public void PushedDifficultyButton()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.Button_Act, 1f, 1f, 0f);

        int diff = (int)m_CurrentDifficulty;
        diff++;

        // Wraps past the last enum value back to 1, so cycling never lands on value 0; with an
        // enum of four values, 3 steps to 4 and wraps to 1.
        if (diff >= System.Enum.GetValues(typeof(DIFFICULTY)).Length)
        {
            diff = 1;
        }

        m_CurrentDifficulty = (DIFFICULTY)diff;

        SetDifficulty();
    }

    void SetDifficulty()
    {
        int difficultyIndex = (int)m_CurrentDifficulty;

        // The colour changes only when the array has an entry for this index; otherwise the
        // previous colour stays.
        if(difficultyIndex < m_DifficultyButtonColors.Length)
        {
            m_DifficultyButtonImage.color = m_DifficultyButtonColors[difficultyIndex];
        }
        // Multipliers are shown as percentages, so 1.5 reads "150%"; each of these tables needs an
        // entry for every difficulty value.
        m_EnemyRateText.text = (CommonDefine.SpawnEnemyRateFromDifficulty[(int)m_CurrentDifficulty] * 100f).ToString() + "%";
        m_ExpRateText.text = (CommonDefine.GetExpRateFromDifficulty[(int)m_CurrentDifficulty] * 100f).ToString() + "%";
        m_DepRateText.text = (CommonDefine.GetDepRateFromDifficulty[(int)m_CurrentDifficulty] * 100f).ToString() + "%";
        m_TreasureRateText.text = (CommonDefine.GetBtreasureRateFromDifficulty[(int)m_CurrentDifficulty] * 100f).ToString() + "%";

        m_EnemyUpdate.SetActive(false);

        switch (m_CurrentDifficulty)
        {
            // Any value other than Easy and Hard, including Normal and None, is labelled NORMAL.
            default:
            case DIFFICULTY.None:

                m_DifficultyButtonText.text = "NORMAL";
                break;

            case DIFFICULTY.Easy:
                m_DifficultyButtonText.text = "EASY";
                break;

            case DIFFICULTY.Hard:
                m_DifficultyButtonText.text = "HARD";
                // The enemy-update marker is hidden above and shown again only for Hard.
                m_EnemyUpdate.SetActive(true);
                break;
        }
    }

    public void PushedDiveButton()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.SetSkill, 1f, 1f, 0f);

        // Both difficulty fields of the selected deeple get the same value before its data is
        // saved.
        GameArchive.I.GetSelectedDeepleParam().m_MyDifficulty = m_CurrentDifficulty;
        GameArchive.I.GetSelectedDeepleParam().m_DummyMyDifficulty = m_CurrentDifficulty;


        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, true);

        PlayerPrefs.SetInt(m_DifficultyKey, (int)m_CurrentDifficulty);

        CloseMainPanel(true);

    }
}

public class StateSelectDifficultyNone : State<UiSelectDifficulty>
{
    public StateSelectDifficultyNone(UiSelectDifficulty owner) : base(owner)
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

public class StateSelectDifficultyWait : State<UiSelectDifficulty>
{
    public StateSelectDifficultyWait(UiSelectDifficulty owner) : base(owner)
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
