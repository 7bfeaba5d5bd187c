/*
 * Declares the game's shared enums and one class of string constants. Every enum keeps the default
 * int base, so unless a member sets its value, the first is 0 and each next one adds 1. Many enums
 * start with None or NONE, so a zero default reads as unset. Inserting a member mid-list renumbers
 * every later one, which changes the meaning of any such value already saved or kept elsewhere as
 * a plain int.
 */
using UnityEngine;

public enum ACHIEVEMENT
{
	Clear_Easy,
	ClearNormal,
	ClearHard,
	Kill_500,
	Kill_1000,
	UnlockAll,
};

public enum ATTACK_TYPE
{
	None,
	Punch,
	Bomb,
	Knife,
	Lightning,
};

public enum BUFF_TYPE
{
	None,
	RopeSkill,
	DownSpeed,
	PreventSkill,
	PreventItem,
	PreventPunch,
	SkillCt,
	SeeEnemy,
	BombPunch,
	Charmed,
	Blind,
};

public enum DIFFICULTY
{
	None,
	Easy,
	Normal,
	Hard,
};

public enum DIVE_EFFECT
{
	EnemyDeadCommon,
	EnemyDeadLiquid,
	EnemyDeadAir,
	EnemyDeadIron,
	Coin,
	Hit_Punch,
	Hit_Stab,
	Hit_Slash,
	Hit_Strike,
	Hit_Bomb,
	Hit_Lightning,
	Hit_Axe,
	DamageBlood,
	EnemyBlock,
	Hit_Boom,
	StageBlower,
};

public enum DIVE_MODE
{
	NONE,
	MAIN,
	ENDLESS,
};

public enum DIVE_TYPE
{
	NONE,
	NORMAL,
	DANGER,
	NIGHTMARE,
};

/// <summary>
/// Ordered rarest first, from SRARE at 0 to COMMON at 2, so a smaller value means rarer; this is
/// the reverse of DEEPLE_RARITY, where Legendary has the highest value.
/// </summary>
public enum DROP_ITEM_RARITY
{
	SRARE,
	RARE,
	COMMON,
};

public enum DeepleNo
{
	NONE,
	DEEPLE_01,
	DEEPLE_02,
	DEEPLE_03,
};

public enum DiveFlowState
{
	NONE,
	INIT,
	INTRO,
	DIVING,
	GOAL,
	RESULT,
	GAMEOVER,
	BACKPACK,
	SELECT_ITEM_ACT,
	TUTORIAL,
	ShowingAd,
	RewardEscape,
	IntroSimulator,
	ResultSimulator,
	SimulatorPause,
};

public enum DiveStageType
{
	None,
	dive,
	DangerDive,
	Merchant,
	Treasure,
	Camp,
	BigTreasure,
	NightmareDive,
};

public enum EnemyNo
{
	NONE,
	Zako_Free_00,
	Crawler_00,
	Bat_00,
	SpikeSlime,
	Sider_00,
	Frame,
	Cutter,
	BombBat,
	Laser,
	BatFast,
	Warm,
	Faker,
	Slime_1,
	Slime_2,
	Slime_3,
	FireGhost,
	Crawler_01,
	Snowman,
	Fireman,
	Kuncho,
	Raba,
	Rocket,
	Gentle,
	Cloudy,
	TheHole,
};

public enum EnvSoundType
{
	None,
	Camp,
	Dive,
};

public enum GENDER
{
	None,
	Man,
	Female
};

/// <summary>
/// These ids are const, so each literal is compiled into the places that use it. The six
/// achievement and four leaderboard constants match ACHIEVEMENT and LEADERBOARD in count but not in
/// order, so any pairing has to go by name, not by position.
/// </summary>
public static class GPGSIds
{
	public const string achievement_clear_hard_cave = "ACHIEVEMENT_CLEAR_HARD_CAVE_ID";
	public const string achievement_kill_1000_monsters = "ACHIEVEMENT_KILL_1000_MONSTERS_ID";
	public const string achievement_unlock_all = "ACHIEVEMENT_UNLOCK_ALL_ID";
	public const string leaderboard_depth_of_reach__death_cave ="LEADERBOARD_DEPTH_OF_REACH_DEATH_CAVE_ID"; 
	public const string achievement_clear_easy_cave = "ACHIEVEMENT_CLEAR_EASY_CAVE_ID";
	public const string achievement_kill_500_monsters = "ACHIEVEMENT_KILL_500_MONSTERS_ID";
	public const string achievement_clear_normal_cave = "ACHIEVEMENT_CLEAR_NORMAL_CAVE_ID";
	public const string leaderboard_kill_monsters = "LEADERBOARD_KILL_MONSTERS_ID";
	public const string leaderboard_simulator_30_coins = "LEADERBOARD_SIMULATOR_30_COINS_ID";
	public const string leaderboard_simulator_50_coins = "LEADERBOARD_SIMULATOR_50_COINS_ID";
}

