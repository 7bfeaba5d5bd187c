/*
 * Asset table of level rows: the experience needed for the next level and two skill rarity rates.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_LevelParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Level;
		public int		NextExp;
		public float	RareSkillRate;
		public float	SRareSkillRate;
	}
}
