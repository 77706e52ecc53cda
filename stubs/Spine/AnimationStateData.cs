// Stand-in for the Spine runtime's AnimationStateData: gives the skeleton data, which the code reads
// both as the field skeletonData and as the property SkeletonData.
namespace Spine
{
    public class AnimationStateData
    {
        public readonly SkeletonData skeletonData;

        public AnimationStateData(SkeletonData skeletonData)
        {
            this.skeletonData = skeletonData;
        }

        public SkeletonData SkeletonData
        {
            get
            {
                return skeletonData;
            }
        }
    }
}
