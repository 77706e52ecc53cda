/*
 * Holds states keyed by an int hash and runs one current state. SetState looks a state up and
 * calls its Enter, and UpdateMachine calls the current state's Process each time it is driven. A
 * state asks to leave through MoveToState or its own flags, and its Process then calls Exit, which
 * can call SetState for the next one, as World does. String names reach the dictionary through
 * string.GetHashCode, so each state must set mHash from that same name.
 */
using System.Collections.Generic;
using UnityEngine;

public class StateMachine
{
    public StateMachine()
    {
        mStates       = new Dictionary<int, AState>();
        mCurrentState = null;
    }

    // ---------------------------------
    //         State Instances
    // ---------------------------------
    abstract public class AState
    {
        protected AState() { }

        /// <summary>
        /// Key used by AddState and RemoveState; it stays 0 unless the subclass sets mHash.
        /// </summary>
        public int GetHash()
        {
            return mHash;
        }

        /// <summary>
        /// Only records the request; nothing changes until the subclass's Process sees mExit.
        /// </summary>
        virtual public void MoveToState(string i_state)
        {
            mNextState = i_state;
            mExit = true;
        }

        abstract public void Enter();
        abstract public void Process();
        abstract public void Exit();

        protected StateMachine mStateMachine;
        protected string mNextState;
        protected int mHash;
        protected bool mExit;
    }

    // ---------------------------------
    //         state machines
    // ---------------------------------
    public void UpdateMachine()
    {
        if (mCurrentState == null)
        {
            return;
        }

        mCurrentState.Process();
    }


    // ---------------------------------
    //         Getters Setters
    // ---------------------------------
    public AState CurrentState
    {
        get { return mCurrentState; }
    }

    public int StateCount
    {
        get { return mStates.Count; }
    }


    // ---------------------------------
    //         state managment
    // ---------------------------------
    public void ClearAll()
    {
        mStates.Clear();
        mCurrentState = null;
    }

    public void AddState(AState i_state)
    {
        // A second state with the same hash is ignored, so the first one registered stays.
        if (mStates.ContainsKey(i_state.GetHash()))
        {
            return;
        }

        mStates.Add(i_state.GetHash(), i_state);
    }

    public void RemoveState(AState i_state)
    {
        if (!mStates.ContainsKey(i_state.GetHash()))
        {
            return;
        }

        mStates.Remove(i_state.GetHash());
    }

    public void RemoveState(int i_hash)
    {
        if (!mStates.ContainsKey(i_hash))
        {
            return;
        }

        mStates.Remove(i_hash);
    }

    public void RemoveState(string i_name)
    {
        RemoveState(i_name.GetHashCode());
    }

    /// <summary>
    /// The previous state's Exit is not called here, and Enter runs again even if this state is
    /// already current.
    /// </summary>
    public void SetState(int i_hash)
    {
        if (!mStates.ContainsKey(i_hash))
        {
            Debug.LogWarning("Unable to set state, does not exist in list");
            return;
        }

        mCurrentState = mStates[i_hash];
        mCurrentState.Enter();
    }

    public void SetState(string i_name)
    {
        SetState(i_name.GetHashCode());
    }

    public bool ContainsState(string i_state)
    {
        int hash = i_state.GetHashCode();
        return mStates.ContainsKey(hash);
    }

    Dictionary<int, AState> mStates;
    AState mCurrentState;
}
