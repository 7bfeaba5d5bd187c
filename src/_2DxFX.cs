/*
 * Exposes a single global static flag, ActiveShadow, which starts true; the component itself has
 * no behavior.
 */
using UnityEngine;


public class _2DxFX : MonoBehaviour {

    public static bool ActiveShadow = true;
}
