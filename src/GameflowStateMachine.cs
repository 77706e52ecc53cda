using UnityEngine;

public class GameflowStateMachine : MonoBehaviour
{
    public WorldManager mWorldManager;
    private StateMachine mStateMachine;
    private int mLastStateHash;

    void Start()
    {
        // Caps rendering at 30 frames per second for all game screens.
        Application.targetFrameRate = 30;
    }

    void Update ()
    {
        if(mStateMachine != null)
            mStateMachine.UpdateMachine();
    }

    public int CurrentStateHashed
    {
        // Valid only after StartStateMachine has run and set an initial state.
        get { return mStateMachine.CurrentState.GetHash(); }
    }

    public int LastStateHashed
    {
        get { return mLastStateHash; }
    }

    /// <summary>
    /// Start the Game flow state machine
    /// </summary>
    public void StartStateMachine()
    {
        // Every top-level state registers itself with the machine in its constructor, so all of
        // them must be created before SetState("Title") can find the title state.
        mStateMachine = new StateMachine();

        AddTitleStates();
        AddGarageStates();
        AddWorldMapStates();
        AddGamePlayStates();

        Translator.Instance.UpdateTexts();

        mStateMachine.SetState("Title");

        // Other code reports the previous state's hash through this signal; LastStateHashed stays
        // zero until the first one arrives.
        Signal.AddListener<int>("LastState", SetLastState);
    }

    /// <summary>
    /// Move from one state to the next
    /// </summary>
    /// <param name="i_state"></param>
    public void JumpToState(string i_state)
    {
        if (mStateMachine.ContainsState(i_state))
        {
            // Changes go through the current state's MoveToState so it can tear down its own
            // objects and listeners before the next state is set.
            mStateMachine.CurrentState.MoveToState(i_state);
        }
        else
        {
            Debug.LogWarning("GameFlow does not contain state: " + i_state);
        }
    }

    /// <summary>
    /// Set the last switched state
    /// </summary>
    /// <param name="i_hash"></param>
    private void SetLastState(int i_hash)
    {
        mLastStateHash = i_hash;
    }

    /// <summary>
    /// Add all states from the title state
    /// </summary>
    private void AddTitleStates()
    {
        new Title( mStateMachine, mWorldManager );
    }

    /// <summary>
    /// Add all the states from the Garage
    /// </summary>
    private void AddGarageStates()
    {
        new Garage( mStateMachine, mWorldManager );
    }

    /// <summary>
    /// Add all the states for the world map
    /// </summary>
    private void AddWorldMapStates()
    {
        new World( mStateMachine, mWorldManager );
    }

    /// <summary>
    /// Add all the states for the game play mode
    /// </summary>
    private void AddGamePlayStates()
    {
        new GamePlay( mStateMachine, mWorldManager);
    }
}
