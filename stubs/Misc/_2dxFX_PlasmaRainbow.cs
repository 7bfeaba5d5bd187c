// Stand-in for 2DxFX's _2dxFX_PlasmaRainbow shader component (the rest of the package is in src/): the game only adds it.
using UnityEngine;

public class _2dxFX_PlasmaRainbow : MonoBehaviour
{
}
