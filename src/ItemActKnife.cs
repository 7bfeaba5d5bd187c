/*
 * Throws a spinning knife horizontally toward the side the Deeple faces. The knife is destroyed
 * after 3 seconds.
 */
using UnityEngine;

using DG.Tweening;

public class ItemActKnife : ItemActBase {

	[SerializeField] Rigidbody2D m_Rigid;

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.ThrowItem);	// セーフならSE鳴らす

		// デープルの向き方向に入射させる
		SIDE side = PlayerController.I.GetDeepleVect();
		int l_dir = 0;
		int l_rot = 0;
		if( side == SIDE.RIGHT )
		{
			l_dir = 1;
			l_rot = -360;
		}
		else
		{
			l_dir = -1;
			l_rot = 360;
		}
		// A larger _value lightens the body, so the same 15-unit impulse sends it faster. Example:
		// mass 2 with a _value of 1 becomes 1.5.
		m_Rigid.mass -= _value/2;
		m_Rigid.AddForce( new Vector2(l_dir,0f)	* 15.0f, ForceMode2D.Impulse );

		// The time per full turn shrinks as _value grows: 0.7 s at 1 and 0.35 s at 2.
		float l_time = 0.7f/_value;
		this.transform.DOLocalRotate( new Vector3( 0, 0, l_rot ), l_time, RotateMode.LocalAxisAdd ).SetEase(Ease.Linear).SetLoops(-1);

		Destroy(this.gameObject,3);

		base.SetParam (_value, _timer);
	}

	public override void TimeOut()
	{
		Destroy(this.gameObject);
		base.TimeOut ();
	}
}
