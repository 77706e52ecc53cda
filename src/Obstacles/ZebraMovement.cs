using UnityEngine;

namespace Obstacles
{
    /// <summary>
    /// Moves by mType: Roam goes sideways and turns at screen edges, ZigZag goes diagonally and
    /// turns at edges, Float rises at a constant speed set when it becomes active.
    /// </summary>
    public class ZebraMovement : BaseMovementController
    {
        public enum Type
        {
            Roam,
            ZigZag,
            Float
        }

        [SerializeField]
        private Type mType;

        [SerializeField]
        private float mSpeed;

        /// <summary>
        /// Will be used in case the zebra is the zigzag type
        /// </summary>
        [SerializeField]
        private float mZagAngle;

        private Vector3 mVelocity;

        private float mTime;
        /// <summary>
        /// Minimum number of seconds between two edge turns, so the zebra can leave the edge before
        /// it is tested again.
        /// </summary>
        private float mWait = 1.0f;

       

        public override void Start()
        {
            base.Start();


        }

        public override void UpdateController()
        {
            if(mActive)
            {
                switch(mType)
                {
                    case Type.Float:
                        Float();
                        break;

                    case Type.Roam:
                        Roam();
                        break;

                    case Type.ZigZag:
                        ZigZag();
                        break;
                }
            }
        }

        public override void Spawn()
        {
            switch (mType)
            {
                case Type.Float:
                    SpawnFloat();
                    break;

                case Type.Roam:
                    // Roam uses the base spawn placement unchanged.
                    base.Spawn();
                    break;

                case Type.ZigZag:
                    SpawnZigZag();
                    break;
            }
        }

        public override bool Active
        {
            get
            {
                return base.Active;
            }

            set
            {                
                mActive = value;

                if (mActive)
                {
                    // Starting the timer on activation holds off the first edge turn for mWait
                    // seconds.
                    mTime = Time.time;

                    switch (mType)
                    {
                        case Type.Float:
                            mVelocity = transform.up * mSpeed;
                            mActor.GetRigidbody.velocity = mVelocity;
                            break;

                        case Type.Roam:
                            mVelocity = transform.right * mSpeed;
                            mActor.GetRigidbody.velocity = mVelocity;
                            break;

                        case Type.ZigZag:
                            // Sideways plus an upward part of sin(mZagAngle). For example, at 30
                            // degrees the velocity is (right + 0.5 * up) * mSpeed.
                            mVelocity = (transform.right + transform.up * Mathf.Sin(Mathf.Deg2Rad * mZagAngle)) * mSpeed;
                            mActor.GetRigidbody.velocity = mVelocity;
                            break;
                    }
                }
                else
                {
                    mActor.GetRigidbody.velocity = Vector3.zero;
                }
            }
        }

        /// <summary>
        /// Zebra will move until it reaches the screen edge
        /// </summary>
        private void Roam()
        {
            // Roam runs the edge test at most once per mWait and restarts the timer whether or not
            // it turned, so an edge may be seen up to mWait late.
            if (Time.time - mTime > mWait)
            {
                mTime = Time.time;

                if (AtEdgeOfScreen() == true)
                {
                    // Flip is assumed to turn the transform around, since the new velocity is read
                    // from transform.right straight after.
                    Flip();
                    mVelocity = transform.right * mSpeed;
                    mActor.GetRigidbody.velocity = mVelocity;
                }
            }
        }

        /// <summary>
        /// Zebra will zigzag when it reaches the edge
        /// </summary>
        private void ZigZag()
        {
            if (AtEdgeOfScreen() == true)
            {
                // ZigZag tests the edge every frame but only turns mWait after the last turn,
                // which keeps it from flipping again while still past the edge.
                if (Time.time - mTime > mWait)
                {
                    mTime = Time.time;

                    Flip();
                    mVelocity = (transform.right + transform.up * Mathf.Sin(Mathf.Deg2Rad * mZagAngle)) * mSpeed;
                    mActor.GetRigidbody.velocity = mVelocity;
                }
            }
        }

        /// <summary>
        /// Float needs no work each frame; its velocity stays as set in Active.
        /// </summary>
        private void Float()
        {
        }

        /// <summary>
        /// Float the zebra
        /// </summary>
        private void SpawnFloat()
        {
            ///
            /// These are calculations to spawn the zebra in view of the player but off screen still
            /// Commented lines will indicate what exactly is happening and why
            ///

            // will flip the spawn position
            bool flip = ActorObstacle.FlipObject();

            // will contain the spawn rotation
            Quaternion spawnRotation = ActorObstacle.SpawnRotation(flip);

            // find the spawn orientation point
            float xValue = 0f;
            if (flip == true)
            {
                // Flipped zebras start in the right half of the view and the rest in the left
                // half; y 0 puts them at the bottom.
                xValue = UnityEngine.Random.Range(.5f, 1f);
            }
            else
            {
                xValue = UnityEngine.Random.Range(0f, .5f);
            }

            float yValue = 0f;

            SpawnAt(xValue, yValue, spawnRotation);
        }

        private void SpawnZigZag()
        {
            ///
            /// These are calculations to spawn the zebra in view of the player but off screen still
            /// Commented lines will indicate what exactly is happening and why
            ///

            // will flip the spawn position
            bool flip = ActorObstacle.FlipObject();

            // will contain the spawn rotation
            Quaternion spawnRotation = ActorObstacle.SpawnRotation(flip);

            // find the spawn orientation point
            float xValue = 0f;
            if (flip == true)
            {
                // ZigZag starts at the side edge, x 1 when flipped and 0 otherwise, and at the
                // bottom.
                xValue = 1f;
            }

            float yValue = 0f;

            SpawnAt(xValue, yValue, spawnRotation);
        }

        private bool AtEdgeOfScreen()
        {
            Vector3 center = transform.position;
            Vector3 right = center;
            // Uses half the collider's local x size, so scale and rotation are ignored; either
            // side past the viewport counts as at the edge.
            right.x += GetComponent<BoxCollider>().size.x * .5f;

            Vector3 left = center;
            left.x -= GetComponent<BoxCollider>().size.x * .5f;

            if (Camera.main.WorldToViewportPoint(right).x > 1)
            {
                return true;
            }

            if (Camera.main.WorldToViewportPoint(left).x < 0)
            {
                return true;
            }

            return false;
        }
    }
}
