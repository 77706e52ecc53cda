/*
 * When a pizza hits this object, it plays the voice clip for the configured launcher augment,
 * shows that augment's tutorial if it has not been shown yet, and then switches the gameplay
 * launcher to the augment.
 */
using UnityEngine;
using Obstacles;

public class PowerUp : MonoBehaviour
{
    public Launcher.LauncherAugment mPowerUp;

    public void OnCollisionEnter(Collision collision)
    {
        if (collision.gameObject.GetComponent<Pizza>() != null)
        {
            
            switch(mPowerUp)
            {
                case Launcher.LauncherAugment.MachineGun:
                    // SetTutorial is called only when the tutorial manager reports the tutorial
                    // has not been shown, so each tutorial appears once.
                    if (WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.MachineGun) == false)
                    {
                        WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.MachineGun);
                    }
                    OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.powerUpMachineGun);
                    break;

                // The enum names do not always match: FreeDessert uses the Dessert tutorial,
                // PizzaBomb the Pizzasplosion clip, and UltraMagnetic the Magnetic tutorial.
                case Launcher.LauncherAugment.FreeDessert:
                    if (WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Dessert) == false)
                    {
                        WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Dessert);
                    }
                    OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.powerUpFreeDesert);
                    break;

                case Launcher.LauncherAugment.Pizzaplier:
                    if (WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Pizzaplier) == false)
                    {
                        WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Pizzaplier);
                    }
                    OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.powerUpPizzaplier);
                    break;

                case Launcher.LauncherAugment.RPP:
                    if (WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.RPP) == false)
                    {
                        WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.RPP);
                    }
                    OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.powerUpRPP);
                    break;

                case Launcher.LauncherAugment.PizzaBomb:
                    if (WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.PizzaBomb) == false)
                    {
                        WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.PizzaBomb);
                    }
                    OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.powerUpPizzaSplosion);
                    // PizzaBomb is the only case that plays two clips; the second is passed an
                    // extra argument of 1.
                    OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.powerUpCleared, 1f);
                    break;

                case Launcher.LauncherAugment.UltraMagnetic:
                    if (WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Magnetic) == false)
                    {
                        WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Magnetic);
                    }
                    OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.powerUpPizzaMagnet);
                    break;


            }
            

            // The launcher switch runs after the switch statement for every augment, including any
            // with no case above.
            WorldManager.Instance.mGameplayLauncher.SetLauncher(mPowerUp);
        }
    }
}
