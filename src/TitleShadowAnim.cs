/*
 * Cycles a title's text and outline colors through muted hues without end.
 */
using UnityEngine;
using UnityEngine.UI;
using DG.Tweening;

public class TitleShadowAnim : MonoBehaviour
{
	[SerializeField] private Color[] m_Color;
	[SerializeField] private Text m_Text;
	[SerializeField] private Outline m_Outline;

	// Start is called before the first frame update
	void Start()
	{
		// Each hue is mixed halfway with gray; for example, red (1,0,0) and gray (0.5,0.5,0.5)
		// give (0.75,0.25,0.25).
		Sequence seq = DOTween.Sequence().OnStart(() => 
		{ 
			m_Text.color = Color.Lerp(Color.red, Color.gray, 0.5f);
			m_Outline.effectColor = Color.Lerp(Color.red, Color.gray, 0.5f);
		}
			)
			.Append(m_Text.DOColor(Color.Lerp(Color.yellow,Color.gray,0.5f), 2.0f))
			.Join(m_Outline.DOColor(Color.Lerp(Color.yellow, Color.gray, 0.5f), 2.0f))

			.Append(m_Text.DOColor(Color.Lerp(Color.green, Color.gray, 0.5f), 2.0f))
			.Join(m_Outline.DOColor(Color.Lerp(Color.green, Color.gray, 0.5f), 2.0f))

			.Append(m_Text.DOColor(Color.Lerp(Color.blue, Color.gray, 0.5f), 2.0f))
			.Join(m_Outline.DOColor(Color.Lerp(Color.blue, Color.gray, 0.5f), 2.0f))

			.Append(m_Text.DOColor(Color.Lerp(Color.magenta, Color.gray, 0.5f), 2.0f))
			.Join(m_Outline.DOColor(Color.Lerp(Color.magenta, Color.gray, 0.5f), 2.0f))

			.Append(m_Text.DOColor(Color.Lerp(Color.red, Color.gray, 0.5f), 2.0f))
			.Join(m_Outline.DOColor(Color.Lerp(Color.red, Color.gray, 0.5f), 2.0f));


		// -1 loops forever, and the cycle ends on its starting red, so each restart has no visible
		// jump.
		seq.Play().SetLoops(-1);

	}
}
