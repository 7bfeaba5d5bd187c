/*
 * Declares the four screen states and one State class per state. Every Enter, Execute and Exit is
 * empty, so the state machine only records the current phase, and UiReachReward drives all
 * behavior through its IsCurrentState checks.
 */
using UnityEngine;

public partial class UiReachReward : StateObjectBase<UiReachReward, UiReachReward.State>
{
    /// <summary>
    /// None is set at start and after leaving, Init during the intro, Open while box and watch
    /// presses are accepted, and Watching while an ad is shown.
    /// </summary>
    public enum State
    {
        None,
        Init,
        Open,
        Watching,
    }

    public class StateReachRewardNone : State<UiReachReward>
    {
        public StateReachRewardNone(UiReachReward owner) : base(owner)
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

    public class StateReachRewardInit : State<UiReachReward>
    {
        public StateReachRewardInit(UiReachReward owner) : base(owner)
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

    public class StateReachRewardOpen : State<UiReachReward>
    {
        public StateReachRewardOpen(UiReachReward owner) : base(owner)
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

    public class StateReachRewardWatching : State<UiReachReward>
    {
        public StateReachRewardWatching(UiReachReward owner) : base(owner)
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


}
