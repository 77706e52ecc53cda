/*
 * On pizza contact, spawns the optional particle effect at mFXLocation and flags the obstacle.
 * Update returns the obstacle to the obstacle manager on the next frame instead of inside the
 * collision callback.
 */
using UnityEngine;
using Obstacles;

public class RemoveOnHit : MonoBehaviour
{
    public ParticleSystem mParticleSystem;
    public Transform mFXLocation;

    private bool mDestroyNextFrame;

    public void Update()
    {
        if (mDestroyNextFrame)
        {
            // The flag is cleared before the return, so each hit returns the obstacle only once.
            mDestroyNextFrame = false;
            WorldManager.Instance.mObstacleManager.ReturnObstacle(gameObject.GetComponent<ActorObstacle>());
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Pizza>() != null)
        {
            mDestroyNextFrame = true;

            if (mParticleSystem != null)
            {
                ParticleSystem fx = Instantiate(mParticleSystem);
                fx.transform.position = mFXLocation.position;
            }
        }
    }
}
