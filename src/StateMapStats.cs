/*
 * DiveMapUi state that opens the status panel through MapBinder, passing null, on entry and closes
 * it on exit.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateMapStats : State<DiveMapUi>
{
    public StateMapStats(DiveMapUi owner) : base(owner)  // 親クラスのコンストラクタ
    {
    }
    public override void Enter()
    {
        MapBinder.I.m_DeepleStatusUi.SetDeepleAndOpen( null );
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
        MapBinder.I.m_DeepleStatusUi.ClosePanel();
    }
}
