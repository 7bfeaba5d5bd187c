/// <summary>
/// Behavior-state enums for enemy kinds; each enum's first member is zero, its default value.
/// </summary>
public enum MaimaiState
{
	Move,
	Attack,
}

public enum CrawlerState
{
	Move,
}

public enum EnemySiderState
{
	OnWall,
	Move,
}

public enum BatState
{
	Move,
	PrepareBomb,
}

public enum ZakoState 
{
	Idle,
	Move,
	Attack,
	Death,
}
