/*
 * Serializable backpack entry that pairs an item id with the number held, both unsigned.
 */
using System;
using UnityEngine;

[System.Serializable]
public class BackpackElement
{
    public BackpackElement( uint _id, uint _num )
    {
        this.ItemId = _id;
        this.Num = _num;
    }


    /// アイテムID
    public uint ItemId;

    /// 所持数
    public uint Num;

}
