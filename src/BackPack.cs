using System.Collections.Generic;
using System;
using UnityEngine;

/// ばっくぱっく
[System.Serializable]
public class BackPack
{
    /// アイテムリスト
    public List<BackpackElement> m_ItemList = new List<BackpackElement>();

    /// 最大スロット数
    public int m_MaxSlot = CommonDefine.BACKPACK_SLOT_DEFAULT;
}
