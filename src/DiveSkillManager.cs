/*
 * Holds the equipped dive skills by slot, each with its effect, value, duration, effect prefab and
 * cooldown, and gates their use from the skill buttons. InitSkill must run before any button press
 * or frame update, since it builds the slot list that every other method indexes. It reads the
 * equipped ids and skill levels, fills each slot from master data and starts each equipped slot's
 * cooldown. Update and RecovCT count the timers down, and every timer change goes through
 * UpdateMask to refresh the slot's fill image. A pressed ready skill is passed to the activator,
 * then its cooldown restarts, and the random slot first draws a new active skill.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SocialPlatforms.Impl;
using UnityEngine.UI;
using DG.Tweening;
using static HomeEvent;


/// <summary>
/// ダイブスキルのマネージャー
/// </summary>
public class DiveSkillManager : MonoBehaviour
{

    #region public変数

    /// <summary>スキルマネージャー本体</summary>
    public static DiveSkillManager I { get; private set; }

    #endregion

    #region private変数

    /// <summary>
    /// Seal markers, scaled in and shown by SetPreventSkill(true), then scaled out and hidden by
    /// SetPreventSkill(false).
    /// </summary>
    [SerializeField] private Transform[] m_PreventTransf; // スキル封印エフェクト

    /// <summary>
    /// Indexed by slot like m_SkillTimer and m_SkillData; the equipped slot count must not exceed
    /// these array lengths, or indexing throws.
    /// </summary>
    [SerializeField] private Image[] m_SkillMasks = new Image[4]; // スキルのマスク
    /// <summary>
    /// Remaining cooldown per slot; a value above 0 blocks the button, and 0 means ready.
    /// </summary>
    [SerializeField] private float[] m_SkillTimer = new float[4]; // スキルのTimer

    /// <summary>
    /// Entry i holds slot i's values; null until InitSkill runs.
    /// </summary>
    private List<DiveSkillData> m_SkillData; // 装備スキルのデータ

    #region ランダムスキル用

    /// <summary>ランダムで使用するスキルのリスト</summary>
    private List<int> m_ActiveSkillListForRandom = new List<int>();

    /// <summary>
    /// Slot holding the random skill, or -1 when none is equipped; if several were equipped, the
    /// last one found wins.
    /// </summary>
    private int m_RandomSkillIndex = -1;

    #endregion

    #endregion

    #region public関数

    // シングルトン
    private void Awake()
    {
        if (I) { Destroy(this); return; }
        I = this;
    }

    /// <summary>
    /// スキルの初期化(設定に合わせた値を読み込む)
    /// </summary>
    public void InitSkill()
    {
        // Rebuilt on every call, so entry i always belongs to equipped slot i; the random slot and
        // its candidates are set again below only if the random skill is still equipped.
        m_SkillData = new List<DiveSkillData>();
        m_RandomSkillIndex = -1;
        m_ActiveSkillListForRandom.Clear();

        // 冷却アイコンの見た目を変える
        DiveManager.I.DiveUi.m_UiSkillPanel.SetIcon();

        // 装備してるのを初期化
        for (int i = 0; i < DiveManager.I.DivingPlayerParam.m_SetSkillList.Count; i++)
        {
            // Empty slots still get an entry so list positions stay aligned with slot numbers.
            DiveSkillData skillData = new DiveSkillData();

            // 装備なしなら
            if (DiveManager.I.DivingPlayerParam.m_SetSkillList[i] == 0)
            {
                m_SkillData.Add(skillData);
            }
            // 装備あるなら
            else
            {
                // データ取得
                Entity_SkillParam.Param param =
                    MasterData.I.GetSkillParamFromId(DiveManager.I.DivingPlayerParam.m_SetSkillList[i]);

                // スキルレベル
                int lv;

                // 装備スキルがセットするスキルの場合
                bool isRandomSkill = false;
                // Passive skills other than the random one get type None, so PushedSkillButton
                // ignores their slot, though their level values and cooldown are still filled in.
                if (param.SkillType == (int)SKILL_TYPE.Passive)
                {
                    // ランダム発動
                    if (param.EffectTypePassive == (int)PASSIVE_TYPE.RandomSkill)
                    {
                        // ランダム再設定に必要な情報を記録
                        int activeType = (int) SKILL_TYPE.Active;
                        m_RandomSkillIndex = i;

                        // Candidates are positions in the full skill table whose type is Active,
                        // rebuilt here after the Clear above.
                        for (int j = 0; j < MasterData.I.GetAllSkillParam().param.Count; j++)
                        {
                            // アクティブスキルなら使用候補のリストにいれる
                            if (MasterData.I.GetAllSkillParam().param[j].SkillType ==
                                activeType)
                            {
                                m_ActiveSkillListForRandom.Add(j);
                            }
                        }

                        // Random.Range with int bounds excludes the upper bound, so each candidate
                        // has equal odds; the table must contain at least one active skill.
                        int randomSkillId = m_ActiveSkillListForRandom[
                            UnityEngine.Random.Range(0, m_ActiveSkillListForRandom.Count)];
                        // From here on param is the drawn skill, so the type, prefab, level cap
                        // and values below come from it, while the level is still read for the
                        // equipped random skill's own id.
                        param = MasterData.I.GetSkillParamFromId(randomSkillId);

                        // アイコンの設定
                        DiveManager.I.DiveUi.m_UiSkillPanel.SetIconIndex(randomSkillId, i);

                        // 効果のタイプ
                        skillData.Type = (RESULT_TYPE)param.EffectType;
                        isRandomSkill = true;
                    }
                    // パッシブ効果で起動しない
                    else
                    {
                        skillData.Type = RESULT_TYPE.None;
                    }
                }
                else
                {
                    // 効果のタイプ
                    skillData.Type = (RESULT_TYPE)param.EffectType;
                }

                // Prefab名取得(エフェクト表示用)
                skillData.PrefabName = param.PrefabName;

                // スキルレベル
                lv = GameArchive.I.GetSelectedDeepleSkillLevel(
                    DiveManager.I.DivingPlayerParam.m_SetSkillList[i]);

                // The level owned for the random skill may exceed what the drawn skill supports;
                // for example level 3 with a drawn Max_Lv of 2 becomes 2, and level 0 becomes 1.
                if (isRandomSkill)
                {
                    // ランダムスキルなら最大レベルを設定する
                    lv = Mathf.Clamp(lv, 1, param.Max_Lv);
                }

                // 設定に合わせた値を取得
                switch (lv)
                {
                    // A level outside 1 to 3 keeps the new DiveSkillData's initial values.
                    default: break;
                    case 1:
                        skillData.Value = param.Value1;
                        skillData.Timer = param.Timer1;
                        skillData.CT = param.CoolTime1;
                        break;
                    case 2:
                        skillData.Value = param.Value2;
                        skillData.Timer = param.Timer2;
                        skillData.CT = param.CoolTime2;
                        break;
                    case 3:
                        skillData.Value = param.Value3;
                        skillData.Timer = param.Timer3;
                        skillData.CT = param.CoolTime3;
                        break;
                }

                // Added before ResetSkillTimer because that call reads m_SkillData[i].
                m_SkillData.Add(skillData);

                // 冷却開始
                ResetSkillTimer(i);
            }
        }
    }

    /// <summary>
    /// ランダムのスキルの設定を変更
    /// </summary>
    private void RandomSkillChange(int _index)
    {
        // Same setup as the random branch of InitSkill, but it overwrites the existing slot entry
        // instead of appending one.
        int randomSkillId = 0;

        // 効果ランダムで再設定
        randomSkillId = m_ActiveSkillListForRandom[UnityEngine.Random.Range(0, m_ActiveSkillListForRandom.Count)];

        DiveSkillData skillData = new DiveSkillData();

        // データ取得
        Entity_SkillParam.Param param =
            MasterData.I.GetSkillParamFromId(randomSkillId);

        skillData.Type = (RESULT_TYPE)param.EffectType;

        // Prefab名取得(エフェクト表示用)
        skillData.PrefabName = param.PrefabName;

        // スキルレベルがmaxを超えないようにする
        int lv = GameArchive.I.GetSelectedDeepleSkillLevel(
            DiveManager.I.DivingPlayerParam.m_SetSkillList[_index]);

        // ランダムスキルなため
        lv = Mathf.Clamp(lv, 1, param.Max_Lv);

        // 設定に合わせた値を取得
        switch (lv)
        {
            default: break;
            case 1:
                skillData.Value = param.Value1;
                skillData.Timer = param.Timer1;
                skillData.CT = param.CoolTime1;
                break;
            case 2:
                skillData.Value = param.Value2;
                skillData.Timer = param.Timer2;
                skillData.CT = param.CoolTime2;
                break;
            case 3:
                skillData.Value = param.Value3;
                skillData.Timer = param.Timer3;
                skillData.CT = param.CoolTime3;
                break;
        }

        // Replaced before ResetSkillTimer so the new cooldown uses the drawn skill's CT.
        m_SkillData[_index] = skillData;

        // アイコンの設定
        DiveManager.I.DiveUi.m_UiSkillPanel.SetIconIndex(randomSkillId, _index);

        // スキルのCTを始める
        ResetSkillTimer(_index);
    }

    /// <summary>
    /// スキルボタンが押された
    /// </summary>
    public void PushedSkillButton(int _skillNo)
    {
        // スキル封印中は使用できない
        if (DiveManager.I.m_IsPreventSkill)
        {
            // スキル使用できないSE
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            // The seal is checked first so a sealed press gives sound feedback; the later checks
            // return silently.
            return;
        }

        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING))
        {
            return;
        }

        // Empty slots and passive slots stop here.
        if (m_SkillData[_skillNo].Type == RESULT_TYPE.None)
        {
            return;
        }

        // Still cooling down.
        if (m_SkillTimer[_skillNo] > 0)
        {
            return;
        }

        // スキル処理
        SkillAndItemActivater.I.UseItemOrSkill(m_SkillData[_skillNo].Type, m_SkillData[_skillNo].Value,
            m_SkillData[_skillNo].Timer, m_SkillData[_skillNo].PrefabName);

        // ランダムスキルの場合効果を再設定する
        if (_skillNo == m_RandomSkillIndex)
        {
            // The reroll also restarts the cooldown, using the newly drawn skill's CT.
            RandomSkillChange(_skillNo);
        }
        else
        {
            // スキルのCTを始める
            ResetSkillTimer(_skillNo);
        }
    }

    /// <summary>
    /// セットされているアクティブスキルが使用できるかどうかを設定します
    /// </summary>
    /// <param name="_isPrevent"></param>
    public void SetPreventSkill(bool _isPrevent)
    {
        if (_isPrevent)
        {
            // スキル封印のエフェクト適応
            for (int i = 0; i < m_PreventTransf.Length; i++)
            {
                // A hide tween still running would deactivate the seal when it completes.
                m_PreventTransf[i].DOKill();
                // Starting from zero scale replays the elastic pop-in over 2 seconds each time;
                // SetUpdate(false) keeps the tween on scaled time.
                m_PreventTransf[i].localScale = Vector2.zero;
                m_PreventTransf[i].gameObject.SetActive(true);
                m_PreventTransf[i].DOScale(1, 2.0f).SetUpdate(false).SetEase(Ease.OutElastic);
            }

            DiveMainFlow.I.DiveUi.m_PreventSkillEffect.Play();
        }
        else
        {
            for (int i = 0; i < m_PreventTransf.Length; i++)
            {
                // Copied for the closure: the callback runs after the loop, when i has already
                // reached the array length.
                int index = i;
                m_PreventTransf[index].DOScale(0, 0.3f).SetUpdate(false).OnComplete(() =>
                {
                    m_PreventTransf[index].gameObject.SetActive(false);
                });
            }

            DiveMainFlow.I.DiveUi.m_PreventSkillEffect.Stop();
        }
    }

    /// <summary>
    /// スキルの冷却時間をリセット
    /// </summary>
    /// <param name="_skillNo"></param>
    private void ResetSkillTimer(int _skillNo)
    {
        // The cooldown is CT divided by CoolTimeRate, so CT 10 at rate 2 gives 5 and a rate above
        // 1 shortens it; UpdateMask then shows a fill of 0 that rises toward 1 as the timer falls.
        m_SkillTimer[_skillNo] = m_SkillData[_skillNo].CT / DiveManager.I.m_NowParam.CoolTimeRate; // 冷却開始
        // マスク更新
        UpdateMask(_skillNo);
    }

    /// <summary>
    /// スキルの冷却時間の回復
    /// </summary>
    public void RecovCT(float _recovTime)
    {
        // Unlike Update, this also runs while skills are sealed or outside the DIVING state. For
        // example, a timer at 3 with 5 recovered goes to -2 and is clamped to 0.
        for (int i = 0; i < m_SkillData.Count; i++)
        {
            if (m_SkillTimer[i] > 0)
            {
                m_SkillTimer[i] -= _recovTime;
                if (m_SkillTimer[i] <= 0)
                {
                    m_SkillTimer[i] = 0; // 使用可能
                }

                // マスク更新
                UpdateMask(i);
            }
        }
    }

    /// <summary>
    /// スキルのマスク更新
    /// </summary>
    private void UpdateMask(int _skillNo)
    {
        // CTの割合で (a timer at 0, also that of a skill with no CT, shows a full mask)
        float rate = m_SkillTimer[_skillNo] <= 0 ? 1 : 1 - (m_SkillTimer[_skillNo] /
                          (m_SkillData[_skillNo].CT / DiveManager.I.m_NowParam.CoolTimeRate));

        // 冷却開始
        m_SkillMasks[_skillNo].fillAmount = rate;
    }

    #endregion

    #region private関数

    /// <summary>
    /// フレーム更新
    /// </summary>
    private void Update()
    {
        // Cooldowns only run while diving.
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING))
        {
            return;
        }


        /*
         * かんたんスキル処理
         */

        // スキル効果がきれていない場合はスキルを進めないようにする
        if (DiveManager.I.m_IsPreventSkill)
        {
            // While sealed, cooldowns pause instead of running.
            return;
        }

        // カウント
        for (int i = 0; i < m_SkillData.Count; i++)
        {
            if (m_SkillTimer[i] > 0)
            {
                // Each frame removes world speed times the berserker and CT rates, so a combined
                // rate of 2 halves the real cooldown; a timer crossing zero is clamped to 0 and
                // becomes ready.
                m_SkillTimer[i] -= SelnobexTime.GetWorldSpeed() * DiveManager.I.m_RateBerserkerCT * DiveManager.I.m_RateCT;
                if (m_SkillTimer[i] <= 0)
                {
                    m_SkillTimer[i] = 0; // 使用可能
                }

                // マスクを変更
                UpdateMask(i);
            }
        }
    }

    #endregion
}
