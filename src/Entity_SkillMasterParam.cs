/*
 * Asset table of skill-master levels, each unlocking one skill id for a crystal cost.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_SkillMasterParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Lv;
		public int		UnlockSkillId;
		public int		NeedCrystal;
	}
}
