/*
 * DiveMapUi state that opens the main map tutorial on entry; Exit does nothing, so leaving does
 * not close it.
 */
using UnityEngine;
using UnityEngine.UI;

public class StateMapTutorial : State<DiveMapUi>
{
    public StateMapTutorial(DiveMapUi owner) : base(owner)  // 親クラスのコンストラクタ
    {
    }
    public override void Enter()
    {
        MapTutorial.I.OpenMainTuto();
    }
    public override void Execute()
    {
    }
    public override void Exit()
    {
    }
}
