/*
 * Runs the storage-expansion panel, which spends three crystals to raise the storage slot limit by
 * a fixed step, capped at a maximum. OpenPanel moves from None to Wait and calls SetAddStorage to
 * fill in the current and next sizes and decide whether buying is allowed; PushedAddStorage
 * applies the purchase, saves storage and game data, refreshes the crystal display and closes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiAddStorage : StateObjectBase<UiAddStorage, UiAddStorage.State>
{
    // State //
    public enum State
    {
        None = 0,
        Wait = 1,
    }

    [SerializeField]
    private Transform m_MainPanel;

    [SerializeField]
    private Image m_CancelFilter;

    [SerializeField]
    private Text m_PreStrgSize;

    [SerializeField]
    private Text m_NextStrgSize;

    [SerializeField]
    private Shadow m_BuyShadow;


    /// <summary>
    /// Recomputed by SetAddStorage on each open; when false, PushedAddStorage only plays a
    /// no-action sound.
    /// </summary>
    [SerializeField]
    private bool m_CanAdd = true;


    void Start()
    {
        stateList.Add(new StateAddStorageNone(this));
        stateList.Add(new StateAddStorageWait(this));

        stateMachine = new StateMachine<UiAddStorage>();

        this.ChangeState(State.None);
    }

    public void SetAddStorage()
    {
        m_CanAdd = true;
        m_BuyShadow.enabled = true;

        uint now_max = StorageMgr.I.MyStaroge.m_MaxNum;

        // If one step would pass the cap, the preview shows the cap itself rather than the
        // overshoot.
        uint next_max = now_max + CommonDefine.ADD_STORAGE_SLOT;

        if (next_max > CommonDefine.STORAGE_SLOT_MAX)
        {
            next_max = CommonDefine.STORAGE_SLOT_MAX;
        }


        // Fewer than three crystals disables buying, matching the three taken in PushedAddStorage.
        if (LocalDataMgr.I.m_GameData.m_HaveCrystal < 3)
        {
            m_CanAdd = false;
            m_BuyShadow.enabled = false;
        }

        // すでに拡張済みの場合
        if (now_max >= CommonDefine.STORAGE_SLOT_MAX)
        {
            m_CanAdd = false;
            m_BuyShadow.enabled = false;

            // At the cap, Max replaces the size and the next-size text is left blank.
            m_PreStrgSize.text = "Max";
            m_NextStrgSize.text = string.Empty;
        }
        else
        {
            m_PreStrgSize.text = now_max.ToString();

            m_NextStrgSize.text = next_max.ToString();
        }

    }

    public void OpenPanel()
    {
        if (!IsCurrentState(State.None))
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.OpenPanel);

        // The state changes before SetAddStorage, so a second OpenPanel call returns at the guard.
        this.ChangeState(State.Wait);

        this.SetAddStorage();

        m_CancelFilter.enabled = true;

        UITweener.OpenUiUnscaledTime(m_MainPanel);
    }

    public void PushedAddStorage()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        if (!m_CanAdd)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }

        SoundMgr.I.PlaySe(SeType.UnlockFanfare);

        // Same clamp as in SetAddStorage, applied to the stored limit.
        StorageMgr.I.MyStaroge.m_MaxNum += CommonDefine.ADD_STORAGE_SLOT;

        if (StorageMgr.I.MyStaroge.m_MaxNum > CommonDefine.STORAGE_SLOT_MAX)
        {
            StorageMgr.I.MyStaroge.m_MaxNum = CommonDefine.STORAGE_SLOT_MAX;
        }

        // Storage is saved before crystals are deducted and game data is saved.
        LocalDataMgr.I.Save(LOCAL_DATA.STORAGE);


        GameArchive.I.AddCrystal(-3);
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetCrystalText();

        this.ClosePanel();
    }

    public void ClosePanel()
    {
        if (!IsCurrentState(State.Wait))
        {
            return;
        }

        SoundMgr.I.PlaySe(SeType.ClosePanel);

        this.ChangeState(State.None);

        m_CancelFilter.enabled = false;

        UITweener.CloseUiUnscaledTime(m_MainPanel);

        // Hands control back to the base screen flow once the panel starts closing.
        BaseMainFlow.I.ChangeState(BaseMainFlow.State.Wait);

    }

}


#region State
public class StateAddStorageNone : State<UiAddStorage>
{
    public StateAddStorageNone(UiAddStorage owner) : base(owner)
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

public class StateAddStorageWait : State<UiAddStorage>
{
    public StateAddStorageWait(UiAddStorage owner) : base(owner)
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
