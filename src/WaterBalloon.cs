using UnityEngine;

public class WaterBalloon : MonoBehaviour
{
    public ScreenAttack mScreenAttack;
    public AudioClip mClip;


    // blocks screen when the water balloon hits the octop, plus destroys self
    public void OnTriggerEnter(Collider collider)
    {
        // Only touching the octopus counts; other colliders do not destroy the balloon.
        if (collider.GetComponent<Octopus>() != null)
        {
            if (mScreenAttack != null) {
                mScreenAttack.BlockScreen();
            }

            AudioManager.Instance.PlayAudioClip(mClip);

            Destroy(gameObject);
        }
    }
}
