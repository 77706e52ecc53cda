/*
 * Plays the opening sequence of a level. Enter starts the music and places the camera above the
 * start point, raised by the building height, then lerps it down. The mover's "ReachedEnd" signal
 * advances mEvents to 1 and shows the climb animator. When "AnimationDone" hides that animator,
 * Process swaps in the slingshot octopus and advances to 2. On the following tick it exits to
 * "Ascend".
 */
using UnityEngine;

public class TransIntro : StateMachine.AState
{
    private GamePlay mGameplay;
    private Octopus mOctopus;

    private ObjectMover mCameraMover;
    private Vector3 mCameraStartLocation;

    // Used for OnEnter/OnExit events, track special actions done
    // during enter/exit.
    private int mEvents;

    public TransIntro(GamePlay i_gameplay)
    {
        mHash = "TransIntro".GetHashCode();
        mStateMachine = i_gameplay.GameplayStateMachine;
        mGameplay = i_gameplay;
        mOctopus = WorldManager.Instance.mGameplayOctopus;

        mStateMachine.AddState(this);
    }

    #region EAStates

    public override void Enter()
    {
        mExit = false;
        mEvents = 0;
        mCameraStartLocation = mGameplay.CameraStart;
        mOctopus.mOctopusSlingshot.SetActive(false);
        mOctopus.gameObject.SetActive(true);
        Signal.AddListener("AnimationDone", AnimationDone);
        CameraIntro();

        // Start gameplay music
        MusicManager.Instance.PlayMusic(MusicTrackID.CurrentLevelID);
    }

    public override void Process()
    {
        switch (mEvents)
        {
            // There is nothing to do in stage 0. ReachedEnd moves the counter forward when the
            // camera arrives.
            case 0:
                {
                    break;
                }

            case 1:
                {
                    // isActiveAndEnabled turns false once AnimationDone deactivates the climb
                    // object, so this stage waits here until then.
                    if (mOctopus.mAnimatorOctopusClimb.isActiveAndEnabled)
                    {
                        return;
                    }
                    mOctopus.mAnimatorOctopusClimb.gameObject.SetActive(false);
                    mOctopus.mOctopusSlingshot.SetActive(true);
                    WorldManager.Instance.mOctopusManager.EquipFromManager();
                    mEvents++;
                    mExit = true;

                    break;
                }

            case 2:
                {
                    // The exit comes one Process call after stage 1 finishes, not in the same
                    // tick.
                    if (mExit)
                    {
                        Exit();
                    }

                    break;
                }
        }
    }

    public override void Exit()
    {
        // The "ReachedEnd" listener is added in CameraIntro, not Enter, and both are removed here.
        Signal.RemoveListener("ReachedEnd", ReachedEnd);
        Signal.RemoveListener("AnimationDone", AnimationDone);

        if (mCameraMover != null)
        {
            mCameraMover.RemoveComponent();
        }

        if (mExit)
        {
            mStateMachine.SetState("Ascend");
        }
    }

    #endregion

    private void AnimationDone()
    {
        mOctopus.mAnimatorOctopusClimb.gameObject.SetActive(false);
    }

    private void TruckIntro()
    {
    }

    private void CameraIntro()
    {
        OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.roundStartVO, 0f);
        
        Signal.AddListener("ReachedEnd", ReachedEnd);
        Vector3 start = mCameraStartLocation;
        // The camera starts BuildingHeight above CameraStart and ends at CameraStart itself.
        start.y += mGameplay.BuildingHeight;
        Camera.main.transform.position = start;
        Vector3 end = mCameraStartLocation;

        mCameraMover = ObjectMover.MoveObject(Camera.main.gameObject, ObjectMover.MoveType.Lerp, end, 3f, "ReachedEnd", 0.05f);
    }

    private void AnimationIntro()
    {
        mOctopus.mAnimatorOctopusClimb.gameObject.SetActive(true);
        WorldManager.Instance.mOctopusManager.EquipFromManager();
    }

    private void ReachedEnd()
    {
        mEvents++;
        AnimationIntro();
    }
}
