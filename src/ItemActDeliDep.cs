/*
 * Balloon delivery that sells items. All of the selected character's sellable items are sold at
 * once, and the sale returns the earned amount. That amount is shown only after the balloon has
 * risen to local y 10 over five seconds, and then the object destroys itself.
 */
using UnityEngine;
using DG.Tweening;

public class ItemActDeliDep : ItemActBase
{
    [SerializeField]
    private Transform m_Balloon;
    public override void SetParam(float _value, int _timer)
    {
        SoundMgr.I.PlaySe(SeType.ActBalloon);

        //アイテム売却の処理が挟まるので、演出しながらDep変動を考える。
        //要するにここで処理して、DOの終了時に表示開始
        int _addDep = GameArchive.I.SellAllItemForSell(GameArchive.I.m_SelectedDeepleNo);

        // Filled inside the completion callback, where the regional wording is chosen.
        string _text = string.Empty;

        //気球アニメ
        m_Balloon.DOLocalMoveY(10, 5.0f, false)
            .OnComplete(() => {
                // An amount of zero or less counts as having had nothing to sell, and a different
                // message shows.
                if (_addDep > 0)
                {
                    if (GameArchive.I.RegionCode == REGION.JAPANESE)
                    {
                        _text = "アイテムを換金し\n" + _addDep + " DEPを獲得！";
                    }
                    else
                    {
                        _text = "Items have Sold! \nYou Got " + _addDep + " Dep !";
                    }
                    CommonDialog.I.AddText(_text, 3.0f);

                }
                else
                {
                    if (GameArchive.I.RegionCode == REGION.JAPANESE)
                    {
                        _text = "換金用アイテムを持っていなかった・・・";
                    }
                    else
                    {
                        _text = "No item for sell . . . ";
                    }

                    CommonDialog.I.AddText(_text, 3.0f);
                }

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
