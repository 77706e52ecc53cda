/*
 * Handles the flying octopus striking a building floor or the ground. While the octopus is not yet
 * in land formation, it also looks ahead for a floor so the landing animation can start. A floor
 * hit in Fly mode removes this object's Rigidbody, averages the contact points, snaps that point
 * to the nearest window and sends it with HitBuilding, then switches the Octopus to Plinko mode. A
 * Ground hit in Fly mode sends EndLevel and returns the Octopus to Slingshot mode.
 */
using UnityEngine;

public class OctopusColliderWithFloor : MonoBehaviour
{
    public Octopus mOctopus;
    /// <summary>
    /// Length of the forward ray cast by SwitchAnimations.
    /// </summary>
    public float mDistance;
    private Rigidbody mRigidbody;

    private void FixedUpdate()
    {
        if (!mOctopus.LandFormation)
        {
            SwitchAnimations();
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        Debug.Log("Hit Collider: " + collision.collider.name + " GameObject: " + collision.gameObject.name);
        // Check if we are flying
        if ( mOctopus.GetMode() == Octopus.Mode.Fly)
        {
            FloorModel floor = collision.gameObject.GetComponent<FloorModel>();
            if (floor != null)
            {
                // With the Rigidbody destroyed, physics no longer moves this object once Plinko
                // mode takes over.
                Rigidbody rigid = GetComponent<Rigidbody>();
                if (rigid != null)
                {
                    Destroy(rigid);
                }

                Vector3 averagePoint = Vector3.zero;
                int i = 0;
                for (; i < collision.contacts.Length; i++)
                    averagePoint += collision.contacts[i].point;

                averagePoint /= i;
                
                // HitLocation keeps the raw contact average. Only the copy sent with HitBuilding
                // is snapped to a window.
                mOctopus.HitLocation = averagePoint;
                
                if (!ClosestWindowLocation(floor, ref averagePoint))
                {
                    Debug.LogWarning("No Window Location found for Plinko");
                }

                Signal.Send<Vector3>("HitBuilding",averagePoint);

                mOctopus.SetMode(Octopus.Mode.Plinko);
                AudioManager.Instance.PlayEffect(3,
                                                 AudioManager.BUTTONKEY);
            }
            else if (collision.gameObject.tag == "Ground")
            {
                Signal.Send("EndLevel");
                mOctopus.SetMode(Octopus.Mode.Slingshot);
                AudioManager.Instance.PlayEffect(3,
                                                 AudioManager.BUTTONKEY);
            }
        }
    }

    /// <summary>
    /// The Rigidbody is found on the Octopus's fly object and cached, and no ray is cast without
    /// it. The first hit with a FloorModel, within mDistance along transform.forward, switches the
    /// octopus to the land animation.
    /// </summary>
    private void SwitchAnimations()
    {
        if (mRigidbody == null)
        {
            mRigidbody = mOctopus.OctopusFly.GetComponent<Rigidbody>();
        }

        if (mRigidbody != null)
        {
            Ray ray = new Ray(transform.position, transform.forward);
            RaycastHit[] hits = Physics.RaycastAll(ray,
                                                   mDistance);
            if (hits != null)
            {
                for (int i = 0; i < hits.Length; i++)
                {
                    Collider hitCollider = hits[i].collider;
                    if (hitCollider.GetComponent<FloorModel>() != null)
                    {
                        mOctopus.SwitchAnimationToLand();
                        return;
                    }
                }
            }
        }
    }

    
    /// <summary>
    /// Finds the window nearest the point by full 3D distance and skips null entries. It then
    /// replaces only x with that window's x and sets z to a fixed value, keeping y. For windows at
    /// x=-2 and x=2 at equal height and depth and a point at x=1.4, x becomes 2. With no windows it
    /// returns false and leaves the point unchanged.
    /// </summary>
    private bool ClosestWindowLocation(FloorModel i_floor, ref Vector3 o_averge)
    {
        float shortestDist = float.MaxValue;
        Vector3 position = Vector3.zero;
        bool found = false;
        Window[] windows = i_floor.Windows();
        for (int i = 0; i < windows.Length; i++)
        {
            if (windows[i] != null)
            {
                float dist = Vector3.Distance(windows[i].transform.position, o_averge);
                if (dist < shortestDist)
                {
                    found = true;
                    shortestDist = dist;
                    position = windows[i].transform.position;
                }
            }
        }

        if (found)
        {
            o_averge.x = position.x;
            o_averge.z = -7.2f;
        }

        return found;
    }
}
