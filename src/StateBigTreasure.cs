/*
 * Defines three states for the big treasure chest panel, one for each UiBigTreasure.State value,
 * and each is bound to its owner through the base constructor. Every Enter, Execute and Exit body
 * is empty. The panel uses the current state only as a gate: SelectedCard accepts a pick only in
 * Wait.
 */
using UnityEngine;

public class StateBigTreasureNone : State<UiBigTreasure>
{
    public StateBigTreasureNone(UiBigTreasure owner) : base(owner)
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

public class StateBigTreasureWait : State<UiBigTreasure>
{
    public StateBigTreasureWait(UiBigTreasure owner) : base(owner)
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

public class StateBigTreasureOpen : State<UiBigTreasure>
{
    public StateBigTreasureOpen(UiBigTreasure owner) : base(owner)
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
