/*
 * Decoy: it registers its own transform as the dive's dummy player. Its sprite bobs up and down by
 * 0.25 in a loop while shrinking to zero over the item's timer. On TimeOut it hands the dummy role
 * back to the player's transform before destroying itself.
 */
using UnityEngine;
using DG.Tweening;

public class ItemActDummyDeeple : ItemActBase
{
    [SerializeField]
    private SpriteRenderer m_BombSprite;

    public override void SetParam(float _value, int _timer)
    {
        SoundMgr.I.PlaySe(SeType.ActBalloon);

        //ダミー作成
        DiveManager.I.SetDummyPlayerTransf(transform);

        m_BombSprite.transform.DOScale(0, _timer).SetEase(Ease.InQuint);
        var seq = DOTween.Sequence()
            .Append(m_BombSprite.transform.DOLocalMoveY(0.25f, 0.5f).SetEase(Ease.InOutCubic))
            .Append(m_BombSprite.transform.DOLocalMoveY(0.00f, 0.5f).SetEase(Ease.InOutCubic));
        seq.Play().SetLoops(-1);

        base.SetParam(_value, _timer);
    }
    public override void TimeOut()
    {
        DiveManager.I.SetDummyPlayerTransf(PlayerController.I.transform);
        Destroy(gameObject);
    }
}
