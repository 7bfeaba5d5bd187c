/*
 * Forwards the layer number passed to PushedButton, unchanged, to
 * BaseMainFlow.I.RcvSelectedMoveBase; the component keeps no state.
 */
using UnityEngine;
using UnityEngine.UI;

/// =================================================================================================
/// <summary>
/// スクリーンタッチで層移動する
/// </summary>
/// =================================================================================================
public class MoveLayerButton : MonoBehaviour
{
    //------------
    // Public 関数
    //------------
    public void PushedButton(int _layernum)
    {
        BaseMainFlow.I.RcvSelectedMoveBase(_layernum);
    }
}
