/*
 * Asset table of talent rows: names, rarity, Point, type and target codes, a float value and
 * detail texts.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_TalentParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int	Id;
		public string	NameJp;
		public string	NameEn;
		public int	Rarity;
		public int	Point;
		public int	Type;
		public int	Target;
		public float	Value;
		public string	DetailJp;
		public string	DetailEn;
	}
}
