/*
 * Drives an obstacle that descends on a line from the top of the view, hangs, climbs back up and
 * then leaves sideways. Spawn picks the start point at viewport height 1 with x taken from a
 * random window, and the end height from a random current floor. UpdateController steps a state
 * machine held in mEvent: 0 descends until at or below the end height, 1 waits mWaitTime, and 2
 * rises until at or above the start, then switches to -1. Setting Active to true restarts at state
 * 0, and UpdateLine redraws the line in both moving states.
 */
using UnityEngine;

namespace Obstacles
{
    public class SuperHeroMovement : BaseMovementController
    {
        public LineRenderer mLineRenderer;
        public GameObject mLineStart;
        public SkeletonAnimation mAnimation;

        private Vector3 mStartLocation;
        private Vector3 mEndLocation;

        [SerializeField]
        private float mSpeed;
        [SerializeField]
        private float mWaitTime;

        private float mTime = 0f;
        private int mEvent = 0;

        public override void Start()
        {
            base.Start();
            // Both ends of the line use a fixed width of 0.15.
            mLineRenderer.SetWidth(0.15f, 0.15f);
        }

        /// <summary>
        /// Updates the line and mActor position
        /// </summary>
        public override void UpdateController()
        {
            if (mActive)
            {
                switch (mEvent)
                {
                    case 0:
                        UpdateLine();
                        if(ReachedLocation() == true)
                        {
                            mEvent = 1;
                            // Zeroing the velocity makes the actor hang in place, and mTime
                            // records when the hang began so case 1 can time it.
                            mActor.GetRigidbody.velocity = Vector3.zero;
                            mTime = Time.time;
                        }
                        break;

                    case 1:     // wait hang
                        if(Time.time - mTime > mWaitTime)
                        {
                            mEvent = 2;
                            // The actor climbs along its own up axis at mSpeed until ReachedStart
                            // succeeds.
                            mActor.GetRigidbody.velocity = transform.up * mSpeed;
                        }
                        break;
				  case 2:			//rise
							UpdateLine();
							if (ReachedStart() == true)
							{
									// No case matches -1, so later updates do nothing until Active
									// is set again.
									mEvent = -1;
									// Gravity plus a sideways velocity along the actor's right
									// axis sends it off, while the line is cleared and the exit
									// animation plays once.
									mActor.GetRigidbody.useGravity = true;
									mActor.GetRigidbody.velocity = transform.right * mSpeed;
									mLineRenderer.SetVertexCount(0);
                            mAnimation.state.SetAnimation(0, "Exit", false);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Change when the superhero falls
        /// </summary>
        public override bool Active
        {
            get
            {
                return base.Active;
            }

            set
            {
                mActive = value;
                // Gravity is off on both activation and deactivation, so the descent is driven
                // only by the velocity set below.
                mActor.GetRigidbody.useGravity = false;

                if(mActive)
                {
                    mEvent = 0;
                    // Negating the speed turns the up axis into a downward velocity of mSpeed.
                    mActor.GetRigidbody.velocity = transform.up * -mSpeed;
                    mAnimation.state.SetAnimation(0, "Idle", true);
                }
                else
                {
                    mLineRenderer.SetVertexCount(0);
                    mActor.GetRigidbody.velocity = Vector3.zero;
                }


                // The GameObject's active state follows the value, which also hides the actor when
                // it is deactivated.
                gameObject.SetActive(value);
            }
        }

        /// <summary>
        /// Sets the hangers initial positions
        /// </summary>
        public override void Spawn()
        {
            // will flip the spawn position
            bool flip = ActorObstacle.FlipObject();

            // will contain the spawn rotation
            Quaternion spawnRotation = ActorObstacle.SpawnRotation(flip);

            // find the spawn orientation point
            float xValue = 0f;
            if (flip == true)
            {
                // When flipped, the viewport x is the right edge, otherwise the left. The world x
                // is replaced below by the anchor window's x.
                xValue = 1f;
            }

            float yValue = 1f;
            float zValue = Mathf.Abs(Camera.main.transform.position.z);
            float floorDepth = WorldManager.Instance.mLevelManager.ActiveFloors[0].GetComponent<BoxCollider>().size.z * .5f + 3;
            // The depth is the camera's distance from z = 0 minus (half the first active floor's
            // box depth + 3). For example, a camera at z = -20 with a box depth of 10 gives 20 - 8
            // = 12 units.
            Vector3 viewportOrientation = new Vector3(xValue, yValue, zValue - floorDepth);
            Vector3 worldPoint = Camera.main.ViewportToWorldPoint(viewportOrientation);

            Floor[] currentFloors = WorldManager.Instance.mAscentManager.CurrentFloors;

            Floor startFloor = currentFloors[UnityEngine.Random.Range(0, currentFloors.Length)];
            Window anchor = startFloor.Windows[UnityEngine.Random.Range(0, startFloor.Windows.Length)];

            if(anchor == null)
            {
                // On a null window the method returns before setting the start, end or position,
                // so those keep their earlier values.
                return;
            }

            worldPoint.x = anchor.transform.position.x;


            mStartLocation = worldPoint;
            mEndLocation = worldPoint;
            // The end height comes from a separately drawn floor. If it is at or above the start
            // height, state 0 ends on the first update.
            mEndLocation.y = currentFloors[UnityEngine.Random.Range(0, currentFloors.Length)].transform.position.y;

            mActor.transform.position = mStartLocation;
            mActor.transform.rotation = spawnRotation;
        }

        /// <summary>
        /// Updates the line
        /// </summary>
        private void UpdateLine()
        {
            // This is the gap from the line's anchor on the actor up to the start height. A
            // negative gap leaves the line untouched.
            float distance = mStartLocation.y - mLineStart.transform.position.y;

            if(distance < 0)
            {
                return;
            }

            Vector2 textureScale = mLineRenderer.material.mainTextureScale;
            // Setting the texture's x scale to the length repeats the texture once per unit of
            // line.
            textureScale.x = distance;
            mLineRenderer.material.mainTextureScale = textureScale;

            // One segment per whole unit, with fractions dropped and at least one, and a vertex at
            // each end. For example, 3.7 units gives 3 segments of 3.7 / 3 ≈ 1.23, from the start
            // up to the spawn point.
            int segments = Mathf.Max((int)distance, 1);
            mLineRenderer.SetVertexCount(segments + 1);

            Vector3 location = mLineStart.transform.position;
            // update the positions
            for (int i = 0; i <= segments; ++i)
            {
                mLineRenderer.SetPosition(i, location);
                // Each step adds an equal share of the distance, so the last vertex lands at the
                // start height.
                location.y += distance / segments;
            }
        }

        /// <summary>
        /// Checks to see if the superhero has reached the end
        /// </summary>
        /// <returns></returns>
        private bool ReachedLocation()
        {
            float endy = mEndLocation.y;
            float currenty = transform.position.y;

            // Using <= means a frame that overshoots the end height still counts as arrival.
            if (currenty <= endy)
            {
                return true;
            }

            return false;
        }

        /// <summary>
        /// Checks to see if the superhero is back at start
        /// </summary>
        /// <returns></returns>
        private bool ReachedStart()
        {
            float starty = mStartLocation.y;
            float currenty = transform.position.y;

            // Using >= likewise accepts overshooting the start height while rising.
            if (currenty >= starty)
            {
                return true;
            }

            return false;
        }
    }
}
