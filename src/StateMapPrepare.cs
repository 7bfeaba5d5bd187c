/*
 * DiveMapUi state whose Enter, Execute and Exit hooks all do nothing.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateMapPrepare : State<DiveMapUi>
{
    public StateMapPrepare(DiveMapUi owner) : base(owner)  // 親クラスのコンストラクタ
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
