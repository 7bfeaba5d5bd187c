/*
 * Asset table of enemy rows: id, Japanese and English names and death logs, item fields for three
 * rarities, spawn text and prefab name.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_EnemyParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Id;
		public string	NameJp;
		public int		CommonItem;
		public int		RareItem;
		public int		SRareItem;
		public string	Spawn;
		public string	NameEn;
		public string	PrefabName;
		public string	DeathLogJp;
		public string	DeathLogEn;
	}
}