/// <summary>
/// NONE is 0, the colors run from BLACK at 1 to Pink at 11, and NUM is 12, which counts NONE too,
/// so an array sized by NUM keeps index 0 for NONE.
/// </summary>
public enum GROUND_COLOR
{
	NONE,
	BLACK,
	WHITE,
	RED,
	BLUE,
	GREEN,
	YELLOW,
	ORANGE,
	PURPLE,
	Gray,
	Brown,
	Pink,
	NUM
};
public enum HIRE_TYPE
{
	volunteer,
	Pro,
	Solid,
	Master,
	Genius,
	Recommnend,
};

public enum ITEM_INSIDE
{
	None,
	BackPack,
	Storage,
};

public enum ITEM_TYPE
{
	None,
	ConsumeDive,
	OnlySell,
	BackPack,
};

public enum LEADERBOARD
{
	DeathCave,
	KillMonster,
	CoinShort,
	CoinMid,
};

/// <summary>
/// NONE is set to -1 so that VERSION_NO starts at 0; the real keys run from 0 to 13, and NUM is 14,
/// their count, which leaves NONE outside any 0-based range.
/// </summary>
public enum LOCAL_DATA
{
	NONE = -1,
	VERSION_NO,
	BACKPACK_01,
	BACKPACK_02,
	BACKPACK_03,
	DEEPLE_01,
	DEEPLE_02,
	DEEPLE_03,
	GAME_DATA,
	STORAGE,
	BASECAMP_DATA,
	LOST_AND_DEATH_DATA,
	MAP_DATA_LIST,
	RANKING_DATA,
	TUTORIAL_DATA,
	NUM,
};

/// <summary>
/// There is no None member here: MaxHp is 0, so a default-initialized value reads as MaxHp rather
/// than unset. REACH_REWARD, WONDER_TYPE, DIVE_EFFECT and SPAWN_POS work the same way.
/// </summary>
public enum PARAMATER_UP_TYPE
{
	MaxHp,
	MaxStamina,
	DownSpeed,
	UpSpeed,
	RopeTech,
	BackPackSlot,
	CoolTimeRate,
	ItemDropRate,
	NightViewSize,
	ExpRate,
	PunchLength,
};
public enum PASSIVE_TYPE
{
	NONE,
	MAX_HP,
	MAX_STAMINA,
	DOWN_SPEED,
	UP_SPEED,
	TURN_SPEED,
	AddBackpackSlot,
	COOL_TIME,
	ITEM_DROP_RATE,
	NightViewSize,
	AddRateExp,
	AddBombRate,
	AddLightningEffect,
	AddPunchLength,
	AddSellValueRate,
	SpikeArmor,
	AddBandage,
	AfterDamageTimeRate,
	SpikeBall,
	Blacksmith,
	Medic,
	RopeTech,
	AddProtection,
	StealDep,
	EatMonster,
	Berserker,
	Insurance,
	SixSense,
	AddEscape,
	WideLight,	
	DeadlyPoison,
	RandomSkill,
};
public enum REACH_REWARD
{
	SSrareItem,
	SrareItem,
	RareItem,
	CommonItem,
	Crystal,
	Skill,
	StorageSizeUp,
	Rescue,
	RepairArmor,
	Dep,
};
/// <summary>
/// Bomb, Knife and Lightning are 8, 9 and 10 here but 2, 3 and 4 in ATTACK_TYPE, so converting
/// between the two enums needs a mapping by name, not a cast.
/// </summary>
public enum RESULT_TYPE
{
	None,
	RecoveryHP,
	RecoveryStamina,
	RecoverySkillCt,
	LightAround,
	DeliItem,
	CheckDeep,
	AddItemSlot,
	Bomb,
	Knife,
	Lightning,
	EnemySpawnTimeRate,
	NightVision,
	SendSellItemToBase,
	RandomEffect,
	FrameAround,
	InvisibleMan,
	Escape,
	DeliDep,
	LightningVolt,
	GetExp,
	Boomerang,
	DefBack,
	SlashSword,
	FloatBomb,
	DummyDeeple,
	Dodge,
	Molotov,
	Missile,
	CureDebuff,
	SeeEnemy,
	FastCT,
	DownSpeed,
	BombPunch,
	Bat,
	SpiderWeb,
	TransformItems,
	FireSpear,
	DriveThrough,
	Axe,
	Hammer,
};

