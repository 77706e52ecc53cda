/// <summary>
/// An instant power-up: Enter clears obstacles and the level screen, plays the bomb sound, and then
/// switches straight back to the base launcher. Because SetLauncher stores it as current before
/// calling Enter, that nested switch ends and exits PizzaBomb itself.
/// </summary>
public class PizzaBomb : BaseLauncher, ILauncherTech
{
    Launcher mLauncher;
    public PizzaBomb() 
    {
        mLauncher = WorldManager.Instance.mGameplayLauncher;
    }
    public override void Enter()
    {
        WorldManager.Instance.mObstacleManager.ClearScreen();
        WorldManager.Instance.mLevelManager.ClearScreen();

        AudioManager.Instance.PlayAudio(AudioManager.Instance.mPizzaBomb);        
        mLauncher.SetLauncher(Launcher.LauncherAugment.BaseLauncher);
    }

    public override void Exit()
    {
        
    }

    public override void Update()
    {
        
    }
}
