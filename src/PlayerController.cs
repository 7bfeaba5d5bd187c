/*
 * Runs the diver's movement and stamina each frame, but only while the dive flow is in DIVING, and
 * scales every timer and movement by SelnobexTime's world speed. A touch controller feeds drag
 * amounts through RcvFromTouchCtrl, which sets the hold flag and the vertical drag that Update
 * reads; ReleaseHold clears both. Damage, punches and the spike back use short timers and flags
 * here, while stamina, parameters and UI belong to DiveManager. Goal, death and escape all release
 * the hold first.
 */
using UnityEngine;
using DG.Tweening;

/// <summary>
/// ダイブ中のプレイヤー(デープル)の制御
/// 離している間はロープを潜っていき、掴んでいる間はスタミナを使って留まる（上へのドラッグで浮上）。
/// 横へのドラッグで左右を入れ替え、タップでパンチ
/// </summary>
public class PlayerController : MonoBehaviour
{
    public static PlayerController I { get; private set; }

    // 透明化中（敵のセンサーと攻撃範囲が反応しない）
    public bool InvisibleNow;

    [SerializeField, Header("トゲバックのSprite")]
    SpriteRenderer m_SpikeSpriteR;

    [SerializeField, Header("潜行速度")]
    float m_DownSpeed = 3.0f;

    [SerializeField, Header("浮上速度")]
    float m_UpSpeed = 3.0f;

    [SerializeField, Header("掴んでいる間のスタミナ消費(1秒)")]
    float m_StaminaUse = 20.0f;

    [SerializeField, Header("離している間のスタミナ回復(1秒)")]
    float m_StaminaRecov = 10.0f;

    [SerializeField, Header("操作とみなすドラッグ距離")]
    float m_MoveMin = 25.0f;

    [SerializeField, Header("蜘蛛の巣の中の速度倍率")]
    float m_WebSpeedRate = 0.3f;

    [SerializeField, Header("パンチの当たり判定時間")]
    float m_PunchTime = 0.2f;

    [SerializeField, Header("ダメージ後の無敵時間")]
    float m_NoDamageTime = 1.0f;

    SIDE m_Side = SIDE.RIGHT;   // 向いている側
    bool m_IsHold;              // ロープを掴んでいる
    float m_MoveY;              // 縦のドラッグ量
    bool m_InWeb;               // 蜘蛛の巣の中
    bool m_IsTired;             // スタミナ切れで全快まで掴めない
    /// <summary>
    /// The last visibility sent to the stamina bar, so the bar is only told when it changes.
    /// </summary>
    bool m_StaminaVisible;
    /// <summary>
    /// Seconds left with the punch collider on; zero or below means no punch is active.
    /// </summary>
    float m_PunchTimer;
    /// <summary>
    /// Seconds of invincibility left; it keeps falling below zero, and only FuncDamage's
    /// greater-than-zero check reads it.
    /// </summary>
    float m_DamageTimer;

    private void Awake()
    {
        if (I != null)
        {
            Destroy(this);
            return;
        }

        I = this;
    }

