/*
 * Runs timed buffs and debuffs during a dive. GetBuff applies an effect to DiveManager, the dive
 * UI and other managers and records a BuffData entry. Update counts each entry's timer down, and
 * TimeOutBuffDebuff undoes the effect and removes the entry. Both GetBuff and TimeOutBuffDebuff
 * choose their branch by the entry's type and polarity, so a new type needs both a grant case and
 * a revert case. Granting a type again with the same polarity only resets its timer, while the
 * opposite polarity first reverts and removes the old entry. CureDebuff reverts every debuff entry
 * at once.
 */
using System.Collections.Generic;
using UnityEngine;
using DG.Tweening;

/// <summary>
/// Each BuffData is one active effect in m_BuffList: its type, whether it is a buff or a debuff,
/// and the time left, which BuffMgr.Update counts down.
/// </summary>
public class BuffData
{
    public BUFF_TYPE BuffType;
    public BUFF_DEBUFF BuffDebuff;
    public float Timer;
    public BuffData(BUFF_TYPE _type, BUFF_DEBUFF _buffDebuff, float _timer)
    {
        BuffType = _type;
        BuffDebuff = _buffDebuff;
        Timer = _timer;
    }
}

public class BuffMgr : MonoBehaviour
{
    //パンチボム用のマテリアル
    [SerializeField]
    private Material m_BombPunchMaterial;
    [SerializeField]
    private Material m_DefaultPunchMaterial;

    //時間のある間だけ効果のあるバフやデバフが入ってる
    private List<BuffData> m_BuffList = new List<BuffData>();

    //参照用
    public static BuffMgr I { get; private set; }

