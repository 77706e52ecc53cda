/// <summary>
/// Effect tracks of AudioManager.PlayEffect; UIBUTTON is the track that button presses play on.
/// </summary>
public enum GameplayFX
{
    UIBUTTON = 3
}
