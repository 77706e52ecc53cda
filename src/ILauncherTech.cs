using UnityEngine;

/// <summary>
/// One firing mode of the Launcher, which forwards its update and touch events to the current one.
/// </summary>
public interface ILauncherTech
{
    void Update();
    void Enter();
    void Exit();
    void TouchDown(Vector2 position);
    void TouchContinue(Vector2 position);
    void TouchEnd(Vector2 position);
    void EndWithoutLaunch();
}
