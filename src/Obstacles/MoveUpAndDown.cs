/*
 * Bobs an obstacle along its local up axis using random offsets. Start registers it with the actor
 * itself and does not call the base Start, so this class never subscribes to the ink signal. Every
 * mUpdateStep seconds a new offset in ±mVertical is drawn.
 */
using UnityEngine;

namespace Obstacles
{
    public class MoveUpAndDown : BaseMovementController
    {
        [SerializeField] private float mVertical;
        [SerializeField] private float mUpdateStep;

        private float mUpdateTime;
        private float mVertValue;

        public MoveUpAndDown()
        {
        }

        public override void Start()
        {
            mActor = GetComponent<ActorObstacle>();
            mActor.AddPhysicController(this);

            mVertValue = Random.Range(-mVertical, mVertical);

            mActive = true;
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                Vector3 pos = Vector3.zero;

                mUpdateTime += Time.deltaTime;
                if (mUpdateTime > mUpdateStep)
                {
                    mUpdateTime = 0.0f;
                    mVertValue = Random.Range(-mVertical, mVertical);
                }

                Vector3 upAndDownV = (transform.up * mVertValue);
                pos += upAndDownV;
                pos += transform.position;
                // The target is rebuilt from the current position on every call, so the obstacle
                // drifts steadily by about mVertValue × deltaTime per call. Example: an offset of
                // 2 at 60 frames per second moves it about 0.033 units per call.
                transform.position = Vector3.Lerp(transform.position, pos, Time.deltaTime);
            }
        }
    }
}
