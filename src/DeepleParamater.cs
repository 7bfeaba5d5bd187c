/*
 * Keeps a diver's state for the whole game as one serializable object, with SkillStruct pairing a
 * skill id with its level. Stats live in the private m_BaseParam struct, which starts from
 * DeepleDefine's HP and stamina and neutral values elsewhere; talents and stat upgrades change it
 * by adding into it, and BaseParam hands out a copy, so edits made through that copy do not stick.
 * A few talents set per-dive recovery counters, the escape count or a poison flag instead.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ディーブルが使うスキルのstruct
/// </summary>
[System.Serializable]
public class SkillStruct
{
	public int id;
	public int level;

	public SkillStruct(int _id, int _level)
	{
		this.id = _id;
		this.level = _level;
	}
}

/// <summary>
/// ゲームを通して管理するプレイヤーのパラメータ
/// </summary>
[System.Serializable]
public class DeepleParamater
{
	// 基礎パラメーター
	[SerializeField]
	private DeepleParam m_BaseParam = new DeepleParam(DeepleDefine.DEFAULT_HP,DeepleDefine.DEFAULT_STAMINA,1,1,1,1,1,0,1,1,1,1,1,0,1);

	public string m_Name = "Dalvedex";							// 名前
	public GENDER m_Gender;										// 性別
	public DEEPLE_RARITY m_Rariry = DEEPLE_RARITY.Common;		// レアリティ
	public uint m_CountRewardEscape = 2;						// リザルトでリザルトの報酬を軽く開催できる
	public int m_Level = 1;										// 練度
	public int m_Exp;											// 経験値
	public int m_NowHp = 10;                                    // 現在のHPの値
	public bool IsLost = false;									// 生きてるか死んでるか
	public bool IsDead = true;
	public int m_EnemyIdKillHim = 1;

	public List<int> m_SetSkillList = new List<int>();			// ディーブルが選びセットしたスキルのリスト
	public List<SkillStruct> m_LearnedSkillList = new List<SkillStruct>();
	public List<uint> m_TalentList = new List<uint>();			// ディーブルが持つ才能のリスト
	/// <summary>
	/// Sized to the enum's member count, so each element value indexes one slot.
	/// </summary>
	public int[] m_LooksArray = new int[System.Enum.GetValues(typeof(DEEPLE_LOOKS_ELEMENT)).Length];
	public int m_BackPackColor = 7;									// バックパックの色のID
	public ArmorData m_ArmorData = new ArmorData();
	/// <summary>
	/// Counts upgrades per stat type, indexed by (int)PARAMATER_UP_TYPE and checked against the
	/// level cap.
	/// </summary>
	public int[] m_ParamUpLevelNum = new int[System.Enum.GetValues(typeof(PARAMATER_UP_TYPE)).Length];

	public bool m_IsEndlessDive = false;
	public int[,] m_EndlessMap = null;
	public int m_CurrentEndlessStage = 0;		// エンドレスの今の戦場　この値が-1以下になったら　死ぬ
	public int m_PreStageArrayXNo = 0;			// 前回選んだエリア
	public bool m_LookedMap = false;			// ボスに会ったかどうか
	public bool m_BossIsCommin = false;			// ボスのHPがあといくつとか、エリアの最大数とかわかる
	public uint m_DeepScore = 0;				// 深度のスコア
	public uint m_KillEnemy= 0;				// 倒した敵の数
	public uint m_CurrentStage = 1;				// 挑戦中のステージ
	public int m_ChallengeStageArrayNo = -1;	// 1 中央(計算ミス？
	public int m_RecvHpPerDive = 0;				// メディックスキル　よって　ダイビング中　毎フレーム少しずつHPを回復する
	public int m_RecvArmorPerDive = 0;			// ブラックスミス　よって　ダイブ中　アーマーが回復する
	public bool m_HaveDeadlyPoison = false;		// デッドリーポイズンを持っているかどうか。

	public DIFFICULTY m_MyDifficulty;
	public DIFFICULTY m_DummyMyDifficulty;
	public bool m_ClearedMainDive;

    // 基礎パラメーターの参照
    public DeepleParam BaseParam
	{
		// パラメーター類が増やしていくパターンにしたらコレを作ればなんか予想外の配列の長さとかを考えずに済むかも
		get{ return m_BaseParam;}
	}

#region FUNCTION

	/// <summary>
	/// Deepleが持つ才能のパラメーターをセットする
	/// </summary>
	public void SetTalent()
	{
		// 既に持っている才能のパラメーターをBaseParamにセットする
		for (int i = 0; i < this.m_TalentList.Count; i++)
		{
			// Each call adds every listed talent again, so it expects m_BaseParam not yet to hold
			// them.
			this.SetTalentForBaseParam(this.m_TalentList[i],false);
		}
	}

	/// <summary>
	/// Looks up the talent in master data and adds its value to the one stat or counter its target
	/// names; NONE and unknown targets change nothing.
	/// </summary>
	public void SetTalentForBaseParam( uint _talentId, bool _delete = false )
	{
		Entity_TalentParam.Param talentParam = MasterData.I.GetTalentParamFromId(_talentId);

		PASSIVE_TYPE nowTalentTarget = (PASSIVE_TYPE)talentParam.Target;
		float nowTalentValue = talentParam.Value;

		if ( _delete )
		{
			// Negating the value lets a removal undo an earlier add of the same talent id.
			nowTalentValue *= -1;
		}

		switch (nowTalentTarget)
		{
			case PASSIVE_TYPE.NONE:
			default:
				break;
			case PASSIVE_TYPE.MAX_HP:
				// Int fields truncate toward zero: a value of 2.7 adds 2, and its removal (-2.7)
				// subtracts 2, so add and remove stay balanced.
				this.m_BaseParam.Hp += (int)nowTalentValue;
				break;

			case PASSIVE_TYPE.MAX_STAMINA:
				this.m_BaseParam.Stamina += (int)nowTalentValue;
				break;

			case PASSIVE_TYPE.DOWN_SPEED:
				this.m_BaseParam.DownSpeedRate += nowTalentValue;
				break;

			case PASSIVE_TYPE.UP_SPEED:
				this.m_BaseParam.UpSpeedRate += nowTalentValue;
				break;

			case PASSIVE_TYPE.TURN_SPEED:
				this.m_BaseParam.TurnSpeedRate += nowTalentValue;
				break;

			case PASSIVE_TYPE.COOL_TIME:
				this.m_BaseParam.CoolTimeRate += nowTalentValue;
				break;

			case PASSIVE_TYPE.AddBackpackSlot:
				this.m_BaseParam.AddBackPackSlot += (int)nowTalentValue;
				break;

			case PASSIVE_TYPE.ITEM_DROP_RATE:
				this.m_BaseParam.AddDropItemRate += nowTalentValue;
				break;

			case PASSIVE_TYPE.NightViewSize:
				this.m_BaseParam.NightViewSize += nowTalentValue;
				break;

			case PASSIVE_TYPE.AddRateExp:
				this.m_BaseParam.AddRateExp += nowTalentValue;
				break;

			case PASSIVE_TYPE.AddPunchLength:
				this.m_BaseParam.AddPunchLength += nowTalentValue;
				break;

			case PASSIVE_TYPE.AddSellValueRate:
				this.m_BaseParam.AddSellValueRate += nowTalentValue;
				break;

			// Blacksmith and Medic go into per-dive recovery counters instead of m_BaseParam.
			case PASSIVE_TYPE.Blacksmith:
				this.m_RecvArmorPerDive += (int)nowTalentValue;
				break;

			case PASSIVE_TYPE.Medic:
				this.m_RecvHpPerDive += (int)nowTalentValue;
				break;

			case PASSIVE_TYPE.RopeTech:
				this.m_BaseParam.RopeTech += nowTalentValue;
				break;

			case PASSIVE_TYPE.AddEscape:
				// Added signed, so a removal subtracts the value, down to 0 at the least.
				this.m_CountRewardEscape = (uint)System.Math.Max(0f, this.m_CountRewardEscape + nowTalentValue);
				break;

			case PASSIVE_TYPE.DeadlyPoison:
				// A flag, not a count: any removal clears it even if another poison talent
				// remains.
				this.m_HaveDeadlyPoison = !_delete;
				break;
		}
	}

	/// <summary>
	/// ステータスアップ時に呼ぶ
	/// </summary>
	/// <param name="_type"></param>
	/// <param name="_num"></param>
	public void LevelUpParam(PARAMATER_UP_TYPE _type, int _num = 1)
	{
		// An upgrade at the cap is logged and leaves all values unchanged.
		if(this.m_ParamUpLevelNum[(int)_type] >= DeepleDefine.PARAM_UP_LEVEL_MAX)
		{
			Debug.LogError(_type + "はこれ以上レベルが上がりません");
			return;
		}

		this.m_ParamUpLevelNum[ (int)_type ] += _num;

		// The gain scales with _num: a per-level value of 5 and _num 2 add 10.
		float upValue = DeepleDefine.ParamaterUpValues[(int)_type] * _num;

		switch (_type)
		{
			case PARAMATER_UP_TYPE.MaxHp:
				// Hp and Stamina gains are truncated to int before adding.
				this.m_BaseParam.Hp += (int)upValue;
				break;
			case PARAMATER_UP_TYPE.MaxStamina:
				this.m_BaseParam.Stamina += (int)upValue;
				break;
			case PARAMATER_UP_TYPE.DownSpeed:
				this.m_BaseParam.DownSpeedRate += upValue;
				break;
			case PARAMATER_UP_TYPE.UpSpeed:
				this.m_BaseParam.UpSpeedRate += upValue;
				break;
			case PARAMATER_UP_TYPE.RopeTech:
				this.m_BaseParam.RopeTech += upValue;
				break;
			case PARAMATER_UP_TYPE.CoolTimeRate:
				this.m_BaseParam.CoolTimeRate += upValue;
				break;
			case PARAMATER_UP_TYPE.ExpRate:
				this.m_BaseParam.AddRateExp += upValue;
				break;
			case PARAMATER_UP_TYPE.ItemDropRate:
				this.m_BaseParam.AddDropItemRate += upValue;
				break;
			case PARAMATER_UP_TYPE.NightViewSize:
				this.m_BaseParam.NightViewSize += upValue;
				break;
			case PARAMATER_UP_TYPE.PunchLength:
				this.m_BaseParam.AddPunchLength += upValue;
				break;
			case PARAMATER_UP_TYPE.BackPackSlot:
				this.m_BaseParam.AddBackPackSlot += (int)upValue;
				// Resizes the backpack through GameArchive once the slot count changes.
				GameArchive.I.SetBackPackSizeAfterChangeParam();
				break;
			default:
				Debug.LogError("パラメーターが存在しません");
				return;
		}

		if (_type == PARAMATER_UP_TYPE.BackPackSlot)
		{
			GameArchive.I.SetBackPackSizeAfterChangeParam();
		}
	}
	#endregion
}
