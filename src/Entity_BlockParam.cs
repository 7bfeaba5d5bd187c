/*
 * Unity asset holding a list of block rows, each with an Id and a Rank.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_BlockParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Id;
		public int		Rank;
	}
}
