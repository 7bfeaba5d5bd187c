/*
 * Runs the skill lesson shop with two states, None and Wcalling_Skill, set up in Awake on the
 * single instance. SetSkillLesson picks a new lesson when the update flag is set, shows its image
 * and sold marker, and derives a crystal price that enables or disables the crystal button. Buying
 * opens a confirmation. Learning adds the skill to the selected deeple, marks it sold, charges DEP
 * or crystals, saves, and returns the base flow to Wait.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiSkillMasterFlow : StateObjectBase<UiSkillMasterFlow, UiSkillMasterFlow.State>
{

    public static UiSkillMasterFlow I { get; private set; }

    public enum State
    {
        None ,
        Wcalling_Skill ,
    }

    [SerializeField]
    private Image               m_SkillImage ;
    [SerializeField]
    private GameObject          m_SoldSkillImage;

    public WcallLearnSkill      m_WcallLearnSkill ;
    public Image                m_WcallBackFilter ;

    private bool                m_BoughtWithCrystal;
    [SerializeField]
    private Shadow              m_CrystalButtonShadow ;
    [SerializeField]
    private Button              m_CrystalButton;
    [SerializeField]
    private Text                m_CrystalCostText;
    /// <summary>
    /// Crystal price of the current lesson; set by SetSkillLesson and read when learning and
    /// paying.
    /// </summary>
    private int                 m_CostCrystal;

    /// <summary>
    /// Unlike the shop, states are built in Awake, added in State order: the wait state for None,
    /// then the confirm state for Wcalling_Skill.
    /// </summary>
    private void Awake()
    {
        if( I != null )
        {
            Destroy( this );
            return ;
        }
        I                                       = this ;
        stateList.Add( new StateSkillMasterWait( this ) );
        stateList.Add( new StateWcallSkill( this ) );
        stateMachine                            = new StateMachine<UiSkillMasterFlow>();
        ChangeState( State.None );
    }

    /// <summary>
    /// When the lesson update flag is set, picks one random skill from the list for the skill
    /// master level, clears its sold flag and saves. Then it shows that lesson and prices it in
    /// crystals.
    /// </summary>
    public void SetSkillLesson()
    {
        if( LocalDataMgr.I.m_GameData.m_WillUpdateSkillLesson )
        {
            var SkillList                       = MasterData.I.GetSkillListFromSkillMasterLevel();

            LocalDataMgr.I.m_BaseCampData.m_SellSkillId = SkillList[ Random.Range( 0 , SkillList.Count ) ];
            LocalDataMgr.I.m_BaseCampData.m_SoldSkill = false;
            LocalDataMgr.I.m_GameData.m_WillUpdateSkillLesson = false;
            LocalDataMgr.I.Save( LOCAL_DATA.BASECAMP_DATA );
            LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA);
        }
        Entity_SkillParam.Param SkillParam = MasterData.I.GetSkillParamFromId( LocalDataMgr.I.m_BaseCampData.m_SellSkillId );
        // An id without params is marked sold and saved, and the crystal price and button are left
        // as they were.
        if( SkillParam == null )
        {
            LocalDataMgr.I.m_BaseCampData.m_SoldSkill = true;
            LocalDataMgr.I.Save( LOCAL_DATA.BASECAMP_DATA );
            m_SoldSkillImage.SetActive( true );
            return ;
        }

        // Integer division: a BuyValue of 1000 costs 5 crystals, and anything under 200 costs 0.
        m_CostCrystal                           = ( SkillParam.BuyValue / 200 );
        m_CrystalCostText.text                  = m_CostCrystal.ToString();

        // The crystal button is usable when the crystals on hand are at least the cost.
        if( LocalDataMgr.I.m_GameData.m_HaveCrystal < m_CostCrystal )
        {
            m_CrystalButtonShadow.enabled       = false ;
            m_CrystalButton.interactable        = false ;
        }
        else
        {
            m_CrystalButtonShadow.enabled       = true ;
            m_CrystalButton.interactable        = true ;
        }
        
        var Sold                                = LocalDataMgr.I.m_BaseCampData.m_SoldSkill;
        m_SkillImage.sprite                     = SkillDefine.GetSkillSprite( SkillParam.Id );
        m_SoldSkillImage.SetActive( Sold );
    }

    /// <summary>
    /// Returns true only when the confirm window opens. The lesson is refreshed first so the sold
    /// flag and crystal button match current data.
    /// </summary>
    public bool PushedBuySkillButton()
    {
        if( ! IsCurrentState( State.None ) )
        {
            return false;
        }

        SetSkillLesson();
        
        if( LocalDataMgr.I.m_BaseCampData.m_SoldSkill )
        {
            SoundMgr.I.PlaySe( SeType.Button_NoAct );
            return false;
        }

        m_WcallLearnSkill.SetWcallLearnSkill( LocalDataMgr.I.m_BaseCampData.m_SellSkillId );
        // The crystal button stays usable only if it was affordable and the lesson allows learning
        // by crystal; the shadow follows it.
        m_CrystalButton.interactable            = m_CrystalButton.interactable && m_WcallLearnSkill.CanLearnByCrystal;
        m_CrystalButtonShadow.enabled           = m_CrystalButton.interactable;
        ChangeState( State.Wcalling_Skill );
        return true;
    }

    /// <summary>
    /// Cancelling closes the skill shop entirely and returns the base flow to Wait.
    /// </summary>
    public void PushCanselWcallSkill()
    {
        if( ! IsCurrentState( State.Wcalling_Skill ) )
        {
            return;
        }
        SoundMgr.I.PlaySe( SeType.ClosePanel );
        ChangeState( State.None );
        BaseMainFlow.I.ChangeState( BaseMainFlow.State.Wait );
    }

    /// <summary>
    /// Learns the offered skill from the confirm window. The crystal route is checked again here,
    /// and the skill is added and the state set to None before payment.
    /// </summary>
    public void PushedLearnSkillButton( bool _boughtByCrystal = false )
    {
        if( ! IsCurrentState( State.Wcalling_Skill ) )
        {
            return;
        }

        if( _boughtByCrystal && ( ! m_WcallLearnSkill.CanLearnByCrystal || LocalDataMgr.I.m_GameData.m_HaveCrystal < m_CostCrystal ) )
        {//アイコンで防いでいるが、一応
            SoundMgr.I.PlaySe( SeType.Button_NoAct );
            return ;
        }

        SoundMgr.I.PlaySe( SeType.Button_Buy );
        GameArchive.I.AddSkillToSelectedDeeple( LocalDataMgr.I.m_BaseCampData.m_SellSkillId );
        ChangeState( State.None );

        PayCostAndCheckSkillMasterLevel( _boughtByCrystal );
    }
    /// <summary>
    /// Marks the lesson sold, then charges either the full BuyValue in DEP or m_CostCrystal in
    /// crystals; with BuyValue 1000 that is 1000 DEP or 5 crystals. Stats are then redrawn, data
    /// saved and the base flow set back to Wait.
    /// </summary>
    private void PayCostAndCheckSkillMasterLevel( bool _boughtByCrystal )
    {
        LocalDataMgr.I.m_BaseCampData.m_SoldSkill           = true ;
        m_SoldSkillImage.SetActive( true );

        var SkillParam                          = MasterData.I.GetSkillParamFromId( LocalDataMgr.I.m_BaseCampData.m_SellSkillId );
        if( SkillParam == null )
        {
            return ;
        }

        if( ! _boughtByCrystal )
        {
            GameArchive.I.AddDep( - SkillParam.BuyValue );
        }
        else
        {
            GameArchive.I.AddCrystal( - m_CostCrystal );
        }
        
        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetAllStats();
        LocalDataMgr.I.Save( LOCAL_DATA.BASECAMP_DATA );
        LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
        DeepleTalentDialog.PlayTalentRandmoDialog();
        BaseMainFlow.I.ChangeState( BaseMainFlow.State.Wait );
    }

}
