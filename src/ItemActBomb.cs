/*
 * Dropped bomb: it is scaled by the dive's bomb-rate multiplier and falls 12 units in one second
 * with an easing in. It then hides its sprite and mask, plays its particle effect and turns on its
 * circle collider. The collider goes off again after the effect's main duration, and the object is
 * destroyed two seconds after activation.
 */
using UnityEngine;
using DG.Tweening;

public class ItemActBomb : ItemActBase
{
    [SerializeField]
    private ParticleSystem m_Effect;
    [SerializeField]
    private CircleCollider2D m_Collider;
    [SerializeField]
    private SpriteRenderer m_BombSprite;
    [SerializeField]
    private SpriteMask m_mask;
    public override void SetParam(float _value, int _timer)
    {
        SoundMgr.I.PlaySe(SeType.ThrowDownItem);

        //演出位置設定
        _value *= DiveManager.I.m_NowParam.AddBombRate;
        gameObject.transform.localScale = new Vector3(_value,_value,_value);
        transform.DOMoveY(transform.position.y - 12, 1, false).SetEase(Ease.InQuad).OnComplete(ActiveBomb);

        base.SetParam(_value, _timer);
    }
    private void ActiveBomb()
    {
        SoundMgr.I.PlaySe(SeType.ActivateBomb);

        m_mask.enabled = false;

        m_BombSprite.enabled = false;
        m_Effect.Play();
        m_Collider.enabled = true;
        Invoke("CollDeath", m_Effect.main.duration);
        Destroy(gameObject, 2.0f);
    }

    private void CollDeath()
    {
        m_Collider.enabled = false;
    }
}
