/*
 * Bat state that stops the bat's animation, then pulses its sprite twice and shakes it for a
 * second. When the shake finishes it calls ActivateBomb on the owner, all through chained DOTween
 * completion callbacks.
 */
using UnityEngine;
using DG.Tweening;

public class BatPrepareBomb : State<AiBat>
{
    private float UpdateTime;

	public BatPrepareBomb( AiBat owner ) : base( owner )
	{
	}

	public override void Enter()
	{
        // Execute and Exit are empty, so the whole sequence is driven by the tweens started here.
        Owner.m_anim.Play("Stop");

        // 振動開始
        Owner.m_SpriteR.transform
            .DOPunchScale(Vector3.one, 1f, 10, 1f)
            .SetLoops(2)
            .OnComplete(() => {
                // 振動
                 Owner.m_SpriteR.transform
                    .DOShakePosition(1f, 0.25f, 30, 90, false, true)
                    .OnComplete(() => { 
                    // 爆発
                   Owner.ActivateBomb();
               });
        });
    }

	public override void Execute()
	{
	}

	public override void Exit()
	{
	}
}
