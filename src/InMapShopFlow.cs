/*
 * Runs an in-map shop as a state machine that sells a fixed row of five items and buys back items
 * from the current backpack. OpenShoping picks a new random stock and enters Wait. A purchase
 * passes through a confirmation popup state and then either raises backpack slots or adds the item
 * to the backpack, charges DEP and saves. Selling shows one icon per backpack entry in
 * Sell_Select. Confirming rebuilds the backpack from the unsold icons, adds their values to DEP
 * and saves. m_CanSellItem starts at 1 on each open and grows by one per purchase; it caps how
 * many icons may be marked for sale.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InMapShopFlow : StateObjectBase<InMapShopFlow, InMapShopFlow.State>
{
    public Transform m_MainPanelTrans;
    [SerializeField] public Image m_CanselButton;
    public Image m_WcallBackFilter;

    /// <summary>
    /// Colour for price texts the player cannot afford; CheckCanBuyItem switches each price between
    /// this and white.
    /// </summary>
    [SerializeField]
    private Color m_CantBuyColor;
    /// <summary>
    /// Slot index chosen in PushedBuyItemButton, then read by PushedBuyItemForBp and
    /// PayCostAndCheckMasterLevel while the confirmation popup is open.
    /// </summary>
    private int m_PushedItemNo;
    public InMapShopWcallItem m_WcallBuyItem;

    [SerializeField]
    private Text m_MyHaveItemText;
    [SerializeField]
    private Text m_MyBagSlotText;

    public Transform m_SellMainPanel;
    [SerializeField]
    private GameObject m_PrefabSellIcon;
    [SerializeField]
    private GameObject m_SellIconParent;
    [SerializeField]
    private Text m_MerchantItemNumText;

    [SerializeField]
    private ScrollRect m_SellIconScroll;

    /// <summary>
    /// These five arrays are all indexed by the same slot number, so the lengths set in the
    /// inspector must be at least the length of m_BuyItemArray.
    /// </summary>
    [SerializeField] private Image[] m_SellItemImages = new Image[5];
    [SerializeField] private Text[] m_SellItemValues = new Text[5];
    [SerializeField] private GameObject[] m_SoldItemImage = new GameObject[5];
    private uint[] m_BuyItemArray = new uint[5];
    /// <summary>
    /// True once a slot has been bought during this visit; SetBuyableItem clears it and
    /// PayCostAndCheckMasterLevel sets it.
    /// </summary>
    private bool[] m_SoldItem = new bool[5];

    /// <summary>
    /// Total shown by UpdateMerchantItemText: with 1 allowed sale the text reads 6 - 1 = 5.
    /// </summary>
    private int MerchantItemSlotNum = 6;

    private List<SellItemIcon> m_ItemIconList = new List<SellItemIcon>();
    private int m_CanSellItem = 1;
    /// <summary>
    /// Working copy of m_CanSellItem while choosing what to sell; SellFunc commits it and
    /// PushedCanselSellSelect discards it.
    /// </summary>
    public int m_DummyCanSellItem = 1; // 売るアイテムの数を決めている時に使える変数

    public static InMapShopFlow I { get; private set; }
    /// <summary>
    /// The first instance becomes I; a later one destroys only its own component, not its
    /// GameObject.
    /// </summary>
    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    private void Start()
    {
        // 状態クラスリストに状態クラスを追加
        stateList.Add(new StateInMapShopNone(this));
        // These are added in the same order as the State values None through Sell_Wcall; Holding
        // has no state object.
        stateList.Add(new StateInMapShopWait(this));
        stateList.Add(new StateInMapShopWcallItem( this));
        stateList.Add(new StateInMapShopSellSelect(this));
        stateList.Add(new StateInMapShopWcallSell(this));

        stateMachine = new StateMachine<InMapShopFlow>();

        // The shop starts closed and idle until OpenShoping is called.
        ChangeState(State.None);
    }
    //-------- OPEN --------//
    public void OpenShoping()
    {
        // Both counters go back to 1 and the stock is rerolled on every open, so limits and stock
        // do not carry over between visits.
        m_CanSellItem = 1;
        m_DummyCanSellItem = 1;
        SetBuyableItem();
        ChangeState(State.Wait);
    }
    public void CloseShpping()
    {
        // Closing is ignored while the purchase popup is open; the popup must be cancelled or
        // confirmed first.
        if(IsCurrentState(State.Wait) || IsCurrentState(State.Sell_Select))
        {
            SoundMgr.I.PlaySe(SeType.ClosePanel);
            ChangeState(State.None);
            DiveMapUi.I.SetMap();
            DiveMapUi.I.ChangeState(DiveMapUi.State.Wait);
        }
    }

    public void PushedSellButton()
    {
        if (!IsCurrentState(State.Wait)) { return; }

        ChangeState(State.Sell_Select);
    }

    /// <summary>
    /// Rebuilds the sell list from scratch each time Sell_Select is entered. Unity's Destroy takes
    /// effect at the end of the frame, so the old icons are only removed then.
    /// </summary>
    public void SetSellItemUI()
    {
        // ItemIconListの初期化
        m_ItemIconList.Clear();
        // ScrollView内の物をDestroy
        foreach (Transform child in m_SellIconParent.transform)
        {
            Destroy(child.gameObject);
        }

        // BackPack内のアイテムの種類Listの長さイコールItemIconの個数
        BackPackManager.I.SetCurrentBackPack();
        for (int itemIndex = 0; itemIndex < BackPackManager.I.m_CurrentBackPack.m_ItemList.Count; itemIndex++)
        {
            GameObject iconObj = Instantiate(m_PrefabSellIcon, m_SellIconParent.transform, false);
            SellItemIcon sellIcon = iconObj.GetComponent<SellItemIcon>();
            sellIcon.m_IsMapShop = true;
            // One icon per list entry, marked as coming from the backpack; SellFunc later relies
            // on that mark to keep unsold entries.
            sellIcon.SetItemIcon(ITEM_INSIDE.BackPack, BackPackManager.I.m_CurrentBackPack.m_ItemList[itemIndex].ItemId);
            m_ItemIconList.Add(sellIcon);
        }
        m_DummyCanSellItem = m_CanSellItem;

        // Passes true so the count comes from the working copy m_DummyCanSellItem.
        UpdateMerchantItemText(true);
    }
    /// <summary>
    /// Scrolls the list back to the top by setting the content's y to 0, and allows scrolling only
    /// while the panel is open.
    /// </summary>
    public void SetTopScrollContents(bool _parentActive)
    {
        Vector2 apos = m_SellIconParent.GetComponent<RectTransform>().anchoredPosition;
        apos.y = 0;
        m_SellIconParent.GetComponent<RectTransform>().anchoredPosition = apos;
        m_SellIconScroll.enabled = _parentActive;
    }

    /// <summary>
    /// Counts the icons marked Sell and returns true only while that count is below m_CanSellItem.
    /// For example, with a limit of 2 and two icons marked it returns false. It compares against
    /// m_CanSellItem, not the working copy.
    /// </summary>
    public  bool CheckMerchantBag()
    {
        int curSellNum = 0;
        for ( int i = 0; i < m_ItemIconList.Count; ++i )
        {
            if ( m_ItemIconList[i].m_SellorStay == SELL_OR_STAY.Sell )
            {
                ++curSellNum;
            }
        }
        if ( curSellNum >= m_CanSellItem )
        {
            return false;
        }
        return    true;
    }

    /// <summary>
    /// Shows MerchantItemSlotNum minus the allowed sell count. During selection it uses the working
    /// copy; otherwise it uses the committed value. For example, 6 - 3 = 3.
    /// </summary>
    public void UpdateMerchantItemText(bool _isSelecting = false)
    {
        int canSellNum = 0;
        if (_isSelecting)
        {
            canSellNum = m_DummyCanSellItem;
        }
        else
        {
            canSellNum = m_CanSellItem;
        }

        int merchableNum = MerchantItemSlotNum - canSellNum;

        m_MerchantItemNumText.text = merchableNum.ToString();
    }

    /// <summary>
    /// Builds a new backpack with the same max slot count. Marked icons add their m_SellValue to
    /// the total. Unmarked icons from the backpack are copied in list order with a count of 1 each.
    /// Icons that are neither are dropped.
    /// </summary>
    public void SellFunc()
    {
        // 売却して新たにBagを作る
        // 埋まっていない場合はBagからのデータ移行だけやる
        BackPack backPack = new BackPack();
        backPack.m_MaxSlot = BackPackManager.I.m_CurrentBackPack.m_MaxSlot;

        int selledDep = 0;
        for (int item = 0; item < m_ItemIconList.Count; item++)
        {
            if (m_ItemIconList[item].m_SellorStay == SELL_OR_STAY.Sell)
            {
                selledDep += m_ItemIconList[item].m_SellValue;         // 売却したら値段を加算
            }
            else if(m_ItemIconList[item].m_ItemInside == ITEM_INSIDE.BackPack)   // Bagから来たら整理した物を入れる
            {
                backPack.m_ItemList.Add(new BackpackElement(m_ItemIconList[item].m_Id, 1));
            }
        }

        // Commits the working sell count before saving, so later limits and the merchant text use
        // it.
        m_CanSellItem = m_DummyCanSellItem; // これで売却のダミー変数をアップデート
        // 売った後のBagを格納して、保存
        GameArchive.I.SetDeepleBackpack(GameArchive.I.m_SelectedDeepleNo, backPack);
        BackPackManager.I.SetCurrentBackPack();

        GameArchive.I.AddDep(selledDep);

        LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, false, true);
        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        MapBinder.I.m_UiBaseStats.SetDepText();
        // The gained-DEP message is built in Japanese or English depending on the region.
        string getText = string.Empty;
        if ( GameArchive.I.RegionCode == REGION.JAPANESE )
        {
            getText = selledDep + " DEP を手に入れた";
        }
        else
        {
            getText = "Got "+ selledDep + " DEP ";
        }
        CommonDialog.I.AddText(getText, 3f);
        UpdateBackPackInfo();

        UpdateMerchantItemText(false);
    }

    /// <summary>
    /// Selling only happens from Sell_Select. SellFunc runs before the state changes, so the sell
    /// list is still the one being confirmed.
    /// </summary>
    public void PushedDisideSellButton()
    {
        if (IsCurrentState(State.Sell_Select))
        {
            SoundMgr.I.PlaySe(SeType.Button_Buy);

            SellFunc();
            ChangeState(State.Wait);
        }
    }
    public void PushedCanselSellSelect()
    {
        if (IsCurrentState(State.Sell_Select))
        {
            // Throws away any change to the working count; the backpack is untouched because
            // SellFunc is not called.
            m_DummyCanSellItem = m_CanSellItem; // これで売却のダミー変数をアップデート
            SoundMgr.I.PlaySe(SeType.Button_Cancel);
            ChangeState(State.Wait);
        }
    }
    /// <summary>
    /// Fills each stock slot with a random id from the shop list. Unity's Random.Range(int, int)
    /// excludes the upper bound. Each picked value is removed before the next pick, so a value
    /// listed once cannot repeat. The list needs at least as many entries as there are slots; an
    /// empty list makes itemList[0] throw.
    /// </summary>
    public void SetBuyableItem()
    {
        // 販売できる商品のリストを取得
        List<int> itemList = MasterData.I.GetShopItemListFromShopMasterLevel();

        // 商品の初期化
        for (int j = 0; j < m_BuyItemArray.Length; j++)
        {
            int randomItemId = itemList[Random.Range(0, itemList.Count)];  // 販売リストからランダムに売ってる商品を決める
            m_BuyItemArray[j] = (uint)randomItemId;
            itemList.Remove(randomItemId);  // 決まった商品は残りに入れない
        }

        // A new stock starts with no slot marked as bought.
        for(int soldImg = 0; soldImg < m_SoldItemImage.Length; soldImg++)
        {
            m_SoldItemImage[soldImg].SetActive(false);
            m_SoldItem[soldImg] = false;
        }

        for(int itemSlot = 0; itemSlot < m_BuyItemArray.Length;itemSlot++)
        {
            // Loads each slot's icon from the item icon folder plus the file name, and shows its
            // buy price.
            Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(m_BuyItemArray[itemSlot]);
            string loadPath = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON) + param.IconFileName;
            Sprite iconSprite = LoadResource.LoadAt<Sprite>(loadPath);

            m_SellItemImages[itemSlot].sprite = iconSprite;
            m_SellItemValues[itemSlot].text = param.BuyValue.ToString();
        }
        UpdateBackPackInfo();
    }

    /// <summary>
    /// Opens the item detail view for a stock slot; indexes at or past the slot count are ignored.
    /// </summary>
    public void RcvLongTapIcon(int _itemNo)
    {
        if(_itemNo >= m_BuyItemArray.Length)
        {
            return;
        }

        uint itemId = m_BuyItemArray[_itemNo];
        CommonItemDetail.I.SetAndOpen(itemId);
    }


    /// <summary>
    /// Recolours each price against the current DEP: below the price uses m_CantBuyColor, equal or
    /// above uses white. The loop stops at the first slot whose id has no item data, leaving later
    /// slots unchanged.
    /// </summary>
    public void CheckCanBuyItem()
    {
        for (int itemSlot = 0; itemSlot < m_BuyItemArray.Length; itemSlot++)
        {
            int curDep = LocalDataMgr.I.m_GameData.Dep;
            uint itemId = m_BuyItemArray[itemSlot];
            Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(itemId);

            // Itemidが存在しない場合
            if(param == null)
            {
                return;
            }
            
            if (curDep < param.BuyValue)
            {
                m_SellItemValues[itemSlot].color = m_CantBuyColor;
            }
            else
            {
                m_SellItemValues[itemSlot].color = Color.white;
            }
        }
    }
    // Backpackの情報の更新
    void UpdateBackPackInfo()
    {
        int haveItemNum = BackPackManager.I.m_CurrentBackPack.m_ItemList.Count;
        int haveMaxSlot = BackPackManager.I.m_CurrentBackPack.m_MaxSlot;

        m_MyHaveItemText.text = haveItemNum.ToString();
        m_MyBagSlotText.text = haveMaxSlot.ToString();
    }

    /// <summary>
    /// Works only in Wait and for an unsold slot with known item data. It plays the action sound
    /// first and a no-action sound if DEP is short. Otherwise it records the slot, fills the popup
    /// and enters Wcalling_BuyItem.
    /// </summary>
    public void PushedBuyItemButton(int _itemNo)
    {
        if (!IsCurrentState(State.Wait)) { return; }

        if (_itemNo >= m_SellItemImages.Length)
        {
            return;
        }

        if (m_SoldItem[_itemNo])
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }

        Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(m_BuyItemArray[_itemNo]);

        if (param == null)
        {
            return;
        }
        
        SoundMgr.I.PlaySe(SeType.Button_Act);

        // DEP equal to the price is enough to buy.
        if (LocalDataMgr.I.m_GameData.Dep >= param.BuyValue)
        {
            // 選ばれたアイテムスロットの番号
            m_PushedItemNo = _itemNo;
            m_WcallBuyItem.SetWcallItem((uint)param.Id);
            ChangeState(State.Wcalling_BuyItem);
        }
        else
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }
    }
    /// <summary>
    /// Leaves the popup without buying; Wait.Enter reopens the main panel.
    /// </summary>
    public void PushCanselWcallItem()
    {
        if (!IsCurrentState(State.Wcalling_BuyItem))
        {
            return;
        }
        SoundMgr.I.PlaySe(SeType.Button_Cancel);
        ChangeState(State.Wait);
    }
    /// <summary>
    /// Confirms the purchase of the slot in m_PushedItemNo. A backpack-type item raises the
    /// BackPackSlot parameter one level per point of EffectValue. Any other item is appended as one
    /// entry and the backpack is re-sorted. Both branches then go through
    /// PayCostAndCheckMasterLevel.
    /// </summary>
    public void PushedBuyItemForBp()
    {
        if (!IsCurrentState(State.Wcalling_BuyItem)) { return; }

        Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(m_BuyItemArray[m_PushedItemNo]);

        if (param == null)
        {
            return;
        }


        SoundMgr.I.PlaySe(SeType.Button_Buy);

        if( param.ItemType == (int)ITEM_TYPE.BackPack)
        {
            for (int i = 0; i < param.EffectValue; i++)
            {
                GameArchive.I.GetSelectedDeepleParam().LevelUpParam(PARAMATER_UP_TYPE.BackPackSlot, 1);
            }
            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, true, false);
        }
        else
        {
            BackpackElement newItem = new BackpackElement(m_BuyItemArray[m_PushedItemNo], 1);

            BackPackManager.I.m_CurrentBackPack.m_ItemList.Add(newItem);
            BackPackManager.I.SortBackPack(GameArchive.I.m_SelectedDeepleNo);

            LocalDataMgr.I.SaveDeepleData(GameArchive.I.m_SelectedDeepleNo, false, true);
        }

        PayCostAndCheckMasterLevel();
    }
    /// <summary>
    /// Marks the slot as bought, subtracts the price from DEP and raises the sell allowance by one.
    /// For example, two purchases in one visit give m_CanSellItem 3, so up to 3 icons can be marked
    /// and the merchant text reads 3.
    /// </summary>
    void PayCostAndCheckMasterLevel()
    {
        m_SoldItem[m_PushedItemNo] = true;
        m_SoldItemImage[m_PushedItemNo].SetActive(true);

        Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(m_BuyItemArray[m_PushedItemNo]);

        if (param == null)
        {
            return;
        }


        // DEP消費
        GameArchive.I.AddDep(-param.BuyValue);

        // MasterLevel更新
        m_CanSellItem++;

        MapBinder.I.m_UiBaseStats.SetDepText();

        // backpackの数が変わったので初期化しといてやる
        UpdateBackPackInfo();

        LocalDataMgr.I.Save(LOCAL_DATA.GAME_DATA);

        // Returning to Wait runs CheckCanBuyItem again, so the price colours reflect the reduced
        // DEP.
        ChangeState(State.Wait);
    }

    public enum State
    {
        None = 0,
        Wait,
        Wcalling_BuyItem,
        Sell_Select,
        Sell_Wcall,
        Holding,
    }
}
