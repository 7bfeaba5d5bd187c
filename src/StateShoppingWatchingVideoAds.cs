/*
 * Shop state held while a rewarded video plays. It does nothing itself, but it keeps Wait-only and
 * WcallUpdateItems-only buttons inert.
 */
using UnityEngine;

public class StateShoppingWatchingVideoAds : State<UiShoppingFlow>
{
    public StateShoppingWatchingVideoAds(UiShoppingFlow owner) : base(owner)
    {
    }
    public override void Enter()
    {
    }

    public override void Execute()
    {
    }

    public override void Exit()
    {
    }
}
