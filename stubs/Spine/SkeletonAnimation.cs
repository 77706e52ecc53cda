// Stand-in for the Spine runtime's SkeletonAnimation component: no rendering; it owns an
// AnimationState and advances it every frame by Time.deltaTime * timeScale. Declared outside any
// namespace, as the game's code names it.
using UnityEngine;

public class SkeletonAnimation : MonoBehaviour
{
    /// <summary>Whether an animation started through AnimationName loops.</summary>
    public bool loop;
    public float timeScale = 1f;
    /// <summary>Skin picked by name; without art it is only kept.</summary>
    public string initialSkinName;

    [SerializeField]
    private SkeletonDataAsset mSkeletonDataAsset;
    /// <summary>The name last set through AnimationName; a new state starts with it.</summary>
    [SerializeField]
    private string mAnimationName;

    // Runtime only, not copied by Instantiate: a copy builds its own state.
    [System.NonSerialized]
    private Spine.AnimationState mState;

    /// <summary>Made on first use when none was given; copies made by Instantiate share it.</summary>
    public SkeletonDataAsset skeletonDataAsset
    {
        get
        {
            if (mSkeletonDataAsset == null)
            {
                mSkeletonDataAsset = ScriptableObject.CreateInstance<SkeletonDataAsset>();
            }
            return mSkeletonDataAsset;
        }
        set
        {
            mSkeletonDataAsset = value;
        }
    }

    public Spine.AnimationState state
    {
        get
        {
            if (mState == null)
            {
                BuildState();
            }
            return mState;
        }
    }

    /// <summary>
    /// The animation playing on track 0 (null when none). Setting another name plays it on track 0
    /// with loop; setting the name already playing changes nothing; null or empty clears track 0.
    /// </summary>
    public string AnimationName
    {
        get
        {
            Spine.TrackEntry entry = state.GetCurrent(0);
            return entry == null ? null : entry.Animation.name;
        }
        set
        {
            mAnimationName = value;
            if (value == AnimationName)
            {
                return;
            }
            if (string.IsNullOrEmpty(value))
            {
                state.ClearTrack(0);
            }
            else
            {
                state.SetAnimation(0, value, loop);
            }
        }
    }

    /// <summary>
    /// Rebuilds the state (tracks and handlers dropped) and starts the last AnimationName again;
    /// the skin (initialSkinName) would be applied here.
    /// </summary>
    public void Reset()
    {
        BuildState();
    }

    private void Update()
    {
        state.Update(Time.deltaTime * timeScale);
    }

    private void BuildState()
    {
        Spine.SkeletonData data = skeletonDataAsset.GetSkeletonData(true);
        mState = new Spine.AnimationState(new Spine.AnimationStateData(data));
        if (!string.IsNullOrEmpty(mAnimationName))
        {
            mState.SetAnimation(0, mAnimationName, loop);
        }
    }
}
