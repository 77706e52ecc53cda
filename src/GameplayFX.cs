/// <summary>
/// Effect tracks of AudioManager.PlayEffect; UIBUTTON is the track every other button press passes
/// as 3.
/// </summary>
public enum GameplayFX
{
    UIBUTTON = 3
}
