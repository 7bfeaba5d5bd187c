/*
 * Keeps a UI RectTransform over a world Transform by converting the target's position through the
 * world camera, the UI camera and the canvas rect.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// 指定したTransformを追従する
/// </summary>
public class RectFollowTransform : SelnobexMonoBehaviour
{
	[SerializeField] private RectTransform m_MyRect;
	private Transform m_TargetTransform;
	public bool m_Follow;
	[SerializeField] private Camera m_worldCamera;
	[SerializeField] private Camera m_UiCamera;
	[SerializeField] private RectTransform m_Canves;

	/// <summary>
	/// 画面内UI座標を確認する
	/// </summary>
	/// <returns></returns>
	public Vector3 CheckInUiPos()
	{
		return ConvertTransfToCameraRect(m_TargetTransform, m_worldCamera, m_UiCamera, m_Canves);
	}

	public void SetTarget(Transform _target)
	{
		m_TargetTransform = _target;
	}

	// Update is called once per frame
	private void LateUpdate()
	{
		// Needs both a target and m_Follow. LateUpdate runs after every Update, so target moves
		// made earlier in the same frame are picked up.
		if(m_TargetTransform && m_Follow)
		{
			m_MyRect.anchoredPosition = CheckInUiPos();
		}
	}
}
