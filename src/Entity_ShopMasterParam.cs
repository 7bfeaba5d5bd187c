/*
 * Asset table of shop levels, each unlocking one item id for a crystal cost.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_ShopMasterParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Lv;
		public int		UnlockItemId;
		public int		NeedCrystal;
	}
}
