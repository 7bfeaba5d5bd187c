/*
 * Shows one deeple's state on a base-screen button and forwards a tap to BaseMainFlow with this
 * button's slot number. SetDeepleButton switches the hire, lost and stats markers from the given
 * parameter; for a living deeple it also loads one sprite per looks element and writes HP and
 * armor durability.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// ベース画面に並んだ、Deepleボタンの制御
/// </summary>
public class DeepleButton : MonoBehaviour
{
	[SerializeField] private int m_No;
	[SerializeField] private GameObject m_DeepleRoot;
	[SerializeField] private GameObject m_HireObj;//雇用するか
	[SerializeField] private GameObject m_LostObj;//ロストしたか
	[SerializeField] private Text m_HpText;
	[SerializeField] private Text m_ArmorText;

	//ダイブ前のstats
	[SerializeField] private GameObject m_StatsObj;
	[SerializeField] private GameObject m_LetsHireObj;//雇ってもらえるディープル

	/// <summary>
	/// The inspector may replace this initial array, but the loop below reads one image per
	/// DEEPLE_LOOKS_ELEMENT value by its integer index, so the array needs at least that many
	/// entries in enum order.
	/// </summary>
	[SerializeField] private Image[] m_DeepleLooksImage = new Image[System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length];

	public void pushed()
	{
		BaseMainFlow.I.PushedDeeple(m_No);
	}

	public void SetLetsHire()
	{
		m_LetsHireObj.SetActive(true);
	}

	public void SetDeepleButton(DeepleParamater _param)
	{
		// The lost marker is set separately from the dead flag, so both markers can show at once.
		m_HireObj.SetActive(_param.IsDead);
		m_LostObj.SetActive(_param.IsLost);
		m_StatsObj.SetActive(!_param.IsDead);
		if (_param.IsDead)
		{
			m_DeepleRoot.SetActive(false);
		}
		else
		{
			for(int i = 0; i < System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length; i++)
			{
				m_DeepleLooksImage[i].sprite = LoadResource.LoadAt<Sprite>(ResourcePath.GetDeepleLooksSpritePath((DEEPLE_LOOKS_ELEMENT)i,_param.m_LooksArray[i]));
			}

			m_HpText.text = _param.m_NowHp.ToString();
			m_ArmorText.text = _param.m_ArmorData.m_Durability.ToString();

			m_DeepleRoot.SetActive(true);
		}
	}
}
