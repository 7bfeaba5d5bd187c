/*
 * Asset table of stage rows: layer and level, enemies per block, item count, start, goal and stage
 * depths, experience per enemy, ground color code and background names.
 */
using System.Collections.Generic;
using UnityEngine;

public class Entity_StageParam : ScriptableObject
{
	public List<Param> param = new List<Param> ();
	[System.Serializable]
	public class Param
	{
		public int		Id;
		public int		Layer;
		public int		Level;
		public float	EnemyPerBlock;
		public int		ItemNum;
		public int		StartDeep;
		public int		GoalDeep;
		public int		StageDeep;
		public int		ExpPerEnemy;
		public int		GroundColor;
		public string	BgTex;
		public string	BgPattern;
	}
}
