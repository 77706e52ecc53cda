/*
 * Cake power-up launcher: while equipped, enemies on the current floors act as patrons, and Exit
 * turns them back into enemies.
 */
using UnityEngine;

public class FreeDessert : BaseLauncher, ILauncherTech
{
	Launcher mLauncher;

	public FreeDessert()
	{
		mLauncher = WorldManager.Instance.mGameplayLauncher;
	}

	/// <summary>
	/// Does not call the base Update, so hold power never charges; entering self-launch ends the
	/// touch and switches back to the base launcher.
	/// </summary>
	public override void Update ()
	{
		if (mLauncher.LaunchSelf)
		{
			EndWithoutLaunch();
			mLauncher.SetLauncher(Launcher.LauncherAugment.BaseLauncher);
		}
	}

	public override void Enter()
	{
		//For this duration, all enemies are patrons
		Floor[] floors = WorldManager.Instance.mAscentManager.CurrentFloors;
		for (int i = 0; i < floors.Length; ++i)
		{
			floors[i].SetEnemyAsPatron();
		}

		AudioManager.Instance.PlayAudio(AudioManager.Instance.mCakePowerupEquip);
	}

	public override void Exit()
	{
		Floor[] floors = WorldManager.Instance.mAscentManager.CurrentFloors;
		for (int i = 0; i < floors.Length; ++i)
		{
			floors[i].SetEnemyAsEnemy();
		}
	}
}
