/*
 * Asset table of enemy groups: each row has a Layer and ten fixed enemy-id slots, Eid01 through
 * Eid10.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_EnemyGroupParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Layer;
		public int		Eid01;
		public int		Eid02;
		public int		Eid03;
		public int		Eid04;
		public int		Eid05;
		public int		Eid06;
		public int		Eid07;
		public int		Eid08;
		public int		Eid09;
		public int		Eid10;
	}
}
