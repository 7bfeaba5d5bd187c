/*
 * Serializable records for divers who went missing or died. DeepleMemoryData snapshots one diver's
 * stage, position, name, looks and memory values. LostAndDeathData holds the current missing
 * record, a capped death history and pending conversion flags.
 */
using System;
using System.Collections.Generic;
using UnityEngine;

[Serializable]
public class DeepleMemoryData
{

    public uint StageId;
    public int PosY;
    public int PosX;
    public int MemoryTalent;
    public int MemorySkill;
    public int MemoryItem;
    public string DeepleName = string.Empty;
    public int[] LooksList = new int[4];
}


[Serializable]
public class LostAndDeathData
{
    public DeepleMemoryData m_LostData;     //失踪したデプルの基本情報

    public List<DeepleMemoryData> m_DeathData = new List<DeepleMemoryData>();   //死んだデプルの基本情報

    public int m_EnemyNoKillWho;            //デプルを殺した敵のID

    public bool m_ForceDeathFromLostData;   //ロストデータから死亡に塗り替える時に使う

	public DeepleNo m_ForceLostFromDeepleNo;    //強制ロストさせるデプルのＩＤを慣習

    public string m_DeathDeepleName = string.Empty;   //死んだデプルの名前

    public GENDER m_DeathDeepleGender = GENDER.Man;  //死んだ時の性別


    //強制ロスト時に地上から飛ばされる量
    public int m_ForceLostPosX = 2;
    public int m_ForceLostPosY = 50;
}
