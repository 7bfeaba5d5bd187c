// Stand-in for 2DxFX's _2dxFX_Offset shader component (the rest of the package is in src/): holds the offset the game scrolls.
using UnityEngine;

public class _2dxFX_Offset : MonoBehaviour
{
    public float _OffsetX;
}
