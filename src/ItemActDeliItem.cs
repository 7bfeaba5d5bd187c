/*
 * Balloon delivery for items. All of the selected character's items move to storage at once. After
 * the balloon rises to local y 10 over five seconds, a delivery message shows and the object
 * destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class ItemActDeliItem : ItemActBase
{
    [SerializeField]
    private Transform m_Balloon;
    public override void SetParam(float _value, int _timer)
    {
        SoundMgr.I.PlaySe(SeType.ActBalloon);

        string _text = string.Empty;

        // The move happens before the animation starts, so the items are already in storage by the
        // time the message appears.
        GameArchive.I.MoveAllItemToStorage(GameArchive.I.m_SelectedDeepleNo);

        //気球アニメ
        m_Balloon.DOLocalMoveY(10, 5.0f, false)
            .OnComplete(() => {

                if (GameArchive.I.RegionIsJapan())
                {
                    _text = "拠点に荷物を送り届けた";
                }
                else
                {
                    _text = "It delivered the package to the base.";
                }

                CommonDialog.I.AddText(_text, 3.0f);

                //演出終了
                Destroy(this.gameObject);
            }
            );
        base.SetParam(_value, _timer);
    }
    public override void TimeOut()
    {
        Destroy(gameObject);
        base.TimeOut();
    }
}
