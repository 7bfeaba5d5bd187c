/*
 * Enums for boss actions, music and DEEPLE traits, plus DiveSkillData, a value type that bundles
 * an effect type with its value, timer, cool time and prefab name.
 */
using UnityEngine;

public enum BossActType
{
	None,
	Battle,
	ShoutAndStep,
	LookAtYou,
	FindTheHole,
}

public enum PlayOrStop
{
	Play,
	Stop,
}
public enum BgmType
{
	None,
	Base,
	Map,
	Dive,
	DangerDive,
	DeathDive,
	LowHp,
	TheLastStage,
	Ending,
	Reward,
	TheHole,
	Simulator,
}
public enum DEEPLE_LOOKS_ELEMENT
{
	Head,
	Body,
	Eye,
	Mouth,
};
public enum DEEPLE_RARITY
{
	None,
	Common,
	Limited,
	Heroic,
	Legendary,
};




/// <summary>
/// Because this is a struct, copies are independent: changing an element read from a list changes
/// only that copy.
/// </summary>
public struct DiveSkillData
{
	public RESULT_TYPE Type;
	public float	   Value;
	public int		   Timer;
	public float	   CT;
	public string PrefabName;
}
