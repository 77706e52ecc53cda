/*
 * On pizza contact, passes the configured secondary fire type and mFires (default 2) to the
 * gameplay launcher. It then broadcasts "SecondaryFire" with true, which Octopus handles while in
 * slingshot mode, and plays an equip sound.
 */
using UnityEngine;
using Obstacles;

public class SecondaryFire : MonoBehaviour
{
    public Launcher.SecondaryFire mSecondaryFire;
    public int mFires = 2;

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Pizza>() != null)
        {
            WorldManager.Instance.mGameplayLauncher.SetSecondaryFire(mSecondaryFire, mFires);
            Signal.Send<Launcher.SecondaryFire, bool>("SecondaryFire", mSecondaryFire, true);


            Debug.Log("hit secondary fire: " + mSecondaryFire);

            switch (mSecondaryFire)
            {
                case Launcher.SecondaryFire.RainbowTrout:
                    AudioManager.Instance.PlayAudio(AudioManager.Instance.mTroutEquip);
                    break;
                case Launcher.SecondaryFire.Chicken:
                    AudioManager.Instance.PlayAudio(AudioManager.Instance.mChickenEquip);
                    break;
                // Any type other than trout or chicken plays the squid equip sound.
                default:
                    AudioManager.Instance.PlayAudio(AudioManager.Instance.mSquidEquip);
                    break;
            }
        }
    }
}
