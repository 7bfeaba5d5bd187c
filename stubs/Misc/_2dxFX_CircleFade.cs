// Stand-in for 2DxFX's _2dxFX_CircleFade shader component (the rest of the package is in src/): holds the fade the game sets.
using UnityEngine;

public class _2dxFX_CircleFade : MonoBehaviour
{
    public float _Offset;
}
