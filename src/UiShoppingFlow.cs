/*
 * Runs the base camp shop as a state machine: one instance adds a state for each State value,
 * starts in None, and every UI handler checks the current state before acting. Opening picks or
 * reloads the offered goods and enters Wait. Buying stores the chosen slot and opens a confirm
 * window; confirming puts the item in the backpack or storage, then charges DEP and marks the slot
 * sold. Selling rebuilds icons from the backpack and storage and replaces both with the kept
 * items. Refreshing the goods goes through a rewarded video whose end handler is delayed by a
 * frame.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class UiShoppingFlow : StateObjectBase<UiShoppingFlow, UiShoppingFlow.State>
{

    public static UiShoppingFlow I { get; private set; }
    /// <summary>
    /// Enabled by the Wait and Sell_Select states on entry and disabled on their exit.
    /// </summary>
    [SerializeField]
    public  Image               m_CanselButton;
    public  Image               m_WcallBackFilter;
    /// <summary>
    /// Price text colour for goods that cost more than the DEP on hand.
    /// </summary>
    [SerializeField]
    private Color               m_CantBuyColor;
    /// <summary>
    /// One entry per offered slot, indexed the same way as m_SellItemIdList and m_SoldItem in the
    /// base camp data.
    /// </summary>
    [SerializeField]
    private Image[]             m_SellItemImages = new Image[ 5 ];
    [SerializeField]
    private Text[]              m_SellItemValues = new Text[ 5 ];
    [SerializeField]
    private GameObject[]        m_SoldItemImage  = new GameObject[ 5 ];
    private int                 m_PushedItemNo ;

    public WcallBuyItem         m_WcallBuyItem ;

    public LevelUpShopMaster    m_LevelUpShopMaster;

    public Transform            m_SellMainPanel;
    [SerializeField]
    private GameObject          m_PrefabSellIcon;
    [SerializeField]
    private GameObject          m_SellIconParent;
    public  ScrollRect          m_SellIconScroll ;

    /// <summary>
    /// Icons for the sell screen, with backpack entries first and storage entries after them;
    /// SellFunc reads each icon's sell-or-stay choice and origin.
    /// </summary>
    private List<SellItemIcon>  m_ItemIconList = new List<SellItemIcon>();

    public Transform            m_WcallUpdateItemsPanel;
    /// <summary>
    /// Cleared when a video starts and set by the Show callback; AfterReward reads it to choose
    /// between applying the reward and the error path.
    /// </summary>
    private bool                m_GotReward;

    public enum State
    {
        None ,
        Wait,
        Wcalling_BuyItem ,
        Sell_Select,
        Sell_Wcall,
        WcallUpdateItems,
        WatchingVideoAds,
    }
    public Transform m_MainPanelTrans;
    /// <summary>
    /// A second instance destroys only this component, leaving the first one registered in I.
    /// </summary>
    private void Awake()
    {
        if( I != null )
        {
            Destroy( this );
            return;
        }
        I = this;
    }

    void Start ()
    {
        // States are added in the same order as the State values they stand for, starting from
        // None.
        stateList.Add( new StateShoppingNone( this ) );
        stateList.Add( new StateShoppingWait ( this ) );
        stateList.Add( new StateShoppingWcallItem( this ) );
        stateList.Add( new StateShoppingSellSelect( this ) );
        stateList.Add( new StateShoppingSellWcall( this ) );
        stateList.Add( new StateShoppingWcallUpdateItems( this ) );
        stateList.Add( new StateShoppingWatchingVideoAds( this ) );

        stateMachine = new StateMachine<UiShoppingFlow>();
        // The shop starts idle and shows nothing until OpenShoping is called.
        ChangeState( State.None );
    }

    public void OpenShoping()
    {
        // The offered goods are set before entering Wait, because Wait's Enter colours prices from
        // the ids chosen here.
        SetBuyableItem();
        ChangeState( State.Wait );
    }
    public void CloseShpping()
    {
        // Only Wait and Sell_Select can close the shop; during a confirm window or a video the
        // call does nothing.
        if( IsCurrentState( State.Wait ) || IsCurrentState( State.Sell_Select ) )
        {
            ChangeState( State.None );
            SoundMgr.I.PlaySe( SeType.ClosePanel );

            // Closing also returns the base screen's own flow to its Wait state.
            BaseMainFlow.I.ChangeState( BaseMainFlow.State.Wait );
        }
    }

    public void PushedSellButton()
    {
        if( ! IsCurrentState( State.Wait ) )
        {
            return;
        }
        SoundMgr.I.PlaySe( SeType.Button_Act );

        ChangeState( State.Sell_Select );
    }
    /// <summary>
    /// Rebuilds the sell list from scratch, creating one icon per list entry: backpack icons first,
    /// then storage icons.
    /// </summary>
    public void SetSellItemUI()
    {
        m_ItemIconList.Clear();

        // Destroy only takes effect at the end of the frame, so the old icons still sit under the
        // parent while the new ones are added.
        foreach (Transform childT in m_SellIconParent.transform)
        {
            Destroy(childT.gameObject);
        }

        BackPackManager.I.SetCurrentBackPack();

        for( int i = 0 ; i < BackPackManager.I.m_CurrentBackPack.m_ItemList.Count ; ++i )
        {
            GameObject IconObj              = Instantiate( m_PrefabSellIcon, m_SellIconParent.transform, false );
            SellItemIcon ItemIcon           = IconObj.GetComponent<SellItemIcon>();
            ItemIcon.SetItemIcon( ITEM_INSIDE.BackPack , BackPackManager.I.m_CurrentBackPack.m_ItemList[ i ].ItemId );
            m_ItemIconList.Add( ItemIcon );
        }
        for( int i = 0 ; i < StorageMgr.I.MyStaroge.m_ItemList.Count ; ++i )
        {
            GameObject IconObj              = Instantiate( m_PrefabSellIcon, m_SellIconParent.transform, false );
            SellItemIcon ItemIcon           = IconObj.GetComponent<SellItemIcon>();
            ItemIcon.SetItemIcon( ITEM_INSIDE.Storage , StorageMgr.I.MyStaroge.m_ItemList[ i ].ItemId );
            m_ItemIconList.Add( ItemIcon );
        }
    }
    /// <summary>
    /// Moves the list content back to y = 0 and turns scrolling on or off; the sell state calls
    /// this after its open and close tweens finish.
    /// </summary>
    public void SetTopScrollContents( bool _parentActive )
    {
        Vector2 pos         = m_SellIconParent.GetComponent<RectTransform>().anchoredPosition;
        pos.y               = 0;
        m_SellIconParent.GetComponent<RectTransform>().anchoredPosition = pos;
        m_SellIconScroll.enabled                                        = _parentActive ;
    }


    /// <summary>
    /// Rebuilds the backpack and storage from the icons. Each icon marked Sell adds its m_SellValue
    /// to the DEP earned. Each kept icon goes back into a new container of the same capacity as a
    /// single entry. For example, backpack icons worth 40, 25 and 10 with only the first marked
    /// Sell give 40 DEP and a backpack holding the other two.
    /// </summary>
    public void SellFunc()
    {
        var bp                                  = new BackPack();
        bp.m_MaxSlot                            = BackPackManager.I.m_CurrentBackPack.m_MaxSlot;
        var storage                             = new Storage();
        storage.m_MaxNum                        = StorageMgr.I.MyStaroge.m_MaxNum;
        var getDep                              = 0 ;
        for( int i = 0 ; i < m_ItemIconList.Count ; ++i )
        {
            if( m_ItemIconList[ i ].m_SellorStay == SELL_OR_STAY.Sell )
            {
                getDep                         += m_ItemIconList[ i ].m_SellValue; 
            }
            else
            {
                if( m_ItemIconList[ i ].m_ItemInside == ITEM_INSIDE.BackPack )
                {
                    bp.m_ItemList.Add( new BackpackElement( m_ItemIconList[ i ].m_Id , 1 ) );
                }
                else
                {
                    storage.m_ItemList.Add( new BackpackElement( m_ItemIconList[ i ].m_Id , 1 ) );
                }
            }
        }
        // The message, sound and pickup effect only appear when something was sold.
        if( getDep > 0 )
        {
            SoundMgr.I.PlaySe( SeType.Button_Buy );
            string str                          = string.Empty ;
            if( GameArchive.I.RegionCode == REGION.JAPANESE )
            {
                str                             = getDep + " " + "DEP" + " を手に入れた";
            }
            else
            {
                str                             = "Got " + getDep + " " +  "DEP ";
            }
            CommonDialog.I.AddText( str , 3 );

            // m_SelectedDeepleNo counts from 1 here, so deeple 2 plays the pickup effect on
            // BaseDeeples[1].
            BaseMainFlow.I.BaseUi.m_GetSomethingInBase.SetTarget( BaseMainFlow.I.BaseUi.BaseDeeples[ (int)GameArchive.I.m_SelectedDeepleNo - 1 ].transform );
            BaseMainFlow.I.BaseUi.m_GetSomethingInBase.GetDep( getDep ); 
        }
        else
        {
            SoundMgr.I.PlaySe( SeType.Button_Cancel );
        }
        // The containers are replaced even when nothing was sold, so afterwards they hold exactly
        // the kept icons.
        GameArchive.I.SetDeepleBackpack( GameArchive.I.m_SelectedDeepleNo , bp );
        BackPackManager.I.SetCurrentBackPack();
        StorageMgr.I.MyStaroge              = storage;

        // Adds zero when nothing was sold.
        GameArchive.I.AddDep( getDep );

        // Deeple data, storage and game data are all saved so the new containers and DEP persist
        // together.
        LocalDataMgr.I.SaveDeepleData( GameArchive.I.m_SelectedDeepleNo , false , true );
        LocalDataMgr.I.Save( LOCAL_DATA.STORAGE );
        LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );

        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetDepText();

    }
    /// <summary>
    /// Sells, then returns to Wait, whose Enter recolours prices against the new DEP.
    /// </summary>
    public void PushedDisideSellButton()
    {
        if( IsCurrentState( State.Sell_Select ) )
        {
            SellFunc();
            ChangeState( State.Wait );
        }
    }

    public void PushedCanselSellSelect()
    {
        if( IsCurrentState( State.Sell_Select ) )
        {
            SoundMgr.I.PlaySe( SeType.Button_Cancel );
            ChangeState( State.Wait );
        }
    }
    /// <summary>
    /// When the shop update flag is set, each slot gets a random id from the list for the shop's
    /// master level, drawn without repeats. The sold flags are then reset and the cleared flag is
    /// saved. After that, each slot loads its icon, price and sold marker.
    /// </summary>
    public void SetBuyableItem()
    {
        if( LocalDataMgr.I.m_GameData.m_WillUpdateShop ) //商品を更新する
        {
            var BuyablItems                     = MasterData.I.GetShopItemListFromShopMasterLevel();

            for( int i = 0 ; i < LocalDataMgr.I.m_BaseCampData.m_SellItemIdList.Length ; ++i )
            {
                // Random.Range with ints excludes the upper bound, so any index of the remaining
                // list can be picked.
                var RandomIndex                 = Random.Range( 0 , BuyablItems.Count );
                var RandomItemNum               = BuyablItems[ RandomIndex ];
                LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ i ] = (uint)RandomItemNum;
                // Removing the picked value keeps later slots from drawing it again; with [10, 11,
                // 12] and 11 picked, the next slot draws from [10, 12].
                BuyablItems.Remove( RandomItemNum );
            }
            for( int i = 0 ; i < LocalDataMgr.I.m_BaseCampData.m_SoldItem.Length ; ++i )
            {
                LocalDataMgr.I.m_BaseCampData.m_SoldItem[ i ] = false;
            }
            LocalDataMgr.I.m_GameData.m_WillUpdateShop = false;
            LocalDataMgr.I.Save( LOCAL_DATA.BASECAMP_DATA );
            LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA); 

        }
        for( int i = 0 ; i < LocalDataMgr.I.m_BaseCampData.m_SellItemIdList.Length ; ++i )
        {
            var ItemParam                       = MasterData.I.GetItemParamFromId( LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ i ] );
            // The slot is flagged sold, and its icon, price and marker are left as they were.
            if( ItemParam == null ) //売り切れ表示
            {
                LocalDataMgr.I.m_BaseCampData.m_SoldItem[ i ] = true;
                continue;
            }
            var Path                            = ResourcePath.GetPath( ResourcePath.RESOURCE_TYPE.ITEM_ICON ) + ItemParam.IconFileName;
            m_SellItemImages[ i ].sprite        = LoadResource.LoadAt<Sprite>( Path );
            m_SellItemValues[ i ].text          = ItemParam.BuyValue.ToString();
            m_SoldItemImage[ i ].SetActive( LocalDataMgr.I.m_BaseCampData.m_SoldItem[ i ] );
        }
    }
    /// <summary>
    /// Colours each slot's price by whether current DEP covers it, with a price equal to DEP
    /// counting as affordable. At 100 DEP, a price of 100 stays white and a price of 150 turns
    /// m_CantBuyColor. The loop stops at the first slot whose id has no params, leaving later slots
    /// unchanged.
    /// </summary>
    public void CheckCanBuyItem() //値段設定を変えたときに、逐一呼ぶようにしてね
    {
        for( int i = 0 ; i < LocalDataMgr.I.m_BaseCampData.m_SellItemIdList.Length ; ++i )
        {
            var Dep                             = LocalDataMgr.I.m_GameData.Dep ;
            var ItemID                          = LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ i ]  ;
            var ItemParam                       = MasterData.I.GetItemParamFromId( ItemID );
            if( ItemParam == null ) return ;

            if( Dep < ItemParam.BuyValue )
            {
                m_SellItemValues[ i ].color     = m_CantBuyColor;
            }
            else
            {
                m_SellItemValues[ i ].color     = Color.white;
            }
        }
    }

    /// <summary>
    /// Opens the purchase confirm only from Wait, and only for an unsold slot the player can
    /// afford. With 80 DEP and a price of 100, the act sound plays but the state stays Wait.
    /// </summary>
    public void PushedBuyItemButton( int _itemNo )
    {
        if( ! IsCurrentState( State.Wait ) )
        {
            return;
        }
        if( _itemNo >= m_SellItemImages.Length )
        {
            return;
        }

        if( LocalDataMgr.I.m_BaseCampData.m_SoldItem[ _itemNo ] )
        {
            SoundMgr.I.PlaySe( SeType.Button_NoAct );
            return;
        }
        else
        {
            SoundMgr.I.PlaySe( SeType.Button_Act );
        }
        var ItemParam                           = MasterData.I.GetItemParamFromId( LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ _itemNo ] );
        if( ItemParam == null ) return ;
        if( LocalDataMgr.I.m_GameData.Dep >= ItemParam.BuyValue )
        {
            // Stored only when the confirm opens. The buy-for-backpack, buy-for-storage and
            // payment steps all read this index.
            m_PushedItemNo                      = _itemNo ;
            m_WcallBuyItem.SetWcallItem( (uint)ItemParam.Id );
            ChangeState( State.Wcalling_BuyItem );
        }
        else
        {
            return ;
        }
    }

    public void PushCanselWcallItem()
    {
        if( ! IsCurrentState( State.Wcalling_BuyItem ) )
        {
            return;
        }
        SoundMgr.I.PlaySe( SeType.Button_Cancel );
        ChangeState( State.Wait );
    }

    /// <summary>
    /// Opens the item detail for a slot in any state, sold or not, as long as the index is within
    /// the offered list.
    /// </summary>
    public void RcvLongTapIcon( int _itemNo )
    {
        if( _itemNo >= LocalDataMgr.I.m_BaseCampData.m_SellItemIdList.Length )
        {
            return ;
        }

        var item_id                             = LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ _itemNo ];
        CommonItemDetail.I.SetAndOpen( item_id );
    }

    /// <summary>
    /// Buys the pending slot into the selected deeple's backpack. A backpack-type item adds no
    /// entry; it raises the backpack slot parameter once per EffectValue, so an EffectValue of 2
    /// gives two level-ups of 1. Any other item is added as one entry, then the backpack is sorted
    /// and saved.
    /// </summary>
    public void PushedBuyItemForBp()
    {
        if( ! IsCurrentState( State.Wcalling_BuyItem ) ) return ;
        
        var ItemParam                           = MasterData.I.GetItemParamFromId( LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ m_PushedItemNo ] );
        if( ItemParam == null ) return ;

        if( ItemParam.ItemType == (int)ITEM_TYPE.BackPack ) //ブランクだった場合は
        {
            for( int i = 0 ; i < ItemParam.EffectValue ; ++i )
            {
                GameArchive.I.GetSelectedDeepleParam().LevelUpParam( PARAMATER_UP_TYPE.BackPackSlot , 1 );
            }
            LocalDataMgr.I.SaveDeepleData( GameArchive.I.m_SelectedDeepleNo , true , false );
        }
        else//BP内にアイテムを受け入れる余裕がない場合でも、送ってはじかれる。
        {
            var element                         = new BackpackElement( LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ m_PushedItemNo ] , 1 );
            BackPackManager.I.m_CurrentBackPack.m_ItemList.Add( element );
            BackPackManager.I.SortBackPack( GameArchive.I.m_SelectedDeepleNo );
            LocalDataMgr.I.SaveDeepleData( GameArchive.I.m_SelectedDeepleNo , false , true );
        }
        PayCostAndCheckMasterLevel();
    }
    /// <summary>
    /// Buys the pending slot into storage, then charges for it the same way as a backpack purchase.
    /// </summary>
    public void PushedBuyItemForStorage()
    {
        if( ! IsCurrentState( State.Wcalling_BuyItem ) ) return;
        
        StorageMgr.I.AddItemToStorage( LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ m_PushedItemNo ] , true );
        PayCostAndCheckMasterLevel();
    }
    /// <summary>
    /// Shared end of both purchases. It marks the pending slot sold and shows its overlay,
    /// subtracts the item's BuyValue from DEP, and saves game and base camp data. It then updates
    /// the DEP display and returns to Wait.
    /// </summary>
    private void PayCostAndCheckMasterLevel()
    {
        SoundMgr.I.PlaySe( SeType.Button_Buy );

        LocalDataMgr.I.m_BaseCampData.m_SoldItem[ m_PushedItemNo ] = true;
        m_SoldItemImage[ m_PushedItemNo ].SetActive( true );

        var ItemParam                           = MasterData.I.GetItemParamFromId( LocalDataMgr.I.m_BaseCampData.m_SellItemIdList[ m_PushedItemNo ] );
        if( ItemParam == null ) return ;
        GameArchive.I.AddDep( - ItemParam.BuyValue );

        LocalDataMgr.I.Save( LOCAL_DATA.GAME_DATA );
        LocalDataMgr.I.Save( LOCAL_DATA.BASECAMP_DATA );

        BaseMainFlow.I.BaseUi.m_UiBaseStats.SetDepText();
        DeepleTalentDialog.PlayTalentRandmoDialog();
        ChangeState( State.Wait );
    }

    /// <summary>
    /// Opens the offer to refresh the goods; only works from Wait.
    /// </summary>
    public void PushedUpdateListButton()
    {
        if( ! IsCurrentState( State.Wait ) )
        {
            return;
        }
        SoundMgr.I.PlaySe( SeType.Button_Act );
        ChangeState( State.WcallUpdateItems );
    }
    public void PushedCancelWatchVideo()
    {
        if( ! IsCurrentState( State.WcallUpdateItems ) )
        {
            return;
        }
        SoundMgr.I.PlaySe( SeType.Button_Cancel );
        ChangeState( State.Wait );
    }

    /// <summary>
    /// Enters WatchingVideoAds before showing the ad, so shop buttons that check for Wait or
    /// WcallUpdateItems do nothing meanwhile. EndWatchVideoAndReward, passed to Show, sets
    /// m_GotReward. CallBackReward, the end handler, runs AfterReward a frame later to act on that
    /// flag.
    /// </summary>
    public void PushedWatchVideo()
    {
        if( ! IsCurrentState( State.WcallUpdateItems ) )
        {
            return;
        }
        m_GotReward = false ;
        ChangeState( State.WatchingVideoAds );
        SoundMgr.I.PlaySe( SeType.Button_Act );
        AdMobReward.I.SetEndRewardedHandler( CallBackReward );
        AdMobReward.I.Show( EndWatchVideoAndReward );
    }

    public void EndWatchVideoAndReward()
    {
        m_GotReward = true;
    }

    /// <summary>
    /// With the reward, announces the update, allows a shop update and reloads the base camp scene.
    /// Without it, shows the error and returns to Wait.
    /// </summary>
    public void AfterReward()
    {
        if(m_GotReward)
        {
            if( GameArchive.I.RegionIsJapan() )
            {
                CommonDialog.I.AddText( "お店などのリストを更新します" , 3 );
            }
            else
            {
                CommonDialog.I.AddText( "Update goods in shop" , 3 );
            }

            GameArchive.I.AllowUpdateShop( true );
            SceneSelecter.I.ChangeScene( SCENE.BASE_CAMP , 1.0f );//ショップ更新ナンチャラ
        }
        else
        {
            ErrorWatchVideo();
        }
    }
    /// <summary>
    /// Shows the failure message in the player's region language and returns the shop to Wait.
    /// </summary>
    public void ErrorWatchVideo()
    {
        var str                                 = string.Empty;

        if( GameArchive.I.RegionCode == REGION.JAPANESE )
        {
            str                                 = "報酬を受け取れませんでした。";
        }
        else
        {
            str                                 = "Could not receive the reward.";
        }
        CommonDialog.I.AddText( str , 3 );
        ChangeState( State.Wait );
    }

    public void CallBackReward() ////1フレ後に報酬関数を呼んでくれないとエラーがでる
    {
        // Defers AfterReward through the coroutine below instead of calling it inside the ad
        // callback.
        StartCoroutine( DelayAfterReward() );
    }
    IEnumerator DelayAfterReward()
    {
        // yield return null resumes the coroutine on the next frame.
        yield return null ;
        AfterReward();
    }
}
