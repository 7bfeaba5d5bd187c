/*
 * Places a UI RectTransform at a world Transform's screen position taken from Camera.main, updated
 * in Update while m_Follow is on and a target is set.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;


/// <summary>
/// 指定したTransformを追従する
/// </summary>
public class RectFollowTransformOverlay : SelnobexMonoBehaviour
{
	[SerializeField] private RectTransform m_MyRect;
	[SerializeField]private Transform m_TargetTransform;
	public bool m_Follow;

	/// <summary>
	/// 画面内UI座標を確認する
	/// </summary>
	/// <returns></returns>
	public Vector3 CheckInUiPos()
	{
		// Returns screen pixel coordinates, and no canvas conversion is applied before they are
		// written to anchoredPosition.
		return RectTransformUtility.WorldToScreenPoint(Camera.main, m_TargetTransform.position);
	}

	public void SetTarget(Transform _target)
	{
		m_TargetTransform = _target;
	}

	// Update is called once per frame
	private void Update()
	{
		if (m_TargetTransform && m_Follow)
		{
			m_MyRect.anchoredPosition = CheckInUiPos();
		}
	}
}
