/*
 * Holds int grids for map design. The constructor pre-fills the list with ten empty 0-by-0 arrays,
 * so indexes 0 to 9 exist from creation.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// マップデザイン用のマップデータを纏めたクラス
/// </summary>
[System.Serializable]
public class MapDataList
{
    [SerializeField]
    public List<int[,]> m_MapDataList = new List<int[,]>();

    public MapDataList()
    {
        for (int i = 0; i < 10; i++)
        {
            m_MapDataList.Add(new int[0, 0]);
        }
    }
}
