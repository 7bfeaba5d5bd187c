/*
 * Asset table of item rows: rarity, stage and type codes, an effect given by result type, value
 * and time, buy and sell prices, a max count, texts, icon and prefab.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_ItemParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Id;
		public string	NameJp;
		public int		Rarity;
		public int		GetInStage;
		public int		ItemType;
		public int		ResultType;
		public float	EffectValue;
		public int		EffectTime;
		public int		BuyValue;
		public int		SellValue;
		public int		MaxNum;
		public string	DetailJp;
		public string	DetailEn;
		public string	NameEn;
		public string	IconFileName;
		public string	PrefabName;
	}
}
