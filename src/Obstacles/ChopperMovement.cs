/*
 * Flies a chopper in from its spawn side until it crosses world x = 0, then stops it there and
 * swings mImage around it. Activating turns off gravity, records the starting x, places mImage
 * mDistance above the body and sets a velocity along transform.right. Updates run MoveToCenter
 * until it sees the crossing and picks an orbit direction from the starting side. After that,
 * OrbitAroundCenter rotates mImage about the world z axis on each call.
 */
using UnityEngine;

namespace Obstacles
{
    public class ChopperMovement : BaseMovementController
    {
        [SerializeField] private float mMovementSpeed;
        [SerializeField] private float mRotationSpeed;
        [SerializeField] private float mDistance;
        public GameObject mImage;

        private float mDirection;
        private float mStartX;
        /// <summary>
        /// False while the chopper approaches the centre. Once it is true, the body stays still and
        /// only mImage moves.
        /// </summary>
        private bool mMiddle;

        public ChopperMovement()
        {

        }

        public override void Start()
        {
            base.Start();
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
                    mActor.GetRigidbody.useGravity = false;
                    mMiddle = false;
                    mStartX = mActor.transform.position.x;
                    Vector3 pos = transform.position;
                    pos.y += mDistance;
                    mImage.transform.position = pos;
                    mActor.GetRigidbody.velocity = transform.right * mMovementSpeed;
                }
                else
                {
                    // This check lets deactivation go ahead even when there is no rigidbody.
                    if (mActor.GetRigidbody != null)
                    {
                        mActor.GetRigidbody.velocity = Vector3.zero;
                    }
                }

                gameObject.SetActive(value);
            }
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                if (!mMiddle)
                {
                    MoveToCenter();
                }
                else
                {
                    OrbitAroundCenter();
                }
            }
        }

        private void MoveToCenter()
        {
            if (mStartX < 0.0f)
            {
                if (mActor.transform.position.x > 0.0f)
                {
                    mMiddle = true;
                    mActor.GetRigidbody.velocity = Vector3.zero;
                    // A chopper coming from negative x orbits with sign -1, and one coming from
                    // positive x orbits with +1, so the spin mirrors the side it came from.
                    mDirection = -1.0f;
                }
            }
            else
            {
                if (mActor.transform.position.x < 0.0f)
                {
                    mMiddle = true;
                    mActor.GetRigidbody.velocity = Vector3.zero;
                    mDirection = 1.0f;
                }
            }
        }

        private void OrbitAroundCenter()
        {
            // The angle per call is mRotationSpeed times fixedDeltaTime times the direction.
            // Example: 90 × 0.02 × -1 turns mImage by -1.8 degrees.
            mImage.transform.position = MoveAround(transform.position, mImage.transform.position, Vector3.forward, mRotationSpeed * Time.fixedDeltaTime * mDirection);
        }

        private Vector3 MoveAround(Vector3 i_centerOrbit , Vector3 i_centerObj , Vector3 i_axis ,float i_angle)
        {
            // The offset from the centre is rotated, so the radius (mDistance at activation) stays
            // the same. Example: centre (0,0,0), object (0,2,0) and 90 degrees about z give
            // (-2,0,0).
            Quaternion q = Quaternion.AngleAxis(i_angle, i_axis);
            Vector3 offset = i_centerObj - i_centerOrbit;
            offset = q * offset;        // rotate the object accordingly with the quaternion
            i_centerObj = i_centerOrbit + offset;   // calculate the rotated obj position
            return i_centerObj;
        }
    }
}
