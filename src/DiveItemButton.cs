using UnityEngine;
using UnityEngine.UI;

public class DiveItemButton : MonoBehaviour
{
	// Icon生成時の親
	[SerializeField, Header("Icon生成時の親")]
	private GameObject m_IconParent;

	public int m_ItemListNo;
	public uint m_MyItemId;
	/// <summary>
	/// アイテムボタンを生成する
	/// </summary>
	/// <param name="_no"></param>
	/// <param name="_itemId"></param>
	/// <param name="_num"></param>
	public	void SetItemButton( int _no, uint _itemId, uint _num = 1 )
	{
		// DiveMainFlow receives this button on push and reads its list slot and item id.
		this.m_ItemListNo = _no;	// 自分がリストの何番目に登録されているか
		this.m_ItemListNo = _no;			// アイテムリストの中の配列の数
		this.m_MyItemId = _itemId;		// アイテムのID

		// itemIcon生成ルーチン
		ItemIcon icon = m_IconParent.AddComponent<ItemIcon>();
		// Each call adds another ItemIcon component to m_IconParent.
		icon.Instance( _itemId, _num , m_IconParent );
	}

	/// <summary>
	/// 自分が押されたら切る
	/// </summary>
	public void PushThisButton()
	{
		DiveMainFlow.I.RcvPushedItemButton(this);
	}

	public void RcvLongTap()
	{
		// A long tap opens the detail view for this button's item id.
		CommonItemDetail.I.SetAndOpen(m_MyItemId);
	}
}
