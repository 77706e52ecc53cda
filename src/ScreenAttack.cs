/*
 * Spawns a screen blocker on the UI canvas, replacing any blocker it still has, and sets the
 * overlay's stay and fade times; the hit voice line plays only when the blocker has a
 * ScreenOverlay.
 */
using UnityEngine;

public class ScreenAttack : MonoBehaviour
{
    public GameObject mBlocker;
    public float mScreenBlockedDuration = 0.5f;
    public float mFadeDuration = 2f;

    float mFadeTime;

    GameObject mActiveBlocker;

    // blocks octopus screen
    public void BlockScreen()
    {
        if (mActiveBlocker != null) {
            Destroy(mActiveBlocker);
        }

        mActiveBlocker = Instantiate(mBlocker);
        // Passing false keeps the prefab's local layout instead of its world position.
        mActiveBlocker.transform.SetParent(WorldManager.Instance.mUICanvas.transform, false);
        ScreenOverlay overlay = mActiveBlocker.GetComponent<ScreenOverlay>();

        if (overlay != null)
        {
            overlay.FadeDuration = mFadeDuration;
            overlay.StayDuration = mScreenBlockedDuration;
            OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.octopieHitByEnemy, 0f);
        }
    }

}
