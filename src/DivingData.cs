/*
 * Plain data holder for one diver's dive state. The level field starts at 1 and every other field
 * takes its default.
 */
using UnityEngine;
using DeepleProtocol;

/// <summary>
///各ローカルデータをまとめたクラス
/// </summary>
public class DivingData
{
    public DeepleNo m_DeepleNo;
    public int m_ArrayNo;
    public bool isLost;
    public int m_CurrrentLevel = 1;
    public DIFFICULTY m_MyDifficulty;
}
