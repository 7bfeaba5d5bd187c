/*
 * Spider web that scales with _value and grows its sprite in over 0.3 s. It tells PlayerController
 * when a "Player"-tagged collider enters or leaves. TimeOut disables the collider and shrinks the
 * sprite before destroying the web.
 */
using UnityEngine;
using DG.Tweening;

public class ItemActSpiderWeb : ItemActBase {

	[SerializeField] ParticleSystem m_Effect;
	[SerializeField] Transform m_SpriteTrans;
	[SerializeField] PolygonCollider2D m_Coll;

	public override void SetParam(float _value, int _timer)
	{
		Vector3 l_scale = this.transform.localScale;
		// Multiplies the prefab's own scale, so a _value of 2 doubles it.
		l_scale *= _value;
		this.transform.localScale = l_scale;
		
		SoundMgr.I.PlaySe(SeType.OpenBag);	// セーフならSE鳴らす
		m_SpriteTrans.DOScale(1f,0.3f);
		m_Effect.Play();

		base.SetParam (_value, _timer);
	}

	void OnTriggerEnter2D(Collider2D _coll)
	{
		if( _coll.tag == "Player" )
		{
			PlayerController.I.SpiderWeb(true);
		}
	}

	void OnTriggerExit2D(Collider2D _coll)
	{
		if( _coll.tag == "Player" )
		{
			PlayerController.I.SpiderWeb(false);
		}

	}
	public override void TimeOut()
	{
		m_Coll.enabled = false;
		// base.TimeOut runs only after the shrink finishes, together with the destroy.
		m_SpriteTrans.DOScale(0f,0.3f).OnComplete(
			() => {
				Destroy(this.gameObject);
				base.TimeOut ();
			});
	}
}
