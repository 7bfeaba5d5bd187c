/*
 * Drives one unlock panel that serves both items and skills. SetUnlockItem and SetUnlockSkill fill
 * the icon and a detail text chosen by region. The Open methods fade in a dark backdrop and open
 * the main panel on unscaled time. CloseLevelUpPanel fades the backdrop out and tells BaseMainFlow
 * to end whichever unlock state is current. Until the unlock-system tutorial flag is saved,
 * closing shows a tutorial overlay instead; CloseTuto saves the flag and then calls
 * CloseLevelUpPanel again, which now passes the check.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// レベルアップショップを見せるパネル(アイテム、スキル)
/// </summary>
public class LevelUpShopMaster : MonoBehaviour
{
	[SerializeField] private Transform m_MainPanel;
	[SerializeField] private Image m_CanselImage;
	[SerializeField] private Image m_UnlockedItemIconImage;
	[SerializeField] private Text m_DetailText;
	[SerializeField] private GameObject m_UnlockTutoObj;
	[SerializeField] private CanvasGroup m_UnlockTutoCanvas;
	private bool m_IsTuto;

	public void SetUnlockItem(uint _itemId)
    {
		// The icon is set before the lookup, so when an id has no entry the new icon appears next
		// to the previous detail text.
		m_UnlockedItemIconImage.sprite = ItemDefine.GetItemIconSprite(_itemId);

		var param = MasterData.I.GetItemParamFromId(_itemId);
		if(param == null)
		{
			return;
		}

		// Every region other than REGION.JAPANESE gets the English text.
		if(GameArchive.I.RegionCode == REGION.JAPANESE)
		{
			m_DetailText.text = param.DetailJp;
		}
        else
        {
			m_DetailText.text = param.DetailEn;
        }



	}

	public void SetUnlockSkill(int _skillId)
	{
		m_UnlockedItemIconImage.sprite = SkillDefine.GetSkillSprite(_skillId);

		var param = MasterData.I.GetSkillParamFromId(_skillId);
		if (param == null)
		{
			return;
		}

		if (GameArchive.I.RegionCode == REGION.JAPANESE)
		{
			m_DetailText.text = param.DetailJp;
		}
		else
		{
			m_DetailText.text = param.DetailEn;
		}



	}

	public void OpenLevelUpShop()
	{
		// The backdrop starts fully transparent and begins catching clicks only after it reaches
		// 0.8 alpha 0.3 s later.
		m_CanselImage.color = new Vector4(0, 0, 0, 0);
		m_CanselImage.enabled = true;
		m_CanselImage.DOFade(0.8f, 0.3f).OnComplete(() =>
		{
			m_CanselImage.raycastTarget = true;
		});
		UITweener.OpenUiUnscaledTime(m_MainPanel);
	}

	/// <summary>
	/// Same steps as OpenLevelUpShop.
	/// </summary>
	public void OpenLevelUpSkill()
	{
		m_CanselImage.color = new Vector4(0, 0, 0, 0);
		m_CanselImage.enabled = true;
		m_CanselImage.DOFade(0.8f, 0.3f).OnComplete(() =>
		{
			m_CanselImage.raycastTarget = true;
		});
		UITweener.OpenUiUnscaledTime(m_MainPanel);
	}

	public void CloseLevelUpPanel()
	{
		if (!LocalDataMgr.I.m_TutorialData.m_UnlockSystem)
		{
			// Returns before any fading, so the panel stays open while the tutorial is shown.
			OpenTuto();
			return;
		}

		// Clicks stop being caught at once, while the image itself is disabled only when the fade
		// ends.
		m_CanselImage.raycastTarget = false;
		m_CanselImage.DOFade(0.0f, 0.3f).OnComplete(() =>
		{
			m_CanselImage.enabled = false;
			// If the flow is in neither unlock state, the panel closes without notifying it.
			if(BaseMainFlow.I.IsCurrentState(BaseMainFlow.State.UnlockItem))
			{
				BaseMainFlow.I.EndUnlockItem();
			}else if(BaseMainFlow.I.IsCurrentState(BaseMainFlow.State.UnlockSkill))
			{
				BaseMainFlow.I.EndUnlockSkill();
            }
		});
		UITweener.CloseUiUnscaledTime(m_MainPanel);
	}

	public void OpenTuto()
	{
		// Repeated presses while the tutorial is open do not restart the fade.
		if (m_IsTuto)
		{
			return;
		}
		m_IsTuto = true;
		m_UnlockTutoObj.SetActive(true);
		m_UnlockTutoCanvas.DOFade(1.0f, 0.3f).SetUpdate(true);
	}

	public void CloseTuto()
	{
		if(!m_IsTuto)
		{
			return;
		}
		// Cleared before the fade, so a second press during the fade returns early and the save
		// and close run once.
		m_IsTuto = false;
		m_UnlockTutoCanvas.DOFade(0.0f, 0.3f).SetUpdate(true).OnComplete(() =>
			{
				// The flag is saved only after the fade-out completes, and the panel closes then.
				LocalDataMgr.I.m_TutorialData.m_UnlockSystem = true;
				LocalDataMgr.I.Save(LOCAL_DATA.TUTORIAL_DATA);
				m_UnlockTutoObj.SetActive(false);
				CloseLevelUpPanel();
			});
	}

}
