// Stand-in for the Spine runtime's SkeletonDataAsset: there is no exported skeleton to load, so it
// holds one placeholder SkeletonData, made on first use.
using UnityEngine;

public class SkeletonDataAsset : ScriptableObject
{
    private Spine.SkeletonData mSkeletonData;

    public Spine.SkeletonData GetSkeletonData(bool quiet)
    {
        if (mSkeletonData == null)
        {
            mSkeletonData = new Spine.SkeletonData();
        }
        return mSkeletonData;
    }
}