    private void Update()
    {
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING))
        { return; }

        float time = SelnobexTime.GetWorldSpeed();

        m_DamageTimer -= time;

        if (m_PunchTimer > 0)
        {
            m_PunchTimer -= time;
            // The collider turns off on the frame the timer crosses zero, so a punch lasts
            // m_PunchTime of world time, 0.2 seconds by default.
            if (m_PunchTimer <= 0)
            {
                DiveManager.I.DiveUi.m_PunchRange.SetCollider(false);
            }
        }

        float speed;

        // 掴んでいる間（下へのドラッグ以外）はスタミナを使って留まる、上へのドラッグで浮上
        if (m_IsHold && !m_IsTired && m_MoveY > -m_MoveMin)
        {
            speed = 0;
            if (m_MoveY > m_MoveMin)
            {
                speed = m_UpSpeed * DiveManager.I.m_NowParam.UpSpeedRate;
            }

            // Higher RopeTech slows the drain: at the default 20 per second and a RopeTech of 2,
            // one second of holding costs 10 stamina.
            DiveManager.I.m_NowParam.Stamina -= m_StaminaUse * time / DiveManager.I.m_NowParam.RopeTech;

            if (DiveManager.I.m_NowParam.Stamina <= 0)
            {
                DiveManager.I.m_NowParam.Stamina = 0;
                // Once tired, the hold is ignored until stamina gets back to the passive-skilled
                // maximum, which the else branch checks.
                m_IsTired = true;
                DiveManager.I.DiveUi.m_UiStaminaBar.SetStaminaColor(UiStaminaBar.StaminaState.NonAndRecov);
            }
        }
        else
        {
            // 離している間は潜っていき、スタミナが回復する
            speed = -m_DownSpeed * DiveManager.I.m_NowParam.DownSpeedRate;

            DiveManager.I.RcvStamina(m_StaminaRecov * time);

            // Recovery ends the tired state only at full stamina, not at any positive value.
            if (m_IsTired && DiveManager.I.m_NowParam.Stamina >= DiveManager.I.m_PassiveSkilledParam.Stamina)
            {
                m_IsTired = false;
                DiveManager.I.DiveUi.m_UiStaminaBar.SetStaminaColor(UiStaminaBar.StaminaState.Normal);
            }
        }

        if (m_InWeb)
        {
            // This is applied after the branch, so the web slows sinking and rising alike; with
            // the default 0.3, a sink speed of 3 at a rate of 1 becomes 0.9.
            speed *= m_WebSpeedRate;
        }

        transform.position += new Vector3(0, speed * time, 0);

        // スタミナバーは減っている間だけ出す
        bool isFull = DiveManager.I.m_NowParam.Stamina >= DiveManager.I.m_PassiveSkilledParam.Stamina;
        // The bar is only toggled when fullness and visibility disagree, for example when stamina
        // drops below full while the bar is hidden, so the UI call is not repeated every frame.
        if (isFull == m_StaminaVisible)
        {
            m_StaminaVisible = !isFull;
            DiveManager.I.DiveUi.m_UiStaminaBar.VisibleStaminaBar(m_StaminaVisible);
        }

        // 深さに合わせて暗くする
        DeepleLight.I.ChangeDark();
    }

    /// <summary>
    /// デープルの向いている側
    /// </summary>
    public SIDE GetDeepleVect()
    {
        return m_Side;
    }

    public SpriteRenderer GetSpikeSpriteR()
    {
        return m_SpikeSpriteR;
    }

    /// <summary>
    /// トゲバック（1回だけダメージを無効にする）
    /// </summary>
    public void SetSpikeBack(bool _act)
    {
        m_SpikeSpriteR.enabled = _act;

        // 点滅で消えかけていたら戻す
        Color color = m_SpikeSpriteR.color;
        color.a = 1.0f;
        m_SpikeSpriteR.color = color;
    }

    /// <summary>
    /// 蜘蛛の巣に入った・出た
    /// </summary>
    public void SpiderWeb(bool _in)
    {
        m_InWeb = _in;
    }

    /// <summary>
    /// 敵の攻撃を受けた
    /// </summary>
    public void FuncDamage(GameObject _enemyObj)
    {
        // プレイ中以外と、ダメージ直後の無敵時間は受けない
        if (!DiveMainFlow.I.IsCurrentState(DiveFlowState.DIVING) || m_DamageTimer > 0)
        { return; }

        // The invincibility window starts before the spike back check, so a blocked hit also
        // grants it.
        m_DamageTimer = m_NoDamageTime * DiveManager.I.m_AfterDamageTimeRate;

        // トゲバックがあれば消費してダメージ無効
        if (m_SpikeSpriteR.enabled)
        {
            SoundMgr.I.PlaySe(SeType.BlockDamage);
            // With the spike back active, the hit ends here through ItemActDefBack.TimeOut and
            // deals no damage.
            ItemActDefBack.I.TimeOut();
            return;
        }

        // トゲアーマー
        if (DiveManager.I.m_IsSpikeArmor)
        {
            // Spike armor strikes back but does not block the damage that follows.
            DiveManager.I.CounterVolt();
        }

        // A true result from GetDamage starts the death sequence.
        if (DiveManager.I.GetDamage(1, _enemyObj))
        {
            RcvStartDeath();
        }
    }

    /// <summary>
    /// キャラクターのパンチの設定（パンチの距離）
    /// </summary>
    public void SetPunch()
    {
        Transform punchTransf = DiveManager.I.DiveUi.m_PunchRange.transform;
        Vector3 scale = punchTransf.localScale;
        // The punch range grows from a base x scale of 1; an AddPunchLength of 0.5 gives 1.5.
        scale.x = 1.0f + DiveManager.I.m_NowParam.AddPunchLength;
        punchTransf.localScale = scale;

        // The collider starts off; in this class only RcvOneTouch turns it on.
        DiveManager.I.DiveUi.m_PunchRange.SetCollider(false);
    }

    public void RcvGoal()
    {
        ReleaseHold();
    }

    public void RcvStartDeath()
    {
        ReleaseHold();
        DeepleLight.I.StartDeath();
    }

    /// <summary>
    /// 脱出（時間は止まっている）したら拠点に戻る
    /// </summary>
    public void RcvEscape()
    {
        ReleaseHold();

        // DOVirtual.DelayedCall ignores time scale by default, so the 2 second wait still runs
        // while time is stopped.
        DOVirtual.DelayedCall(2.0f, () =>
        {
            SceneSelecter.I.ChangeScene(SCENE.BASE_CAMP, 1.0f);
        });
    }

    /// <summary>
    /// 指を離した
    /// </summary>
    public void ReleaseHold()
    {
        m_IsHold = false;
        m_MoveY = 0;
    }

    /// <summary>
    /// タップでパンチ
    /// </summary>
    public void RcvOneTouch()
    {
        // When punching is prevented, a tap plays the no-action sound and no punch starts.
        if (DiveManager.I.m_IsPreventPunch)
        {
            SoundMgr.I.PlaySe(SeType.Button_NoAct);
            return;
        }

        // パンチ中は出さない
        if (m_PunchTimer > 0)
        { return; }

        SoundMgr.I.PlaySe(SeType.Punch);
        DiveManager.I.DiveUi.m_PunchRange.SetCollider(true);
        m_PunchTimer = m_PunchTime;
    }

    /// <summary>
    /// タッチ位置からのドラッグ量を受け取る（魅了中は逆になる）
    /// </summary>
    public void RcvFromTouchCtrl(float _x, float _y)
    {
        m_IsHold = true;
        _x *= DiveManager.I.m_CharmedControlRate;
        // With a rate of -1, a 40 pixel upward drag reads as -40 and makes the diver sink.
        m_MoveY = _y * DiveManager.I.m_CharmedControlRate;

        // 横へのドラッグで左右を入れ替える
        if (Mathf.Abs(_x) > m_MoveMin && Mathf.Abs(_x) > Mathf.Abs(m_MoveY))
        {
            ChangeSide(_x > 0 ? SIDE.RIGHT : SIDE.LEFT);
        }
    }

    void ChangeSide(SIDE _side)
    {
        // Returning early on the same side keeps the rotation tween from restarting.
        if (m_Side == _side)
        { return; }

        m_Side = _side;

        // ロープを軸に回り込む
        float time = DiveDefine.TimePlayerChangeSide();
        float rotY = (_side == SIDE.RIGHT) ? 0.0f : 180.0f;
        // A higher TurnSpeedRate shortens the turn, while the light below gets the undivided time.
        transform.DOLocalRotate(new Vector3(0, rotY, 0), time / DiveManager.I.m_NowParam.TurnSpeedRate);

        DeepleLight.I.SetLightSide((_side == SIDE.RIGHT) ? DeepleLight.SIDE.RIGHT : DeepleLight.SIDE.LEFT, time);
    }
}
