/// <summary>
/// Lifecycle hooks that do nothing; initialization always reports success.
/// </summary>
public static class PlatformCore
{
    public static bool InitializeCore()
    {
        return true;
    }

    public static void UpdateCore()
    {
    }

    public static void ShutdownCore()
    {
    }
}
