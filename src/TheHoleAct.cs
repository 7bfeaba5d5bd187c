/*
 * Runs a boss enemy as a single scene-wide instance, driven by a state machine. Start registers
 * six states, enters None, builds the attack list from the dive mode and depth, and starts a
 * coroutine that jitters the eye sprites. In Move, a countdown picks a random attack (Scare,
 * Slapping or Laser). Slapping and Laser run DOTween sequences with the ids "SlapSeq" and
 * "LaserSeq", and both end in EndAct, which returns to Move unless the boss is beaten. Apart from
 * the states, two hands crawl toward the player's height in a self-rescheduling tween loop,
 * sharing m_HandFree and m_MoveHandIndex with the slap attack.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using System;
using DG.Tweening;
using DG.Tweening.Plugins.Options;
using NorlevanCommonModules;

/// <summary>
/// The base class is given this type and its nested State enum; stateList, stateMachine,
/// ChangeState and IsCurrentState are not declared here and come from it.
/// </summary>
public class TheHoleAct : StateObjectBase<TheHoleAct, TheHoleAct.State> {
    /// <summary>
    /// Set by the first instance to run Awake; other code reaches the boss through this.
    /// </summary>
    public static TheHoleAct I {
        get;
        private set;
    }

    //StateMachineに情報を渡す前に初期化を実行する
    private void Awake() {
        if( I != null) {
            Destroy(this);
            return;
        }else {
            I = this;
        }
    }
    // Start is called before the first frame update
    private void Start() {
        //ステートを追加する
        stateList.Add(new StateTheHoleNone(this));
        // States are added in the same order as the State enum values.
        stateList.Add(new StateTheHoleMove(this));
        stateList.Add(new StateTheHoleAway(this));
        stateList.Add(new StateTheHoleScare(this));
        stateList.Add(new StateTheHoleSlapping(this));
        stateList.Add(new StateTheHoleLaser(this));
        stateMachine = new StateMachine<TheHoleAct>();
        ChangeState(State.None);
        // SetAct runs after the state machine exists, so the attack list is ready before Move
        // starts counting down.
        SetAct();
        m_EyeBaseScale = m_EyeTransf.localScale; 
        // The coroutine loops until the object is destroyed, since Unity stops coroutines with
        // their GameObject.
        StartCoroutine(EyeBallPosChange());
    }

    //玉の目玉の動かす時間
    private float m_TimeUpdateEyeBall = 1.0f;
    /// <summary>
    /// The eyes are moved one at a time in turn, not all at once.
    /// </summary>
    [SerializeField] private Transform[] m_EyeBall;
    private uint m_EyeNum;

    [SerializeField] private SpriteRenderer m_EyeSpriteR;
    [SerializeField] private EdgeCollider2D m_BossWeakCollider;
    [SerializeField] private Animator m_BossAnim;
    [SerializeField] private FollowPos[] m_EyesFollowPos;

    List<State> m_ActList = new List<State>();
    /// <summary>
    /// Holds only the last interval chosen by RandomAction; the countdown itself uses m_ActTimer.
    /// </summary>
    float m_TimeNextAction = 8.0f;
    /// <summary>
    /// Its starting value of 8 means the first attack comes about 8 seconds into Move.
    /// </summary>
    [SerializeField] float m_ActTimer = 8.0f;
    // 次アクションまでの最短時間
    private float m_MinNextActTime = 3.0f;
    // 次アクションまでの最長時間
    private float m_MaxNextActTime = 10.0f;

    [SerializeField] ParticleSystem m_ChaosEffect;
    [SerializeField] ParticleSystem m_ChaosEffectOneShot;
    [SerializeField] GameObject m_IntroSensorObj;

    #region 目の動き
    //玉の目を動かすコルーチン
    IEnumerator EyeBallPosChange() {
        while(true) {
            //待機
            yield return new WaitForSeconds(m_TimeUpdateEyeBall);
            
            //ポジション変更
            Vector3 _newPos = m_EyeBall[m_EyeNum].localPosition;
            // Each eye gets a new x and y offset of up to 0.1 either way, and its z is kept.
            _newPos.y = UnityEngine.Random.Range(-0.1f,0.1f);
            _newPos.x = UnityEngine.Random.Range(-0.1f,0.1f);
            m_EyeBall[m_EyeNum].localPosition = _newPos;

            // The next wait is between 0.2 and 1.0 seconds, so eye moves come at irregular times.
            m_TimeUpdateEyeBall = UnityEngine.Random.Range(0.2f,1.0f);
            //配列書き換え
            m_EyeNum++;
            // Wraps back to the first eye, e.g. with 3 eyes the indices go 0, 1, 2, 0.
            if(m_EyeNum >= m_EyeBall.Length) {
                m_EyeNum = 0;
            }
        }
    }
    #endregion

    #region 行動の計算、アニメーションの再生
    void SetAct() {
        // Scare and Slapping are added on every path, so the list is never empty when RandomAction
        // indexes it.
        m_ActList.Clear();
        if( DiveManager.I.GetDiveMode() == DIVE_MODE.ENDLESS ) {       //エンドレスだったら
            m_ActList.Add(State.Scare);
            m_ActList.Add(State.Slapping);
            m_ActList.Add(State.Laser);
        }else{
            m_ActList.Add(State.Scare);
            m_ActList.Add(State.Slapping);
            //DiveManager.I.GetDeepLayer()<8ならばレーザー技を除外する
            if(DiveManager.I.GetDeepLayer()>=8) {
                m_ActList.Add(State.Laser);
            }
        }
    }

    void RandomAction() {
        // The float range gives a wait of 3 to 10 seconds before the next attack once the boss is
        // back in Move.
        m_TimeNextAction = UnityEngine.Random.Range(m_MinNextActTime,m_MaxNextActTime);
        m_ActTimer = m_TimeNextAction;
        // The int overload excludes the upper bound, so the index runs from 0 to Count-1, with
        // equal odds for each listed attack.
        State _randomAct = m_ActList[ UnityEngine.Random.Range(0, m_ActList.Count) ];
        switch ( _randomAct ) {
            case State.Scare:
                ChangeState(State.Scare);
                break;
            case State.Slapping:
                ChangeState(State.Slapping);
                break;
            case State.Laser:
                ChangeState(State.Laser);
                break;
            // Unreachable while the list holds only these three values, but falls back to Scare.
            default:
                ChangeState(State.Scare);
                break;
        }
    }

    public void CountDownAct() {
        // Called from Move's Execute, so time counts only while in Move; e.g. with 8 seconds left
        // it fires after 8 seconds of real time.
        m_ActTimer -= SelnobexTime.GetRealAddTime();
        if(m_ActTimer<0.0f) {
            // RandomAction resets m_ActTimer, so this fires once per interval.
            RandomAction();
        }
    }

    public void EndAct() {
        // Once escape or death has set m_IsBeated, attacks that finish later can no longer send
        // the boss back to Move.
        if( !m_IsBeated ) {
            ChangeState(State.Move);
        }
    }
    #endregion

    #region ダメージ来た時の演出
    //ダメージを受けたときの演出
    public void AnimDamage() {
        // The eye tint goes from red at an HP rate of 0 to white at 1; at 0.5 it is halfway
        // between.
        m_EyeSpriteR.color = Color.Lerp(Color.red, Color.white, DiveManager.I.BossHpRate);
        ShackBody(0.5f);
        // While the hole is showing, only the tint and body shake play.
        if( m_CurrentEye == EyeOrHole.Hole ) {
            return;
        }

        // Finishing the earlier eye tweens first keeps repeated hits from stacking shakes.
        m_EyeTransf.DOComplete();

        m_EyeTransf.DOShakePosition(0.5f, 0.2f, 30, 90, false, false);
        // For example, an HP rate of 0.5 gives a fade offset of 0.1.
        float _fadeRate = 0.2f * DiveManager.I.BossHpRate;
        m_FxEyeRedFade._Offset = _fadeRate;
        m_EyeRedSpriteR.color = Color.Lerp(Color.black, Color.white, DiveManager.I.BossHpRate);
        // The red overlay is set from black to white by HP rate, then faded to transparent over 1
        // second with an ease that stays visible at first.
        m_EyeRedSpriteR.DOFade(0.0f,1.0f).SetEase(Ease.InExpo);
    }
    #endregion

    #region 目か穴に入ってるか決める
    Vector3 m_EyeBaseScale;
    [SerializeField] Transform m_EyeTransf;
    [SerializeField] Transform m_HoleTransf;
    [SerializeField] SpriteRenderer m_EyeRedSpriteR;
    [SerializeField] _2dxFX_CircleFade m_FxEyeRedFade;

    public enum EyeOrHole {
        Eye,
        Hole,
    }
    /// <summary>
    /// Starts as Eye, the enum's default value.
    /// </summary>
    EyeOrHole m_CurrentEye;

    public void ChangeEyeOrBlackHole( EyeOrHole _now ) {
        // Completing both transforms' tweens first ends any swap still running before a new one
        // starts.
        m_EyeTransf.DOComplete();
        m_HoleTransf.DOComplete();
        m_CurrentEye = _now;
        switch ( _now ) {
            case EyeOrHole.Eye:
                // Each swap has two stages of 0.3 seconds: one sprite flattens to Y scale 0, then
                // the other grows to 1, about 0.6 seconds in all.
                m_HoleTransf.DOScaleY( 0.0f, 0.3f ).OnComplete(
                    ()=>{ m_EyeTransf.DOScaleY( 1.0f, 0.3f );  }
                    );
                break;
            case EyeOrHole.Hole:
                m_EyeTransf.DOScaleY( 0.0f, 0.3f ).OnComplete(
                    ()=>{ m_HoleTransf.DOScaleY( 1.0f, 0.3f );  }
                );
                break;
        }
    }
    #endregion

    #region 登場時の演出
    [SerializeField] Transform[] m_HandTransf;
    /// <summary>
    /// The hand the crawl loop moves next; AddHandIndex wraps it over m_HandFree.
    /// </summary>
    private uint m_MoveHandIndex;
    [SerializeField] Transform m_SholderFollowTransf;

    public void PlayFootStepBeforeApear() {
        // Plays three footsteps at 2, 3 and 4 seconds after the call; the true argument makes each
        // delay ignore Unity's time scale.
        DOVirtual.DelayedCall(2.0f, ()=>{
            PlaySeBossStep();
            DOVirtual.DelayedCall(1.0f, ()=>{
                PlaySeBossStep();
                DOVirtual.DelayedCall(1.0f, ()=>{
                    PlaySeBossStep();
                    }, true);
            }, true);
        }, true);
    }

    [SerializeField] ParticleSystem[] m_HandSmoke;

    public void AinmComeIn() {
        m_BodyFollow.enabled = true;
        // The hand crawl loop starts here once and keeps itself going through its own callbacks.
        HandFollowPlayerLoop();
        Destroy(m_IntroSensorObj);
        m_BossAnim.Play("TheHole_ComeIn");
    }

    [SerializeField] Transform m_BodyTransf;
    [SerializeField] Transform m_BodyShackTransf;

    #endregion

    #region 舐めプアタック

    //失敗演出用Flag
    bool m_Away;
    [SerializeField] FollowPos m_BodyFollow;
    [SerializeField] FollowPos m_SholderFollow;

    public void AnimEscape() {
        // The flag is set before ForceKillAct, so an EndAct reached while killing the attack
        // sequences does not switch to Move.
        m_IsBeated = true;
        ForceKillAct();
        // Turning off the weak collider also makes DebugRcvDamage do nothing from now on.
        m_BossWeakCollider.enabled = false;
        ChangeState(State.Away);
    }

    public void AnimDeath() {
        m_IsBeated = true;
        AnimEscape();
    }

    public void ForceKillAct() {
        // Kill with true completes each sequence before removing it, and its OnKill handler then
        // hides the shadow or laser.
        DOTween.Kill("SlapSeq", true);
        DOTween.Kill("LaserSeq", true);
        m_GhostEffect.Stop();
        // Forces the eye back out, so a hole left open by an attack does not stay open.
        ChangeEyeOrBlackHole(EyeOrHole.Eye);
    }

    public void AwayAnimEnd() {
        // m_Away makes the hand loop send the hands downward instead of toward the player.
        m_Away = true;
        m_BodyFollow.enabled = false;
        SholderFollow();
        m_SholderFollow.enabled = true;
    }

    #endregion

    public void EndIntroStartBattle() {
        // Entering Move here starts the attack countdown.
        ChangeState(State.Move);
        m_BossWeakCollider.enabled = true;
        PlayChaosEffect();
        DiveManager.I.ReadyBossBattle();
    }

    public void PlaySeBossShout() {
        // During Scare the shout uses the fixed arguments 0.6 and 0.3; otherwise it uses 1.0 and a
        // random 0.4 to 0.8 in the slot the code names pitch.
        if( IsCurrentState(State.Scare) ) {
            SoundMgr.I.PlaySe(SeType.BossShout,0.6f,0.3f);
        }else {
            float _pitch = UnityEngine.Random.Range(0.4f,0.8f);
            SoundMgr.I.PlaySe(SeType.BossShout,1.0f,_pitch);
        }
    }

    public void PlaySeBossStep() {
        // A random pitch from 1.0 to 1.4 keeps repeated steps from sounding the same.
        float _pitch = UnityEngine.Random.Range(1.0f,1.4f);
        SoundMgr.I.PlaySe( SeType.BossFootStep, 1.0f, _pitch);
    }

    public void ShowBossMessage() {
        // The attack warning shows only when the player parameters flag that the boss is coming.
        if( DiveManager.I.DivingPlayerParam.m_BossIsCommin ) {
            DiveManager.I.DiveUi.m_UiBossAttack.StartShowBossAttack();
        }
    }

    #region 脅かし攻撃
    void HandFollowPlayerLoop() {
        // A hand lent to the slap attack is skipped: after 0.5 to 1 second the loop moves on to
        // the other hand and tries again. Once away, free hands move too.
        if( m_HandFree[m_MoveHandIndex] && !m_Away ) {
            //一定時間後に手のループを始める
            DOVirtual.DelayedCall(UnityEngine.Random.Range(0.5f,1.0f), ()=>{
                AddHandIndex();
                HandFollowPlayerLoop();
            }, true);
            return;
        }
        float _newPos = 0.0f;
        if(m_Away) {
            // When leaving, each step aims 10 units below the hand's own height, so the hands
            // crawl down.
            _newPos = m_HandTransf[m_MoveHandIndex].position.y -10;
        }else {
            _newPos = DiveManager.I.GetPlayerTransF().position.y;
        }
        // Aims 18 units below the player, then adds a random -1 to 1 so the steps look uneven.
        _newPos -= m_OffSetYHandFromPlayer;
        //手のガタガタを起こす
        float _randomShackPower = UnityEngine.Random.Range(-1.0f,1.0f);
        _newPos += _randomShackPower;
        float _speed = 1.0f;
        // Signed gap measured before any overshoot: positive means the hand moves up.
        float _distance = _newPos - m_HandTransf[m_MoveHandIndex].position.y;
        //一定範囲内の座標にいる(アニメーションをスキップかつ、連続で来た時に動きを抑える)
        if( 2.0f > _distance && -2.0f < _distance ) {
            //一定間隔でアニメーションをスキップするための遅延ループ
            DOVirtual.DelayedCall(UnityEngine.Random.Range(0.5f,1.0f), ()=>{
                HandFollowPlayerLoop();
            }, true);
            return;
        }
        //目標の座標を若干オーバードライブさせる
        if( _newPos < m_HandTransf[m_MoveHandIndex].position.y ) {
            // Overshoots the target by 3 units in the direction of travel.
            _newPos -= 3.0f;
        }else {
            _newPos += 3.0f;
        }
        //長距離を移動しているかどうか判定する
        if( _distance > m_HandMaxDistance || _distance < -m_HandMaxDistance ) {
            //移動距離がm_HandMaxDistanceを超えていた場合はm_HandMaxDistance当たりの移動速度として倍数をだす
            float _zeroBaseDis = _distance;
            if(_zeroBaseDis < 0.0f ) {
                _zeroBaseDis *= -1;
            }
            //スピードを求める
            float _bairitu = _zeroBaseDis / m_HandMaxDistance;
            _speed /= _bairitu;

            //目標を若干オーバーした位置にしておく
            //上に移動するか下に移動するか
            if( _newPos < m_HandTransf[m_MoveHandIndex].position.y ) {
                _newPos = m_HandTransf[m_MoveHandIndex].position.y - m_HandMaxDistance;
            }else {
                _newPos = m_HandTransf[m_MoveHandIndex].position.y + m_HandMaxDistance;
            }
        }
        //Dotweenでポジション変更
        m_HandTransf[m_MoveHandIndex].DOKill();
        // The punch uses the same duration as the move, so the squash lasts the whole step.
        m_HandTransf[m_MoveHandIndex].DOPunchScale( m_WalkHandScale, _speed, 1, 1 );
        // Each finished step shakes the body, puffs smoke, plays a footstep, switches hands and
        // calls the loop again, so the hands alternate for as long as the chain runs.
        m_HandTransf[m_MoveHandIndex].DOMoveY(_newPos, _speed).OnComplete(
            ()=>{
                //手が動き終わったらループさせる
                ShackBody(0.4f);
                m_HandSmoke[m_MoveHandIndex].Play();
                SoundMgr.I.PlaySe(SeType.BossFootStep);
                AddHandIndex();
                HandFollowPlayerLoop();
            }
        );

        //体も振る
        if( m_MoveHandIndex == 0 ) {
                m_BodyTransf.DOLocalMoveX( -1.0f , _speed);
        }else {
                m_BodyTransf.DOLocalMoveX( 1.0f , _speed);
        } 
    }

    [SerializeField] private Vector3 m_WalkHandScale = new Vector3(0.25f,0.25f,0.25f);
    /// <summary>
    /// Subtracted from the player's y in every step target.
    /// </summary>
    private float m_OffSetYHandFromPlayer = 18.0f;   //プレイヤーより下を動かないようにする
    /// <summary>
    /// An entry is true while that hand is lent to the slap attack; HandBacktoBase clears it when
    /// the hand has slid back. The array length also sets how many hands the index cycles through.
    /// </summary>
    private bool[] m_HandFree = new bool[2];
    /// <summary>
    /// The most a hand may travel in one step; longer gaps are cut to this and sped up.
    /// </summary>
    private float m_HandMaxDistance = 8.0f;
    #endregion

    #region ゴーストを出す
    public void SpawnGhost() {
        Vector3 _spawnPos = m_EyeTransf.position;
        // The spawn point is the eye's position moved a random 2 units left or right.
        _spawnPos += new Vector3( UnityEngine.Random.Range(-2.0f,2.0f), 0, 0 );
        EnemyManager.I.ForceSpawnEnemy(EnemyNo.Zako_Free_00, _spawnPos, false);
    }
    [SerializeField] ParticleSystem m_GhostEffect;

    public void PlayEffectGhost( PlayOrStop _act ) {
        if(_act == PlayOrStop.Play) {
            // Stopping first restarts the effect even if it is already playing.
            m_GhostEffect.Stop();
            m_GhostEffect.Play();
        }else {
            m_GhostEffect.Stop();
        }
    }

    #endregion

    #region ビンタ攻撃を行う

    /// <summary>
    /// Chase countdown for the shadow, reset from m_TimeSlapChase at every slap.
    /// </summary>
    [SerializeField] float m_SlapMoveTimer =8.0f;
    [SerializeField] Transform m_SlappingShadowTransf;
    SpriteRenderer m_SlappingShadowSpriteR;
    [SerializeField] Transform m_SlappingHandTransf;
    SpriteRenderer m_SlappingHandSpriteR;
    [SerializeField] Transform[] m_HandBaseTransf;
    /// <summary>
    /// Turns true once the slam sequence starts, which stops the shadow chasing.
    /// </summary>
    bool m_SlapSet;
    float m_TimeSlapChase = 8.0f;
    Sequence m_SlapSeq;

    int m_SlapHandIndex;

    /// <summary>
    /// The sprite renderers are looked up once and cached; if either is missing, the attack is
    /// dropped and the boss goes back to Move.
    /// </summary>
    public void StartSlapping() {
        //初期化
        if(m_SlappingHandSpriteR==null) {
            m_SlappingHandSpriteR = m_SlappingHandTransf.GetComponent<SpriteRenderer>();
            if( m_SlappingHandSpriteR == null ) {
                ChangeState(State.Move);
                return;
            }
        }
        if(m_SlappingShadowSpriteR == null) {
            m_SlappingShadowSpriteR = m_SlappingShadowTransf.GetComponent<SpriteRenderer>();
            if( m_SlappingShadowSpriteR == null ) {
                ChangeState(State.Move);
                return;
            }
        }
        m_SlapMoveTimer = m_TimeSlapChase;
        SoundMgr.I.PlaySe(SeType.BossHandShadow);

        //ターゲットが来たら待機
        m_SlapSet = false;
        // The int range gives 0 or 1, so each side has an even chance.
        bool _rightHand = UnityEngine.Random.Range(0,2)==1;
        //左右判定だが、外側が前提で考えている
        int _sideMulti = 1;
        //飛んでる手を戻しとく
        if(!_rightHand) {
            m_SlapHandIndex = 0;
            // The left hand uses index 0 and a -1 multiplier, and both sprites are mirrored.
            _sideMulti = -1;
            m_SlappingHandSpriteR.flipX = true;
            m_SlappingShadowSpriteR.flipX = true;
        }else {
            m_SlapHandIndex = 1;
            m_HandTransf[m_SlapHandIndex].DOMoveX( 20.0f , 2.0f );
            m_SlappingHandSpriteR.flipX = false;
            m_SlappingShadowSpriteR.flipX = false;
        }
        m_SlappingHandSpriteR.color = m_SlapHandColor[m_SlapHandIndex];
        // The chosen hand slides to x = 20 or -20 over 2 seconds and is then hidden.
        m_HandTransf[m_SlapHandIndex].DOMoveX( 20 * _sideMulti , 2.0f )
                .OnComplete(()=>{
                    m_HandTransf[m_SlapHandIndex].gameObject.SetActive(false);
                }
        );
        // Marks the hand as lent so the crawl loop skips it.
        m_HandFree[m_SlapHandIndex] = true;
        // The shadow starts where the lent hand was.
        m_SlappingShadowTransf.position = m_HandTransf[m_SlapHandIndex].position;
        m_SlappingShadowTransf.gameObject.SetActive(true);
    }

    public void SlappingHandFollowPlayer() {
        if(m_SlapSet) {
            return;
        }
        // The countdown drops by the world speed on each call rather than by elapsed seconds;
        // reaching zero starts the slam, and the shadow stops moving.
        if(m_SlapMoveTimer>0.0f) {
            m_SlapMoveTimer -= SelnobexTime.GetWorldSpeed();
            if(m_SlapMoveTimer<=0.0f) {
                RcvSlappingHandSet();
                return;
            }
        }
        Vector2 _playerPos = DiveManager.I.GetDummyPlayerTransf().position;
        // MoveTowards moves at most speed × world speed per call, so the shadow closes on the
        // dummy player without passing it.
        m_SlappingShadowTransf.position =
            Vector2.MoveTowards(m_SlappingShadowTransf.position, _playerPos, m_SlappingHandMoveSpeed * SelnobexTime.GetWorldSpeed() );
    }

    float m_SlappingHandMoveSpeed = 4.0f;

    /// <summary>
    /// Timeline: the shadow grows to scale 15 in 0.3 s, becomes the hand, which shrinks to 3 in 0.5
    /// s, the hit box is on for 0.2 s, the hand waits 1 s, then returns in 1 s, about 3 seconds in
    /// all.
    /// </summary>
    public void RcvSlappingHandSet() {
            ////ビンタ攻撃の演出
        DOTween.Sequence().SetId("SlapSeq")
            .OnStart(()=>{
                ////１、倍の大きさになるシャドウが地面に出てきて、少し待機
                m_SlapSet = true;
                m_SlappingHandTransf.DOKill();
                // The hand is set to the shadow's size and place before it becomes visible.
                m_SlappingHandTransf.localScale = Vector3.one * 15;
                m_SlappingHandTransf.position = m_SlappingShadowTransf.position;

            })
            .Append( m_SlappingShadowTransf.DOScale(15.0f, 0.3f)).AppendCallback(
                ()=>{
                    ////2、　シャドウを消して手を出す、着地したら待機
                    m_SlappingHandTransf.gameObject.SetActive(true);
                    m_SlappingShadowTransf.gameObject.SetActive(false);
                    // Resets the shadow to scale 3 for the next slap.
                    m_SlappingShadowTransf.localScale = Vector3.one *3;
                }
            )
            .Append(m_SlappingHandTransf.DOScale(3.0f,0.5f))
            .AppendCallback(
                ()=>{
                    SoundMgr.I.PlaySe(SeType.BossSlap);
                    //3、エフェクトを出して当たり判定まで待機。
                    m_SlapEffect.Play();
                    // The hit only counts while this collider is on, a 0.2-second window.
                    m_SlappingHandTransf.GetComponent<CircleCollider2D>().enabled = true;
                }
            ).AppendInterval(0.2f).AppendCallback(()=>{
                //4. 当たり判定が消えて待機
                m_SlappingHandTransf.GetComponent<CircleCollider2D>().enabled = false;
            }
            ).AppendInterval(1.0f)
            .AppendCallback(()=>{
                ////5、もと居た場所に戻る、戻ったら待機
            }).Append(m_SlappingHandTransf.DOMove(m_HandBaseTransf[m_SlapHandIndex].position, 1.0f))
            .AppendCallback(
                ()=>{
                    m_SlappingHandTransf.gameObject.SetActive(false);
                    // Brings the crawling hand back and slides it in; EndAct then returns to Move
                    // unless beaten.
                    m_HandTransf[m_SlapHandIndex].gameObject.SetActive(true);
                    HandBacktoBase(m_SlapHandIndex);
                    EndAct();
                }
                )
            .OnKill(()=>{
                // Runs whenever the sequence is killed, including through ForceKillAct, hiding the
                // shadow and fading the hand out.
                m_SlappingShadowTransf.gameObject.SetActive(false);
                m_SlappingHandSpriteR.DOFade(0.0f, 0.5f);
                HandBacktoBase(m_SlapHandIndex);
            });
    }

    /// <summary>
    /// Sends back every hand still marked as lent.
    /// </summary>
    void HandBacktoBase() {
        for( int i = 0; i < m_HandFree.Length; i++ ) {
            //移動中だったら元の定位置に戻す
            if(m_HandFree[i]) {
                HandBacktoBase(i);
            }
        }
    }

    /// <summary>
    /// Does nothing unless the hand is lent. Otherwise it places the hand at 1.2 times its base x
    /// (e.g. base 5 gives 6), shows it, and slides it in over 0.5 s.
    /// </summary>
    void HandBacktoBase(int _index) {
        if(m_HandFree[_index]) {
            m_HandTransf[_index].DOComplete();
            Vector3 _nowPos = m_HandBaseTransf[_index].position;
            _nowPos.x *= 1.2f;
            m_HandTransf[_index].position = _nowPos;
            m_HandTransf[_index].gameObject.SetActive(true);
            m_HandTransf[_index].DOLocalMoveX(m_HandBaseTransf[_index].position.x, 0.5f).OnComplete(
                ()=>{
                    // The flag clears only when the slide finishes, so the crawl loop keeps
                    // skipping this hand until then.
                    m_HandFree[_index] = false;
                }
            );
        }
    }
    #endregion

    #region レーザーディアル
    [SerializeField] Transform m_LaserTransf;
    [SerializeField] BoxCollider2D m_LaserColl;
    Sequence m_LaserSeq;
    /// <summary>
    /// Timeline: the eyes center and shake for 5 s; after 1 s a thin beam grows to height 9; 2 s
    /// later the sound and shake play; 1 s later it widens and its collider is on for 1 s; then it
    /// narrows and hides, about 6 seconds in all.
    /// </summary>
    public void StartLaser() {
        m_LaserSeq
        = DOTween.Sequence().SetId("LaserSeq")
            .OnStart(()=>{
                m_LaserColl.enabled = false;
                for( int i = 0; i < m_EyesFollowPos.Length; i++ ) {
                    m_EyesFollowPos[i].enabled = false;
                    m_EyesFollowPos[i].transform.DOComplete();
                    m_EyesFollowPos[i].transform.DOLocalMove( new Vector3(0.0f,0.0f,0.0f), 0.3f);
                    m_EyesFollowPos[i].transform.DOShakePosition(5.0f, 0.1f, 150, 90, false, false);
                }})
            .AppendInterval(1.0f)
            .AppendCallback(()=>{
                m_LaserTransf.DOComplete();
                // The beam starts 0.03 wide and 0 tall, so it first shows as a thin line.
                m_LaserTransf.localScale = new Vector3(0.03f,0.0f,1.0f);
                m_LaserTransf.gameObject.SetActive(true);
                m_LaserTransf.DOScaleY(9.0f, 0.5f);
            })
            .AppendInterval(2.0f)
            .AppendCallback(()=>{
                SoundMgr.I.PlaySe(SeType.BossLaser);
                m_LaserTransf.DOShakePosition(1.0f, 0.1f, 30, 90, false, true);
            })
            .AppendInterval(1.0f)
            .AppendCallback(()=>{
                m_LaserTransf.DOScaleX(1.0f, 0.2f);
                m_LaserColl.enabled = true;
            })
            .AppendInterval(1.0f)
            .AppendCallback(()=>{
                m_LaserColl.enabled = false;
                m_LaserTransf.DOScaleX(0.0f, 1.0f);
            })
            .AppendInterval(1.0f)
            .AppendCallback(()=>{
                m_LaserTransf.gameObject.SetActive(false);
                for( int i = 0; i < m_EyesFollowPos.Length; i++ ) {
                    // Eye following is switched back on only here; killing the sequence early just
                    // hides the beam.
                    m_EyesFollowPos[i].enabled = true;
                }
                EndAct();
            })
            .OnKill(()=>{
                m_LaserTransf.gameObject.SetActive(false);
            });
    }
    #endregion

    #region レイシェイク

    [SerializeField] ParticleSystem m_SlapEffect;

    [SerializeField] Color[] m_SlapHandColor;
    #endregion

    #region 外敵演出、効果音、色の変更
    
    public void ShackBody(float _time) {
        m_BodyShackTransf.DOComplete();
        // The shake count is 40 per second of duration, e.g. 0.5 seconds gives 20 shakes and 0.4
        // gives 16.
        int _shake = (int)(40.0f * _time);
        m_BodyShackTransf.DOShakePosition(_time, 0.3f , _shake, 90, false, false);
    }

    #endregion

    #region その他使用するやつらを準備する
    public void DebugRcvDamage() {
        // Damage applies only while the weak collider is on, between EndIntroStartBattle and
        // escape.
        if(m_BossWeakCollider.enabled) {
            DiveManager.I.GiveBossDamage(500000);
        }
    }

    //シャウトフラッシュ魔
    public void DoFlash() {
        CommonFlash.I.DoFlash(0.3f);
    }

    public void PlayBossSe( SeType _type ) {
        SoundMgr.I.PlaySe( _type, 1.0f, 1.0f );
    }

    void AddHandIndex() {
        m_MoveHandIndex++;
        // Wraps over the two hands, giving 0, 1, 0, 1.
        if(m_MoveHandIndex >= m_HandFree.Length) {
            m_MoveHandIndex = 0;
        }
    }

    public void StopEyeFollow() {
        for( int i = 0; i < m_EyesFollowPos.Length; i++ ) {
            m_EyesFollowPos[i].enabled = false;
            Vector3 _scale = m_EyesFollowPos[i].transform.localScale;
            // The scale grows 1.5 times on every call, so repeated calls compound.
            _scale *= 1.5f;
            m_EyesFollowPos[i].transform.localScale = _scale;
            m_EyesFollowPos[i].transform.localPosition = new Vector3(0.0f, 0.0f, 0.0f);
            // A loop count of -1 makes the shake repeat until its tween is killed.
            m_EyesFollowPos[i].transform.DOShakePosition(0.5f, 0.1f, 20, 90, false, false).SetLoops(-1);
        }
    }

    public void SholderFollow() {
        // The shoulder anchor sits at the hands' midpoint height minus 8, kept at x 0.
        Vector2 _middlePos = Vector2.Lerp(m_HandTransf[0].position,m_HandTransf[1].position ,0.5f);
        _middlePos.x = 0.0f;
        _middlePos.y -= 8.0f;
        m_SholderFollowTransf.position = _middlePos;
    }

    public void PlayChaosEffect() {
        m_ChaosEffect.Stop();
        m_ChaosEffect.Play();
    }
    public void PlayChaosEffectOneShot() {
        m_ChaosEffectOneShot.Stop();
        m_ChaosEffectOneShot.Play();
    }

    #endregion

    #region 共通ステートを処理する
    //共通ステートの中身
    #region ステートのリスト
    #region ステートの種類
    public enum State {
        None,
        Move,       //動く
        Away,       //スタート地点へ戻る
        Scare,      //こっちを脅す
        Slapping,       //プレイヤーの武器を叩く
        Laser,       //レーザー
    }
    #endregion
    #region 怯んでるか決める
    /// <summary>
    /// Set by AnimEscape and AnimDeath and never cleared, so EndAct cannot send the boss back to
    /// Move again.
    /// </summary>
    bool m_IsBeated;
    #endregion
    //目玉君がこちらを睨んでいるときのステート
    public class StateTheHoleNone : State<TheHoleAct> {
        public StateTheHoleNone(TheHoleAct owner)
            : base(owner) {}
        public override void Enter() {}
        public override void Execute() {}
        public override void Exit() {}
    }
    //目玉君がうごくときのステート
    public class StateTheHoleMove : State<TheHoleAct> {
        public StateTheHoleMove(TheHoleAct owner)
            : base(owner) {}
        public override void Enter() {
            // Each return to Move replays the move animation, and Execute runs the attack
            // countdown.
            Owner.m_BossAnim.Play("TheHole_Move");
        }
        public override void Execute() {
            Owner.CountDownAct();
        }
        public override void Exit() {}
    }
    //非表示になるState
    public class StateTheHoleAway : State<TheHoleAct> {
        public StateTheHoleAway(TheHoleAct owner) 
            : base(owner) {}
        public override void Enter() {
            Owner.m_BossAnim.Play("TheHole_Away");
        }
        public override void Execute() {
            Owner.SholderFollow();
            // The gap is the body's height minus the player's; below -50 the body is more than 50
            // units under the player.
            float _distance = Owner.m_BodyTransf.position.y - DiveManager.I.GetPlayerTransF().position.y;
            //ボスが画面外に行ったら声を入れて消える
            if( _distance < -50.0f ) {
                Owner.PlaySeBossShout();
                // Destroys the whole boss object after the shout.
                Destroy(Owner.gameObject);
            }
        }
        public override void Exit() {}
    }
    //脅かす技
    public class StateTheHoleScare : State<TheHoleAct> {
        public StateTheHoleScare(TheHoleAct owner)
            : base(owner) {}
        public override void Enter() {
            Owner.m_BossAnim.Play("TheHole_Scare");
        }
        /// <summary>
        /// Execute is empty, so the attack countdown does not run during Scare.
        /// </summary>
        public override void Execute() {}
        public override void Exit() {}
    }
    //叩き潰す技
    public class StateTheHoleSlapping : State<TheHoleAct> {
        public StateTheHoleSlapping(TheHoleAct owner)
            : base(owner) {}
        public override void Enter() {
            // Enter sends out a hand and shadow; Execute makes the shadow chase until the slam
            // starts.
            Owner.StartSlapping();
        }
        public override void Execute() {
            Owner.SlappingHandFollowPlayer();
        }
        public override void Exit() {}
    }

    public class StateTheHoleLaser : State<TheHoleAct> {
        public StateTheHoleLaser(TheHoleAct owner)
            : base(owner) {}
        public override void Enter() {
            // The whole attack runs inside the sequence, so Execute has nothing to do.
            Owner.StartLaser();
        }
        public override void Execute() {}
        public override void Exit() {}
    }

    #endregion
    #endregion
}
