/*
 * Starts a bare GameRun, waits for the title, and checks from the output and data folder that the
 * test scene loaded, the splash track began and a save file was written, with no engine
 * exceptions.
 */
using System.IO;
using Xunit;

public class StartTests
{
    [Fact]
    public void TheSplashLeadsToTheTitleWithItsMusicAndASaveFile()
    {
        using (GameRun game = new GameRun())
        {
            Assert.True(game.RunUntil("State: Title"), game.Output);

            Assert.Contains("LoadScene GameFlow_Test", game.Output);
            Assert.Contains("New Music Track : Splash", game.Output);
            Assert.True(File.Exists(Path.Combine(game.DataPath, "SDZoo", "Save01.rbd")));
            Assert.Equal(0, UnityEngine.EngineLoop.ExceptionCount);
        }
    }
}
