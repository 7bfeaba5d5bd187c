/*
 * Handles one row in a buy/sell list. SetItemIcon loads the icon and sell value from master data,
 * PushedButton toggles the row between Stay and Sell and tints it, and a long tap opens item
 * details. In a map shop, marking a row for sale is refused when InMapShopFlow's CheckMerchantBag
 * fails, and each toggle lowers or raises m_DummyCanSellItem and refreshes the merchant text.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// 売買リストボタンら典型クラス
/// </summary>
public class SellItemIcon : MonoBehaviour
{
	[SerializeField] private Image m_IconImage;
	[SerializeField] private Text m_ValueText;
	[SerializeField] private Image m_ButtonImage;
	public ITEM_INSIDE m_ItemInside;
	public SELL_OR_STAY m_SellorStay;
	public uint m_Id;
	public int m_SellValue;
	public bool m_IsMapShop;

    public void SetItemIcon(ITEM_INSIDE _inside, uint _itemId)
	{
		m_ItemInside = _inside;
		m_Id = _itemId;
		var param = MasterData.I.GetItemParamFromId(_itemId);
		if(param == null)
		{
			// An id with no master entry removes the whole row, although m_ItemInside and m_Id
			// have already been set.
			Destroy(this.gameObject);
			return;
		}
		m_IconImage.sprite = ItemDefine.GetItemIconSprite(_itemId);
		m_SellValue = param.SellValue;
		m_ValueText.text = m_SellValue.ToString();

	}

	public void PushedButton()
	{
		switch (m_SellorStay)
		{
			case SELL_OR_STAY.Stay:
				if(m_IsMapShop)
				{
					if(!InMapShopFlow.I.CheckMerchantBag())
					{
						SoundMgr.I.PlaySe(SeType.Button_NoAct);
						return;
					}
					// Marking decrements and unmarking increments, so a Stay, Sell, Stay round
					// trip leaves the count unchanged.
					InMapShopFlow.I.m_DummyCanSellItem--;
					InMapShopFlow.I.UpdateMerchantItemText();
				}
                SoundMgr.I.PlaySe(SeType.Button_Act);
                m_SellorStay = SELL_OR_STAY.Sell;
				m_ButtonImage.color = Color.green;
				break;
			case SELL_OR_STAY.Sell:
				// Unmarking is never refused.
				SoundMgr.I.PlaySe(SeType.Button_Cancel);
				if (m_IsMapShop)
				{
					InMapShopFlow.I.m_DummyCanSellItem++;
					InMapShopFlow.I.UpdateMerchantItemText();
				}
                m_SellorStay = SELL_OR_STAY.Stay;
				m_ButtonImage.color = Color.white;
				break;
		}
	}

	/// <summary>
	/// リストを長押しすると
	/// アイテムの詳細を見られるようにする
	/// </summary>
	public void RcvLongTap()
	{
		CommonItemDetail.I.SetAndOpen(m_Id);
    }
}
