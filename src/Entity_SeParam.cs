/*
 * Asset table mapping sound ids and SeType numbers to a file name, a default volume and an
 * IsReverb setting.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_SeParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Id;
		public int		SeType;
		public string	FileName;
		public int		DefaultVol;
		public int		IsReverb;
	}
}
