/*
 * Collectible tip that spins in place. When the octopus touches it, it disappears, spawns a
 * particle effect and broadcasts its value, set through SetTips, for scoring and tip counters.
 */
using UnityEngine;

public class Money : RunnerCollider
{
    public ParticleSystem mParticle;

    [SerializeField]
    private float mRotationSpeed;

    private int mValue;

    public int SetTips
    {
        set
        {
            mValue = value;
        }
    }

    /// <summary>
    /// Rotates about the y axis at mRotationSpeed degrees per second.
    /// </summary>
    void FixedUpdate()
    {
        transform.Rotate(0f,mRotationSpeed* Time.fixedDeltaTime, 0f);
    }

    public override void OnTriggerEnter(Collider collider)
    {
       OctopusCollisionWithGround octopus = collider.GetComponent<OctopusCollisionWithGround>();

        if (octopus != null)
        {
            if (mParticle != null)
            {
                ParticleSystem newParticle = Instantiate(mParticle);
                newParticle.transform.position = transform.position;
                // Parented to the money's parent rather than the money, so the effect keeps
                // playing after this object is deactivated.
                newParticle.transform.SetParent(transform.parent.transform);
            }

            gameObject.SetActive(false);

            Signal.Send<Vector3, int>("PlusScore", transform.position, mValue);
            Signal.Send<int>("AddTipScore", mValue);
            Signal.Send("TipCollected");
            Signal.Send<Vector3>("CollectedTip", transform.position);

            OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.moneyCollected);

            AudioManager.Instance.PlayEffect(1, "CollectMoney");
        }


    }

   
}
