/*
 * Floating bomb. SetParam scales it by the dive's bomb rate, bobs the sprite in an endless up-down
 * tween and arms it 3 seconds later. ActiveBomb hides the sprite, plays the blast and turns on the
 * hit collider for the effect's duration, and the object is destroyed 2 seconds after arming.
 */
using UnityEngine;

using DG.Tweening;

public class ItemActFloatBomb : ItemActBase {

	[SerializeField] ParticleSystem m_Effect;
	[SerializeField] CircleCollider2D m_Collider;
	[SerializeField] SpriteRenderer m_BombSprite;
	[SerializeField] SpriteMask m_mask;

	public override void SetParam(float _value, int _timer)
	{
		SoundMgr.I.PlaySe(SeType.ActBalloon, 1f);	// セーフならSE鳴らす

		// Example: a _value of 1.5 with a bomb rate of 2 gives 3 times scale.
		_value *= DiveManager.I.m_NowParam.AddBombRate;

		this.gameObject.transform.localScale = new Vector3(_value, _value, _value);

		Sequence sequence = DOTween.Sequence();
		sequence.Append(m_BombSprite.transform
			.DOLocalMoveY(0.25f, 0.5f)
			.SetEase(Ease.InOutCubic))
			.Append(m_BombSprite.transform
			.DOLocalMoveY(0, 0.5f)
			.SetEase(Ease.InOutCubic))
			.Play()
			.SetLoops(-1);

		Invoke("ActiveBomb", 3);

		base.SetParam(_value, _timer);
	}

	void ActiveBomb()
	{
		SoundMgr.I.PlaySe(SeType.ActivateBomb);	// セーフならSE鳴らす

		m_mask.enabled = false;
		m_BombSprite.enabled = false;

		m_Effect.Play();

		m_Collider.enabled = true;
		Invoke("CollDeath", m_Effect.main.duration);

		Destroy(this.gameObject, 2);
	}

	void CollDeath()
	{
		m_Collider.enabled = false;
	}
}
