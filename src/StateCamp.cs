/*
 * Defines three states for the camp panel, matching UiCamp.State's None, Wait and Open. Every
 * Enter, Execute and Exit body is empty. UiCamp uses the current state only as a gate: it accepts
 * card picks in Wait and closes only from Open.
 */
using UnityEngine;

public class StateCampNone : State<UiCamp>
{
    public StateCampNone(UiCamp owner) : base(owner)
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

public class StateCampWait : State<UiCamp>
{
    public StateCampWait(UiCamp owner) : base(owner)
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

public class StateCampOpen : State<UiCamp>
{
    public StateCampOpen(UiCamp owner) : base(owner)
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
