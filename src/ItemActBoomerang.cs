/*
 * Boomerang that spins all the time while it moves. It travels 8 units toward the side the
 * character faces over one second, then 32 units back over 2.5 seconds, ending 24 units behind its
 * start. The object is destroyed after five seconds.
 */
using UnityEngine;
using DG.Tweening;

public class ItemActBoomerang : ItemActBase
{
    public override void SetParam(float _value, int _timer)
    {
        SoundMgr.I.PlaySe(SeType.Boormerang);

        //投げる位置、方向で変える
        SIDE _side = PlayerController.I.GetDeepleVect();
        int _x = 0;
        int _rot = 0;
        if (_side == SIDE.RIGHT)
        {
            _x = 1;
            _rot = -360;
        }
        else
        {
            _x = -1;
            _rot = 360;
        }
        // _x is +1 or -1 from the facing side, so the same distances serve both directions.
        transform.DOLocalMoveX(transform.localPosition.x + 8 * _x, 1, false).SetEase(Ease.OutQuad).OnComplete(()=> {
            transform.DOLocalMoveX(transform.localPosition.x - 32 * _x, 2.5f, false).SetEase(Ease.InQuad);
            });
        //演出位置設定
        transform.DOLocalRotate(new Vector3(0, 0, _rot), 0.75f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

        Destroy(gameObject, 5);
        base.SetParam(_value, _timer);
    }

    public override void TimeOut()
    {
        Destroy(gameObject);
        base.TimeOut();
    }
}
