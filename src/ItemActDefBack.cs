using UnityEngine;
using DG.Tweening;

public class ItemActDefBack : ItemActBase
{
    private Sequence m_BlinkAnim;
    private SpriteRenderer m_SpikeBackSprite;

    public static ItemActDefBack I { get; private set; }
    private void Awake()
    {
        // A new instance ends the older one first, so the old TimeOut clears the spike back before
        // this instance's SetParam sets it again.
        if (I != null)
        {
            I.TimeOut();
            Destroy(I.gameObject);
        }
        I = this;
    }
    public override void SetParam(float _value, int _timer)
    {
        //ダメージ受けるときに消費して、1回ダメージ無効するアイテム
        //タイマーあるけど、受けてなければ消えないのがそういえば今までのと違うかも

        SoundMgr.I.PlaySe(SeType.SetSkill);

        PlayerController.I.SetSpikeBack(true); 
        m_SpikeBackSprite = PlayerController.I.GetSpikeSpriteR();

        m_BlinkAnim.Kill();
        // For example, a timer of 10 starts the blink after 7 seconds.
        float _blinkDelay = _timer - 3.0f;
        Invoke("StartBlink",_blinkDelay);

        base.SetParam(_value, _timer);
    }
    public void StartBlink()
    {
        if (m_SpikeBackSprite)
        {
            m_BlinkAnim = DOTween.Sequence()
                .Append(m_SpikeBackSprite.DOFade(0, 0.4f))
                .Append(m_SpikeBackSprite.DOFade(1, 0.2f))
                ;

            // The blink loops, fading out over 0.4 seconds and back in over 0.2, until it is
            // killed.
            m_BlinkAnim.Play().SetLoops(-1);
        }
    }

    public override void TimeOut()
    {
        m_BlinkAnim.Kill();
        PlayerController.I.SetSpikeBack(false);
        Destroy(gameObject);
        base.TimeOut();
    }
}
