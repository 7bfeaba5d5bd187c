// Stand-in for 2DxFX's _2dxFX_4Gradients shader component (the rest of the package is in src/): the game only enables it.
using UnityEngine;

public class _2dxFX_4Gradients : MonoBehaviour
{
}
