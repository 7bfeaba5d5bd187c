/*
 * Shows one stored item as a toggle button. SetStorageButton loads the item's icon and sets the on
 * flag from whether the item starts in the backpack. PushedButton flips that flag only when the
 * destination still has free room. ChangeColor tints the button green while the flag is on, and
 * other code can read m_IsOn to learn which side the item belongs to.
 */
using UnityEngine;
using UnityEngine.UI;

public class UiButtonStorageItem : MonoBehaviour {

	[SerializeField]
	Image m_ButtonImage;

	[SerializeField]
	Button m_ThisButton;

	[SerializeField]
	Image m_ItemIconImage;

	// フラグ
	public bool m_IsOn;
	public uint m_Id;

	public void SetStorageButton(uint _id, uint _num, bool _isBackpackItem) {
		// どうぐのアイコンをセット
		m_Id = _id;
		string fileName = MasterData.I.GetItemParamFromId(_id).IconFileName;
		string path = ResourcePath.GetPath(ResourcePath.RESOURCE_TYPE.ITEM_ICON) + fileName;
		Sprite spr = LoadResource.LoadAt<Sprite>(path);
		// If the sprite fails to load, the image keeps whatever sprite it already had.
		if (spr) {
			m_ItemIconImage.sprite = spr;
		}

		// これがBackpackのものならフラグを、それ以外ならfalseを
		if (_isBackpackItem) {
			m_IsOn = true;
		} else {
			m_IsOn = false;
		}
		ChangeColor();
	}

	// 倉庫のアイテムを押したとき
	public void PushedButton() {
		
		// フラグがTrue(バックパックに入っている)なら
		if (m_IsOn) {
			// 倉庫の残りがあるなら、倉庫に入れる
			if (BaseMainFlow.I.CountStorangeNow() < StorageMgr.I.MyStaroge.m_MaxNum) {
				SoundMgr.I.PlaySe(SeType.Button_Act);
				// The flag flips only after the capacity check passes; when the target side is
				// full, the refusal sound plays and the early return leaves the counter text and
				// colour untouched.
				m_IsOn = false;
			} else {
				SoundMgr.I.PlaySe(SeType.Button_NoAct); return;  // 倉庫の残りなし📦
			}
		}
		// falseなら
		else {
			// バックパックの残りがあるなら、バックパックに入れる
			if (BaseMainFlow.I.CountBackPackNow() < BackPackManager.I.m_CurrentBackPack.m_MaxSlot) {
				SoundMgr.I.PlaySe(SeType.Button_Act);
				m_IsOn = true;
			} else {
				SoundMgr.I.PlaySe(SeType.Button_NoAct); return;
			}
		}
		// 残りの数を表示するフォントを更新
		BaseMainFlow.I.BaseUi.m_UiSetBackPack.SetText();
		ChangeColor();
	}

	// バックパックにある時は色をかえる
	public void ChangeColor() {
		if (m_IsOn) {
			m_ButtonImage.color = Color.green;
		} else {
			m_ButtonImage.color = Color.white;
		}
	}

	// アイテムを長押ししたとき、アイテムの詳細が見れるように
	public void RcvLongTap() {
		CommonItemDetail.I.SetAndOpen(m_Id);
	}
}