public enum REWARD_FROM_TV
{
	RANDOM,
	DEP,
	CRYSTAL,
};

public enum SCENE
{
	NONE,
	GAME_START,
	DIVE,
	BASE_CAMP,
	DiveMap,
	Title,
	Ending,
};

public enum SELL_OR_STAY
{
	Stay,
	Sell,
};

public enum SIDE
{
	NONE,
	RIGHT,
	LEFT,
};

public enum STAGE_EFFECT
{
	None,
	Dust,
	Snow,
	Aqua,
	Gear,
	Lava,
	Eye,
	Chaos,
	Love,
	Star,
};

/// <summary>
/// Sound values follow declaration order, starting from None at 0; adding members at the end keeps
/// existing numbers, while inserting one shifts every later value.
/// </summary>
public enum SeType
{
	None,	
	Button_Act,
	Button_NoAct,
	Button_Cancel,
	Button_Buy,
	TurnCard,
	Yodare,
	UnlockFanfare,
	Charmed,
	GoalFanfare,
	PlayerDamage,
	PlayerFallShout,
	BlockDamage,
	EnemyDeath,
	Punch,
	ThrowDownItem,
	ThrowItem,
	ActivateBomb,
	Boormerang,
	Lightning,
	Recovery,
	CreakRope,
	BreakItemPoint,
	GetWonder,
	GetItem,
	Hire,
	Laser,
	FakerBiting,
	Mining,
	PulledLever,
	Button_AddMemory,
	MemoryResult,
	Elevator,
	NextStageDive,
	Kiss,
	LightAround,
	MemoryStart,
	ThrowPawder,
	BreakCrystal,
	OpenPanel,
	ClosePanel,
	SetSkill,
	MemoryMachineClose,
	RepairArmor,
	ActBalloon,
	ActWonderItem,
	OpenBag,
	CloseBag,
	LightningVolt,
	NextDeathDive,
	NextMerchant,
	NextTreasure,
	LostJingle,
	HideDeeple,
	SpeedUp,
	HireLegendary,
	Fireworks,
	GlassCrack,
	TryMatch,
	Missile,
	BossShout,
	BossFootStep,
	BossHandShadow,
	BossGhostWisper,
	BossLaser,
	BossSlap,
	DeepleFootStep,
	DeepleBagShake01,
	DeepleBagShake02,
	GetCoin,
	SlashSword,
	SlashHammer,
	PlayerDamageFemale01,
	PlayerDamageFemale02,
	PlayerDamageFemale03,
	PlayerFallShoutFemale,
	HitPunch,
	HitStab,
	HitSlash,
	HitStrike,
};

public enum SIMULATOR_MODE
{
	None,
	Coin30,
	Coin50,
};

public enum SKILL_TYPE
{
	None,
	Active,
	Passive,
};

public enum SPAWN_PARENT
{
	WORLD,
	IN_ROPE,
};

/// <summary>
/// Walls are split into right and left here, while SPAWN_POS_KIND merges them into WALL, so ROPE is
/// 2 here but 1 there; casting WALL_LEFT (1) directly would yield ROPE.
/// </summary>
public enum SPAWN_POS
{
	WALL_RIGHT,
	WALL_LEFT,
	ROPE,
	FREE,
};

public enum SPAWN_POS_KIND
{
	WALL,
	ROPE,
	FREE,
};

public enum TALENT_TYPE
{
	None,
	Good,
	Bad
};

public enum WONDER_TYPE
{
	RecovHp,
	RecovArmor,
	GetDep,
	GetMemory,
};
