/*
 * Asset table of id rows, each giving a Name_Man and a Name_Female string.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_NameParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Id;
		public string	Name_Man;
		public string	Name_Female;
	}
}
