using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    // The map lesson, back, Play again, the first borough, its Play: the level begins; its two lessons are tapped away.
    static GameRun AtLevel()
    {
        GameRun game = new GameRun();
        Assert.True(game.RunUntil("State: Title"), game.Output);
        game.Type("click mBtnPlay", "frames 30", "touch 360 640", "release", "frames 10", "back", "frames 30",
            "click mMainMenu/mBtnPlay", "frames 40", "touch 360 640", "release", "frames 30", "click mWorldBoroughDetails/mBtnPlay");
        Assert.True(game.RunUntil("mTextCustomers: 10", 300), game.Output);
        game.Type("touch 360 640", "release", "frames 5", "touch 360 640", "release");
        Assert.Contains("mTextHeader: Troublemakers!", game.Output);
        return game;
    }

    static Window WaitingCustomer() => WorldManager.Instance.mAscentManager.CurrentFloors.SelectMany(f => f.ActiveWindows)
        .FirstOrDefault(w => w != null && w.CurrentWindowState == Window.WindowState.Open && w.CurrentPerson != null
            && !w.CurrentPerson.GetComponent<WindowPerson>().Satisfied);

    // A drag as a player aims: across turns the throw (6 px a degree), down raises the arc (7.1 px a degree).
    static void ThrowAt(GameRun game, Window window)
    {
        Vector3 from = WorldManager.Instance.mGameplayLauncher.mFireFromJoint.position, to = window.transform.position - from;
        float yaw = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg, d = new Vector2(to.x, to.z).magnitude - 0.5f, v = Launcher.PIZZAFORCE;
        float pitch = Enumerable.Range(-80, 180).Select(i => i * 0.5f).OrderBy(a => Math.Abs(d * Mathf.Tan(a * Mathf.Deg2Rad)
            - 9.81f * d * d / (2f * v * v * Mathf.Pow(Mathf.Cos(a * Mathf.Deg2Rad), 2)) - to.y)).First();
        float x = 360f - 6f * yaw;
        game.Type($"touch {x} 400", $"touch {x} {320f - pitch * 1280f / 180f}", "frames 8", "release", "frames 12");
    }

    // Throws at waiting customers until the count of cleared ones reaches the number.
    static void Serve(GameRun game, Func<int> cleared, int count)
    {
        for (int frames = 0; cleared() < count && frames < 3000; frames += 20)
        {
            Window window = WaitingCustomer();
            if (window != null)
            {
                ThrowAt(game, window);
            }
            else
            {
                game.Type("frames 20");
            }
        }
        Assert.True(cleared() >= count, game.Output);
    }

    [Fact]
    public void APizzaInTheWindowPaysTheCustomerAndTenServedRaiseTheLiftToTheTop()
    {
        using (GameRun game = AtLevel())
        {
            int cleared = 0, top = 0;
            Signal.AddListener("OpportunityCleared", () => cleared++);
            Signal.AddListener("AscendComplete", () => top++);
            Serve(game, () => cleared, 1);
            Assert.Contains("mTextBank: 10", game.Output);
            Assert.Contains("PlusScore(Clone): +10", game.Output);

            // The tenth customer served: the octopus looks around, the lift takes it five floors up.
            Serve(game, () => cleared, 10);
            game.Type("frames 120");
            Assert.Equal(5, WorldManager.Instance.mAscentManager.CurrentFloorIndex);
            Assert.Equal(0, top);
            Serve(game, () => cleared, 20);
            game.Type("frames 30");
            Assert.Equal(1, top);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }

    [Fact]
    public void ThreeMissedCustomersFailTheLevelAndTheReplayRisesAgain()
    {
        using (GameRun game = AtLevel())
        {
            Assert.True(game.RunUntil("mTitleText: NICE TRY!", 1500), game.Output);
            Assert.Equal(3, WorldManager.Instance.mUIManager.mHUD.ImagesMissedCustomers.Count(i => i.gameObject.activeSelf));

            int cleared = 0;
            game.Type("click mBtnReplay", "frames 150");
            Signal.AddListener("OpportunityCleared", () => cleared++);
            Serve(game, () => cleared, 10);
            game.Type("frames 120");
            Assert.Equal(5, WorldManager.Instance.mAscentManager.CurrentFloorIndex);
        }
    }
}
