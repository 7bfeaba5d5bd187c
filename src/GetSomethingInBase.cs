/*
 * Shows a short pop-up over a world object in the base screen, holding either a "dep" count or a
 * crystal icon. GetDep and GetCrystal hide both contents, enable one of them and start
 * PlayAnimGet. SetTarget must be called to give a target, and it turns on following. Update then
 * moves the rect to the target's converted UI position every frame until the animation sequence
 * completes.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

/// <summary>
/// ベース画面内で、追加の材料を獲得した時の演出を行う
/// </summary>
public class GetSomethingInBase : SelnobexMonoBehaviour
{
	[SerializeField] private RectTransform m_MyRect;
	private Transform m_TargetTransform;
	[SerializeField] private Camera m_worldCamera;
	[SerializeField] private Camera m_UiCamera;
	[SerializeField] private RectTransform m_Canves;
	[SerializeField]
	private RectTransform m_AnimTransf;

	[SerializeField] private GameObject m_DepObj;
	[SerializeField] private Text m_ValueText;
	[SerializeField] private GameObject m_CrystalObj;



	private DG.Tweening.Sequence m_Sequence;
	private bool m_FollowingTarget;

	// Update is called once per frame
	void Update()
	{
		// True only between SetTarget and the end of the animation.
		if (m_FollowingTarget)
		{
			m_MyRect.anchoredPosition = CheckInUiPos();
		}
	}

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
		m_FollowingTarget = true;
	}

	/// <summary>
	/// 獲得アニメーションをおこなう
	/// </summary>
	public void PlayAnimGet()
	{
		// A new pickup kills the running pop-up and restarts it from zero scale instead of
		// blending the two.
		m_Sequence.Kill();
		m_AnimTransf.localScale = Vector2.zero;
		m_AnimTransf.anchoredPosition = Vector2.zero;

		// Timeline: from 0 to 0.3 s the pop-up grows to full size while rising 100 units; at 2.0 s
		// it shrinks and returns to the origin, ending at 2.3 s. SetUpdate(true) runs the tweens
		// on unscaled time.
		m_Sequence = DG.Tweening.DOTween.Sequence().Append(m_AnimTransf.DOScale(Vector3.one, 0.3f).SetUpdate(true))//表示
			.Join(m_AnimTransf.DOAnchorPos(new Vector2(0, 100), 0.3f).SetUpdate(true))
			.Insert(2.0f,m_AnimTransf.DOScale(Vector3.zero, 0.3f).SetUpdate(true))//フェードアウト
			.Join(m_AnimTransf.DOAnchorPos(new Vector2(0,0), 0.3f).SetUpdate(true))
			.OnComplete(() =>
			{
				// A killed sequence does not fire OnComplete, so a replay that interrupts this one
				// keeps following the target.
				m_FollowingTarget = false;
			});

    }

    private void DelAll()
    {
		m_DepObj.SetActive(false);
		m_CrystalObj.SetActive(false);
    }

	public void GetDep(int _value)
	{
		DelAll();
		// For example, 5 shows as "x 5".
		m_ValueText.text = "x " + _value;
		m_DepObj.SetActive(true);
		PlayAnimGet();
	}

	public void GetCrystal()
	{
		DelAll();
		m_CrystalObj.SetActive(true);
		PlayAnimGet();
	}
	
}
