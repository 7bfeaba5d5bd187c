/*
 * Asset table of skill rows: names, rarity, price, skill type and effect codes, a max level, icon,
 * prefab and texts.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_SkillParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Id;
		public string	NameJp;
		public string	NameEn;
		public int		Rarity;
		public int		BuyValue;
		public int		SkillType;
		public int		EffectType;
		public int		EffectTypePassive;
		public int		Max_Lv;
		/// <summary>
		/// Three numbered Value, Timer and CoolTime sets follow; their field types match the Value,
		/// Timer and CT fields of DiveSkillData.
		/// </summary>
		public float	Value1;
		public int		Timer1;
		public float	CoolTime1;
		public float	Value2;
		public int		Timer2;
		public float	CoolTime2;
		public float	Value3;
		public int		Timer3;
		public float	CoolTime3;
		public string	IconName;
		public string	PrefabName;
		public string	DetailJp;
		public string	DetailEn;
	}
}
