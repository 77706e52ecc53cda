/*
 * Moves an obstacle along its right axis at a speed drawn once in Awake between mSpeedMin and
 * mSpeedMax, writing the transform directly with deltaTime scaling. The Active override changes
 * only mActive and the GameObject of the optional particle system. It leaves the obstacle's own
 * GameObject alone, unlike the other movers.
 */
using UnityEngine;

namespace Obstacles
{
    public class MoveForward : BaseMovementController
    {
        [SerializeField] private ParticleSystem mParticleSystem;
        [SerializeField] private float mSpeedMax;
        [SerializeField] private float mSpeedMin;

        private float mSpeed;

        private void Awake()
        {
            mActor = GetComponent<ActorObstacle>();
            mActor.AddPhysicController(this);

            mSpeed = Random.Range(mSpeedMin, mSpeedMax);
            mActive = true;
        }

        public override bool Active
        {
            get
            {
                return mActive;
            }
            set
            {
                mActive = value;
                if(mActive)
                {
                    if(mParticleSystem != null)
                    {
                        if (!mParticleSystem.IsAlive())
                        {
                            mParticleSystem.gameObject.SetActive(true);
                        }
                    }
                }
                else
                {
                    if (mParticleSystem != null)
                    {
                        if (mParticleSystem.IsAlive())
                        {
                            mParticleSystem.gameObject.SetActive(false);
                        }
                    }
                }
            }
        }

        public override void UpdateController()
        {
            if (mActive)
            {
                // Example: mSpeed 3 at 60 frames per second moves the obstacle 0.05 units per
                // call.
                Vector3 vel = transform.right * (mSpeed * Time.deltaTime);
                transform.position = transform.position + vel;
            }
        }
    }
}
