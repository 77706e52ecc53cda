/*
 * A football that pizzas can deflect. The first pizza trigger contact from the lower-z side hands
 * it to ObjectMover aimed at that pizza, and a physical collision with a pizza stops that movement
 * and plays sounds.
 */
using UnityEngine;
using Spine;

public class Football : MonoBehaviour
{
    public bool mAlreadyHit;
    public GameObject mCollisionVFX;
    public string mAudioID = string.Empty;

    // once football is hit by pizza, temporarily increase velocity towards octopus
    public void OnTriggerEnter(Collider collider)
    {
        if (!mAlreadyHit)
        {
            // mAlreadyHit limits this to the first qualifying pizza; pizzas at equal or greater z
            // are ignored.
            if (collider.transform.position.z < transform.position.z
                && collider.gameObject.GetComponent<Pizza>() != null
                ) {
                mAlreadyHit = true;
                ObjectMover.MoveObject(gameObject, ObjectMover.MoveType.Move,
                    collider.gameObject, 40, string.Empty, 0.05f);
            } 
        }
    }

    public void OnCollisionEnter(Collision collision)
    {
        Pizza pizza = collision.gameObject.GetComponent<Pizza>();
        if (pizza != null)
        {
            ObjectMover move = gameObject.GetComponent<ObjectMover>();
            if (move != null)
            {
                move.RemoveComponent();

                AudioManager.Instance.PlayWindowEnemyClip(mAudioID, AudioManager.ClipType.Attack);
                // Random.Range over 0 to 1 makes this voice line play on roughly half of these
                // hits.
                if (Random.Range(0f, 1f) > 0.5f)
                {
                    AudioManager.Instance.PlayWindowEnemyClip(mAudioID, AudioManager.ClipType.VOSuccess);
                }
            }
            // Runs on every pizza collision, whether or not a mover was attached.
            pizza.PostObstacleGravitate();
        }
    }
}
