/*
 * Base class for obstacle movers that sit in an ActorObstacle's physics controller list. Start
 * registers the controller with its actor and subscribes to the "Inked" signal, and OnDestroy
 * removes that subscription. When the signal names this controller's actor, InkEvent gives the
 * rigidbody over to physics with gravity and stops the movement. Spawn picks a side through
 * ActorObstacle.FlipObject and places the obstacle on that viewport edge at a random height from
 * 30% to 90% of the view.
 */
using UnityEngine;


namespace Obstacles
{
    [RequireComponent(typeof (Rigidbody))]
    public class BaseMovementController : ABaseController , IObstacleController
    {
        public BaseMovementController()
        {

        }

        public virtual void Start()
        {
            base.Start();
            mActor.AddPhysicController(this);
            Signal.AddListener<ActorObstacle>("Inked", Inked);
        }

        public virtual void UpdateController()
        {

        }

        public virtual void Spawn()
        {
            bool flip = ActorObstacle.FlipObject();
            Quaternion rotation = ActorObstacle.SpawnRotation( flip);

            float width = 0.0f;
            // A flipped spawn starts on the right edge (viewport x 1), and an unflipped one starts
            // on the left edge (x 0).
            if (flip)
            {
                width = 1.0f;
            }
            float height = Random.Range(0.3f, 0.9f);
            SpawnAt(width, height , rotation);
        }

        public virtual void OnDestroy()
        {
            // The removal uses the same signal name and handler as the subscription in Start, so
            // the destroyed controller stops receiving ink events.
            Signal.RemoveListener<ActorObstacle>("Inked", Inked);
        }

        protected virtual void InkEvent()
        {
            mActor.GetRigidbody.isKinematic = false;
            mActor.GetRigidbody.useGravity = true;
            mActive = false;
        }

        protected void Flip()
        {
            transform.Rotate(0.0f, 180.0f, 0.0f);
        }

        protected void SpawnAt(float i_width, float i_height , Quaternion i_rotation)
        {
            float camDepth = Mathf.Abs(Camera.main.transform.position.z);
            // Viewport z is the distance from the camera, so the obstacle sits half the floor's
            // collider depth plus 3 units closer to the camera than z = 0 is.
            float floorDepth = WorldManager.Instance.mLevelManager.ActiveFloors[0].GetComponent<BoxCollider>().size.z * 0.5f + 3.0f;
            Vector3 screenPosition = new Vector3(i_width, i_height, camDepth - floorDepth);

            Vector3 worldPosition = Camera.main.ViewportToWorldPoint(screenPosition);
            mActor.transform.position = worldPosition;

            mActor.transform.rotation = i_rotation;
        }

        private void Inked(ActorObstacle i_actor)
        {
            // Every obstacle's ink signal reaches this handler, so it reacts only when the inked
            // actor is its own.
            if (i_actor == mActor)
            {
                InkEvent();
            }
        }
    }
}
