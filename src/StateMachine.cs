/*
 * Runs a finite state machine for Unity objects: StateMachine<T> calls Exit on the old state, then
 * Enter on the new one, and calls Execute on the current state each update. StateObjectBase picks
 * states by their position in stateList and times how long the current one has run.
 */
using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// ステートの基底。Owner が状態を持つオブジェクト
/// </summary>
public abstract class State<T>
{
    public T Owner { get; private set; }

    public State(T owner)
    {
        Owner = owner;
    }

    public abstract void Enter();
    public abstract void Execute();
    public abstract void Exit();
}

/// <summary>
/// 現在のステートを持ち、切り替え時に古いステートの Exit、新しいステートの Enter を順に呼ぶ
/// </summary>
public class StateMachine<T>
{
    public State<T> CurrentState { get; private set; }

    public void ChangeState(State<T> state)
    {
        if (CurrentState != null)
        {
            CurrentState.Exit();
        }
        CurrentState = state;
        // A null state throws here, after the old state has already exited.
        CurrentState.Enter();
    }

    public void Update()
    {
        if (CurrentState != null)
        {
            CurrentState.Execute();
        }
    }
}

/// <summary>
/// ステートを持つ MonoBehaviour の基底。stateList には列挙の順にステートを登録する
/// </summary>
public abstract class StateObjectBase<T, TEnum> : MonoBehaviour
    where T : class
{
    protected List<State<T>> stateList = new List<State<T>>();
    protected StateMachine<T> stateMachine;
    protected Transform m_transform;

    // 現在のステートに入ってからの経過時間
    public float m_StateTimer = 0f;
    public float StateTimer { get { return m_StateTimer; } }

    public void ChangeState(TEnum state)
    {
        m_StateTimer = 0f;
        // The enum value is used as the list index, so the second enum member (1) selects
        // stateList[1]. The timer is reset first, so Enter already sees 0.
        stateMachine.ChangeState(stateList[System.Convert.ToInt32(state)]);
    }

    public bool IsCurrentState(TEnum state)
    {
        if (stateMachine == null || stateMachine.CurrentState == null)
        {
            return false;
        }
        return stateMachine.CurrentState == stateList[System.Convert.ToInt32(state)];
    }

    protected virtual void Update()
    {
        if (stateMachine != null)
        {
            m_StateTimer += Time.deltaTime;
            stateMachine.Update();
        }
    }
}