    private void Awake()
    {
        // ガーベージ
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    /// <summary> バフ・デバフをセット </summary>
    public void GetBuff(BUFF_TYPE _type, BUFF_DEBUFF _buffDebuff, float _value, float _time)
    {
        //既にある効果だったら、効果時間をリセット
        //バフ（デバフ）と逆の効果だったらそれも消えるけど
        bool isSetBuffList = false;
        // The loop walks backwards because TimeOutBuffDebuff removes the entry at i, and a forward
        // loop would then skip the entry that shifts into its place.
        for (int i = m_BuffList.Count - 1; i >= 0; --i)
        {
            if (m_BuffList[i].BuffType == _type)
            {
                if (m_BuffList[i].BuffDebuff != _buffDebuff)
                {
                    //逆の効果
                    TimeOutBuffDebuff(i);
                }
                else
                {
                    //効果時間リセット
                    isSetBuffList = true;
                    // A repeat with the same polarity keeps one entry but still falls through to
                    // the switch below, so the effect is applied again with the new _value.
                    m_BuffList[i].Timer = _time;
                }
            }
        }

        //効果時間リセットしていなかったらリストに登録する
        if (!isSetBuffList)
        {
            // An entry is added when no same-polarity entry existed, including right after an
            // opposite one was reverted above.
            m_BuffList.Add(new BuffData(_type, _buffDebuff, _time));
        }

        //バフ（デバフ）で処理を切り替える
        if (_buffDebuff == BUFF_DEBUFF.Buff)
        {
            //それぞれのバフで処理を切り分ける
            switch (_type)
            {
                // Only SkillCt and DownSpeed read _value. A type with no case for its polarity
                // logs an error, but its entry stays listed and is removed when its timer runs
                // out.
                default:
                    //理不尽エラー
                    Debug.LogError("効果がまだ出来ていません");
                    break;
                // m_RateCT is set, not multiplied, so the latest grant's _value wins; the revert
                // sets it back to 1.
                case BUFF_TYPE.SkillCt:

                    //クールダウンの速度を変える
                    DiveManager.I.m_RateCT = _value;
                    SoundMgr.I.PlaySe(SeType.Recovery);
                    DiveMainFlow.I.DiveUi.m_FastCtEffect.Play();
                    break;
                // The stored order value applies to enemies created later, and the enemies already
                // on screen are re-sorted now.
                case BUFF_TYPE.SeeEnemy:
                    //敵全員を見えるように変える
                    DiveManager.I.m_EnemySpriteOrderInLayer = DiveDefine.ENEMY_SPRITE_ORDER_SEE_ENEMY;
                    List<EnemyTransfData> enemyList = EnemyManager.I.GetEnemyTransfList();
                    if (enemyList.Count > 0)
                    {
                        for (int i = 0; i < enemyList.Count; ++i)
                        {
                            EnemyCommonParam enemyCommonParam = enemyList[i].m_Transf.GetComponent<EnemyCommonParam>();
                            if (enemyCommonParam)
                            {
                                //レイヤーを並び変える
                                enemyCommonParam.SetOrderInLayer();
                            }
                        }
                    }
                    break;
                // DownSpeedRate is added to, so repeat grants stack. With a passive rate of 1 and
                // a _value of 0.5, two grants give 2.0, and the single revert restores the passive
                // value of 1.
                case BUFF_TYPE.DownSpeed:
                    //壁落下速度を落とす
                    DiveManager.I.m_NowParam.DownSpeedRate += _value;
                    SoundMgr.I.PlaySe(SeType.SpeedUp);
                    DiveManager.I.DiveUi.m_DownSpeedEffect.Play();
                    break;
                // Switching the punch range's attack type and hit effect changes what a punch
                // does, and the hand sprites' material shows the change.
                case BUFF_TYPE.BombPunch:
                    //パンチを爆弾に変える
                    //当たり判定を変える
                    DiveManager.I.DiveUi.m_PunchRange.m_AttackType = ATTACK_TYPE.Bomb;
                    DiveManager.I.DiveUi.m_PunchRange.m_HitEffect = DIVE_EFFECT.Hit_Bomb;
                    SoundMgr.I.PlaySe(SeType.SetSkill);

                    //エフェクト変更
                    //色変更
                    for (int i = 0; i < DiveManager.I.DiveUi.m_HandSprite.Length; ++i)
                    {
                        DiveManager.I.DiveUi.m_HandSprite[i].material = m_BombPunchMaterial;
                    }
                    break;
            }
        }
        else
        {
            //それぞれのバフで処理を切り分ける
            switch (_type)
            {
                default:
                    //理不尽エラー
                    Debug.LogError("効果がまだ出来ていません");
                    break;

                // Both the DiveManager flag and DiveSkillManager are set here, and the revert
                // clears both.
                case BUFF_TYPE.PreventSkill:
                    //スキルの使用を禁止する
                    DiveManager.I.m_IsPreventSkill = true;
                    DiveSkillManager.I.SetPreventSkill(true);
                    break;

                case BUFF_TYPE.PreventItem:

                    //アイテムの使用を禁止する
                    DiveManager.I.m_IsPreventItem = true;
                    //効果エフェクトのオン
                    DiveMainFlow.I.DiveUi.m_PreventItemEffect.Play();
                    //表示用のアイコンのアニメーション
                    // A hide tween still running would deactivate the icon when it completes.
                    DiveMainFlow.I.DiveUi.m_PreventItemIcon.DOKill();
                    DiveMainFlow.I.DiveUi.m_PreventItemIcon.localScale = Vector2.zero;
                    DiveMainFlow.I.DiveUi.m_PreventItemIcon.gameObject.SetActive(true);
                    // SetUpdate(true) makes the tween ignore Unity's time scale. OutElastic
                    // overshoots before the icon settles at scale 1 after 2 seconds.
                    DiveMainFlow.I.DiveUi.m_PreventItemIcon.DOScale(1F, 2F).SetUpdate(true).SetEase(Ease.OutElastic);

                    break;

                case BUFF_TYPE.PreventPunch:
                    DiveManager.I.m_IsPreventPunch = true;
                    DiveMainFlow.I.DiveUi.m_PreventPunchEffect.Play();
                    break;

                // A control rate of -1 flips the sign of punch power, and the revert sets it back
                // to 1.
                case BUFF_TYPE.Charmed:
                    SoundMgr.I.PlaySe(SeType.Charmed);

                    //パンチ力を減衰させる（マイナスになる）
                    DiveManager.I.m_CharmedControlRate = -1;
                    DiveMainFlow.I.DiveUi.m_CharmedEffect.Play();
                    break;

                // Blind shows an overlay object and switches DeepleLight to its blind mode; the
                // revert undoes both together.
                case BUFF_TYPE.Blind:
                    SoundMgr.I.PlaySe(SeType.ActBalloon);
                    DiveMainFlow.I.DiveUi.m_BlindEffect.SetActive(true);
                    DeepleLight.I.SetBlind(true);
                    break;
            }
        }
    }

    private void Update()
    {
        if (m_BuffList.Count > 0)
        {
            //残り時間が0になったら、リストから削除&元に戻す
            for (int i = m_BuffList.Count - 1; i >= 0; --i)
            {
                // Only positive timers are counted down, so an entry granted with a time of 0 or
                // less stays listed until an opposite grant or, for debuffs, CureDebuff removes
                // it. With a world speed of 1, a _time of 180 ends after 180 frames.
                if (m_BuffList[i].Timer > 0)
                {
                    // Timers tick by SelnobexTime.GetWorldSpeed() each frame, not by elapsed seconds,
                    // so _time is counted in those units.
                    m_BuffList[i].Timer -= SelnobexTime.GetWorldSpeed();
                    if (m_BuffList[i].Timer <= 0)
                    {
                        // This is called inside the backward loop, so the removal at i leaves the
                        // entries still to be visited where they are.
                        TimeOutBuffDebuff(i);
                    }
                }
            }
        }
    }

    /// <summary> バフ・デバフが時間切れになった時の処理 </summary>
    public void TimeOutBuffDebuff(int _listIndex)
    {
        //それぞれのバフで処理を切り分ける
        switch (m_BuffList[_listIndex].BuffType)
        {
            // Each case undoes what GetBuff applied for that type. The entry is removed after the
            // switch in every case, including types with no case here.
            case BUFF_TYPE.PreventSkill:   //スキル禁止
                //スキルの使用を戻す
                DiveManager.I.m_IsPreventSkill = false;
                DiveSkillManager.I.SetPreventSkill(false);
                break;

            // The icon shrinks to 0 over 0.3 unscaled seconds and is deactivated only when the
            // tween completes. A new PreventItem grant kills this tween first.
            case BUFF_TYPE.PreventItem://アイテム禁止
                //アイテム使用戻す
                DiveManager.I.m_IsPreventItem = false;
                //効果エフェクトのオフ
                DiveMainFlow.I.DiveUi.m_PreventItemEffect.Stop();
                //0まで縮小
                DiveMainFlow.I.DiveUi.m_PreventItemIcon.DOScale(0F, 0.3F).SetUpdate(true).OnComplete(() =>
                {
                    //バフ消えたら非表示
                    DiveMainFlow.I.DiveUi.m_PreventItemIcon.gameObject.SetActive(false);
                });
                break;

            case BUFF_TYPE.PreventPunch://パンチ禁止
                DiveManager.I.m_IsPreventPunch = false;
                DiveMainFlow.I.DiveUi.m_PreventPunchEffect.Stop();
                break;

            case BUFF_TYPE.SkillCt:
                //クールダウン速度と戻す
                DiveManager.I.m_RateCT = 1F;
                // The fast-cooldown effect keeps playing while the berserker cooldown rate is
                // still above 1.
                if (DiveManager.I.m_RateBerserkerCT <= 1F) DiveMainFlow.I.DiveUi.m_FastCtEffect.Stop();
                break;
            case BUFF_TYPE.SeeEnemy:
                //敵を通常時に見えない場所に戻す
                DiveManager.I.m_EnemySpriteOrderInLayer = DiveDefine.ENEMY_SPRITE_ORDER_DEFAULT;
                // As at the grant, enemies already on screen are re-sorted with the order value.
                List<EnemyTransfData> enemyList = EnemyManager.I.GetEnemyTransfList();
                for (int i = 0; i < enemyList.Count; ++i)
                {
                    EnemyCommonParam enemyCommonParam = enemyList[i].m_Transf.GetComponent<EnemyCommonParam>();
                    if (enemyCommonParam) enemyCommonParam.SetOrderInLayer();
                }
                break;
            case BUFF_TYPE.DownSpeed:
                // The rate is restored from the passive-skill parameters rather than by
                // subtracting _value, so every stacked DownSpeed grant ends at once.
                DiveManager.I.m_NowParam.DownSpeedRate = DiveManager.I.m_PassiveSkilledParam.DownSpeedRate;

                DiveManager.I.DiveUi.m_DownSpeedEffect.Stop();

                break;
            // Restores the normal attack type, hit effect and default material on every hand
            // sprite.
            case BUFF_TYPE.BombPunch:
                //パンチを通常に戻す
                //当たり判定を通常に戻す
                DiveManager.I.DiveUi.m_PunchRange.m_AttackType = ATTACK_TYPE.Punch;
                DiveManager.I.DiveUi.m_PunchRange.m_HitEffect = DIVE_EFFECT.Hit_Punch;

                //エフェクト変更
                //色変更
                for (int i = 0; i < DiveManager.I.DiveUi.m_HandSprite.Length; ++i)
                {
                    DiveManager.I.DiveUi.m_HandSprite[i].material = m_DefaultPunchMaterial;
                }


                break;
            case BUFF_TYPE.Charmed:
                //パンチ力を戻す
                DiveManager.I.m_CharmedControlRate = 1;
                DiveMainFlow.I.DiveUi.m_CharmedEffect.Stop();
                break;
            case BUFF_TYPE.Blind:   //盲目
                DiveMainFlow.I.DiveUi.m_BlindEffect.SetActive(false);
                DeepleLight.I.SetBlind(false);
                break;
        }

        //削除
        m_BuffList.RemoveAt(_listIndex);
    }

    /// <summary> デバフを治して、盲目とか色々を解除する </summary>
    public void CureDebuff()
    {
        // The sound and effect play even when no debuff is active.
        SoundMgr.I.PlaySe(SeType.Recovery);
        DiveMainFlow.I.DiveUi.m_DeDebuffEffect.Play();

        // Walks backwards for the same reason as Update. Buff entries are left running.
        for (int i = m_BuffList.Count - 1; i >= 0; --i)
        {
            if (m_BuffList[i].BuffDebuff == BUFF_DEBUFF.Debuff)
            {
                TimeOutBuffDebuff(i);
            }
        }
    }
}
