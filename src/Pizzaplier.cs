/// <summary>
/// A timed BaseLauncher variant that marks each fired pizza as a ClusterBomb after the base
/// augmentation and plays an extra fire sound. It plays an equip sound on Enter and returns to the
/// base launcher once launch-self is set.
/// </summary>
public class Pizzaplier : BaseLauncher, ILauncherTech
{
    Launcher mLauncher;
    public Pizzaplier() 
    {
        mLauncher = WorldManager.Instance.mGameplayLauncher;
    }
    
    public override void Update()
    {
        if (mLauncher.LaunchSelf)
        {
            EndWithoutLaunch();
            mLauncher.SetLauncher(Launcher.LauncherAugment.BaseLauncher);
            return;
        }
    }

    public override void Enter() 
    {
        AudioManager.Instance.PlayAudio(AudioManager.Instance.mPizzaplierEquip);
    }

    protected override void AugmentPizza(Pizza pizza)
    {
        base.AugmentPizza(pizza);
        pizza.ClusterBomb = true;
        AudioManager.Instance.PlayAudio(AudioManager.Instance.mPizzaplierFire);
    }
}
