/*
 * Launcher power-up that plays an equip sound and marks each pizza it fires as ultra-magnetic with
 * its sphere state on. It switches back to the base launcher once the launcher launches itself,
 * with no timeout.
 */
using UnityEngine;

public class UltraMagnetic : BaseLauncher, ILauncherTech {
	
    Launcher mLauncher;
	
	public UltraMagnetic() {
        mLauncher = WorldManager.Instance.mGameplayLauncher;
	}

    public override void Enter() {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.mMagnetEquip);
        base.Enter();
    }
	
	public override void Update() {
        if (mLauncher.LaunchSelf) {

            EndWithoutLaunch();
			mLauncher.SetLauncher(Launcher.LauncherAugment.BaseLauncher);
		}
		
	}
	
	protected override void AugmentPizza(Pizza pizza) {
		base.AugmentPizza(pizza);
		
        pizza.UltraMagnetic = true;
		pizza.SetSphereState(true);

        AudioManager.Instance.PlayAudio(AudioManager.Instance.mMagnetFire);
	}
}
