/*
 * Serializable armor record holding durability and its cap, protection, attached skills, body
 * image number and value, with no logic of its own.
 */
using System.Collections.Generic;
using System;

[Serializable]
public class ArmorData
{

    /// アーマー耐久値
    public int m_Durability;
    /// 耐久上限
    public int m_DurabilityMax = 1;
    /// 防御力
    public int m_ProtectionRatio;
    /// 装備スキル
    public List<SkillStruct> m_ArmorSkill = new List<SkillStruct>();

    /// イメージ番号
    public int m_BodyImageNo;

    /// 値段
    public int m_Value;
}
