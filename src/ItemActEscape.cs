/*
 * Escape balloon: its sprite starts fully transparent and fades in over one second on unscaled
 * time, while the dive manager is told to escape.
 */
using UnityEngine;
using DG.Tweening;

public class ItemActEscape : ItemActBase
{
    [SerializeField]
    private SpriteRenderer m_Renderer;

    public override void SetParam(float _value, int _timer)
    {
        SoundMgr.I.PlaySe(SeType.ActBalloon);

        //気球アニメ、CGで生成したディープルがフェードインで上昇
        m_Renderer.color = new Vector4(1.0f, 1.0f, 1.0f, 0);
        
        m_Renderer.DOFade(1, 1.0f).SetUpdate(true);

        DiveManager.I.FuncEscape(false);

        base.SetParam(_value, _timer);
    }
    public override void TimeOut()
    {
        base.TimeOut();
    }

}
