using UnityEngine;
using DG.Tweening;

public class ItemActAxe : ItemActBase
{
    [SerializeField]
    private Rigidbody2D m_Rigid;

    public override void SetParam(float _value, int _timer)
    {
        SoundMgr.I.PlaySe(SeType.ThrowDownItem);

        //手を離した位置、方向によっても変える
        SIDE _side = PlayerController.I.GetDeepleVect();
        int _x = 0;
        int _rot = 0;
        // The sign of _rot sets the spin: negative z turns clockwise when thrown right, positive
        // turns anticlockwise when thrown left.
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
        transform.localScale = new Vector3(_value, _value, _value);

        m_Rigid.AddForce(new Vector2(_x, 0)*15, ForceMode2D.Impulse);
        // One full turn every 0.7 s, looping until the object is gone.
        transform.DOLocalRotate(new Vector3(0, 0, _rot), 0.7f, RotateMode.LocalAxisAdd).SetEase(Ease.Linear).SetLoops(-1);

        // Removed after 3 s whatever the item timer is.
        Destroy(gameObject, 3);
        base.SetParam(_value, _timer);
    }

    public override void TimeOut()
    {
        Destroy(gameObject);
        base.TimeOut();
    }
}
