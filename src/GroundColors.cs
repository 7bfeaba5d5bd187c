/*
 * Serializable data holder pairing an inspector-edited name with a color; it has no behavior of
 * its own.
 */
using UnityEngine;

/// <summary>
/// 地面の色。データとしてとっておくためだけのクラス。
/// </summary>
[System.Serializable]
public class GroundColors
{
    [SerializeField]
    private string m_Name = null;

    [SerializeField, Header("Groundに色変え用のカラー")]
    public Color m_Color;


}
