/*
 * Fills the purchase confirmation popup for one item id with its icon, name and detail in Japanese
 * or English, and its price. It also decides whether the buy button is interactable. If the id has
 * no item data, it returns and leaves the previous contents showing.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class InMapShopWcallItem : MonoBehaviour
{
    [SerializeField]
    private Image m_ItemIcon;
    [SerializeField]
    private Text m_ItemName;
    [SerializeField]
    private Text m_ValueText;
    [SerializeField]
    private Text m_ItemDetail;
    [SerializeField]
    private Button m_BuyForBackpackButton;
    [SerializeField]
    private Shadow m_BuyForBackpackShadow;
    public void SetWcallItem(uint _itemId)
    {
        Entity_ItemParam.Param param = MasterData.I.GetItemParamFromId(_itemId);

        if (param == null)
        {
            return;
        }

        string loadPath = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON) + param.IconFileName; // <-必要 
        m_ItemIcon.sprite = LoadResource.LoadAt<Sprite>(loadPath);
        if ( GameArchive.I.RegionCode == REGION.JAPANESE )
        {
            m_ItemName.text = param.NameJp;
            m_ItemDetail.text = param.DetailJp;
        }
        else
        {
            m_ItemName.text = param.NameEn;
            m_ItemDetail.text = param.DetailEn;
        }             
        m_ValueText.text = param.BuyValue.ToString();

        // Backpack枠の満杯チェック
        ITEM_TYPE thisItemType = (ITEM_TYPE)param.ItemType;
        int slotMax = BackPackManager.I.m_CurrentBackPack.m_MaxSlot;

        bool canBuy = true;


        DeepleParamater deepleParam = GameArchive.I.GetSelectedDeepleParam();
        Entity_StageParam.Param stageParam = MasterData.I.GetStageParamFromId(deepleParam.m_CurrentStage);
        // 満杯チェック
        if (BackPackManager.I.m_CurrentBackPack.m_ItemList.Count >= slotMax)
        {
            canBuy = false;
        }
        else
        {
            canBuy = true;
        }

        // BackPackアイテムチェック
        if (thisItemType == ITEM_TYPE.BackPack)
        {
            if (GameArchive.I.GetSelectedDeepleParam().m_ParamUpLevelNum[(int)PARAMATER_UP_TYPE.BackPackSlot] >= DeepleDefine.PARAM_UP_LEVEL_MAX)
            {
                canBuy = false;
            }
            else
            {
                canBuy = true;
            }
        }

        // 購入ボタンの表示　不表示を決める
        m_BuyForBackpackButton.interactable = canBuy;
        m_BuyForBackpackShadow.enabled = canBuy;

    }
}
