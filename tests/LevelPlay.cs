using System;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

/// <summary>A player's way into a level and through its customers, shared by the level tests.</summary>
public static class LevelPlay
{
    // The map lesson, back, Play again, the first borough, its Play: the level begins; its two lessons are tapped away.
    // What is to be done at the title (a level's data set for a test) comes first.
    public static GameRun AtLevel(Action atTitle = null)
    {
        GameRun game = new GameRun();
        Assert.True(game.RunUntil("State: Title"), game.Output);
        atTitle?.Invoke();
        game.Type("click mBtnPlay", "frames 30", "touch 360 640", "release", "frames 10", "back", "frames 30",
            "click mMainMenu/mBtnPlay", "frames 40", "touch 360 640", "release", "frames 30", "click mWorldBoroughDetails/mBtnPlay");
        Assert.True(game.RunUntil("mTextCustomers: 10", 300), game.Output);
        game.Type("touch 360 640", "release", "frames 5", "touch 360 640", "release");
        Assert.Contains("mTextHeader: Troublemakers!", game.Output);
        return game;
    }

    /// <summary>The first borough's first level, the one that AtLevel plays.</summary>
    public static LevelNode FirstLevel() =>
        WorldManager.Instance.mWorldMapPathFinder.GetComponentsInChildren<BoroughNode>(true).First(b => b.mBuildingModelIndex == 0).Levels[0];

    /// <summary>No obstacles fly by (they eat and block pizzas, and customers go unserved): for the tests that serve a whole level.</summary>
    public static void WithoutObstacles() => Set(FirstLevel(), "mObstacleData", new ObstacleManager.ObstacleData[0]);

    /// <summary>Sets a private field of a level's data, as the scene's editor did.</summary>
    public static void Set(object target, string field, object value) =>
        target.GetType().GetField(field, BindingFlags.Instance | BindingFlags.NonPublic).SetValue(target, value);

    public static Window WaitingCustomer(Func<Window, bool> also = null) => WorldManager.Instance.mAscentManager.CurrentFloors.SelectMany(f => f.ActiveWindows)
        .FirstOrDefault(w => w != null && w.CurrentWindowState == Window.WindowState.Open && w.CurrentPerson != null
            && !w.CurrentPerson.GetComponent<WindowPerson>().Satisfied && !w.IsEnemy && (also == null || also(w)));

    // A drag as a player aims: across turns the throw (6 px a degree), down raises the arc (7.1 px a degree).
    public static void ThrowAt(GameRun game, Vector3 target)
    {
        Vector3 from = WorldManager.Instance.mGameplayLauncher.mFireFromJoint.position, to = target - from;
        float yaw = Mathf.Atan2(to.x, to.z) * Mathf.Rad2Deg, d = new Vector2(to.x, to.z).magnitude - 0.5f, v = Launcher.PIZZAFORCE;
        float pitch = Enumerable.Range(-80, 180).Select(i => i * 0.5f).OrderBy(a => Math.Abs(d * Mathf.Tan(a * Mathf.Deg2Rad)
            - 9.81f * d * d / (2f * v * v * Mathf.Pow(Mathf.Cos(a * Mathf.Deg2Rad), 2)) - to.y)).First();
        float x = 360f - 6f * yaw;
        game.Type($"touch {x} 400", $"touch {x} {320f - pitch * 1280f / 180f}", "frames 8", "release", "frames 12");
    }

    /// <summary>
    /// Throws at waiting customers until the count of cleared ones reaches the number. A customer thrown at is
    /// left to its pizza for 60 frames (it reaches the window about 14 frames after the release, a few frames
    /// after the throw is done): a second pizza would find the window empty, and the others would wait meanwhile.
    /// </summary>
    public static void Serve(GameRun game, Func<int> cleared, int count)
    {
        Dictionary<GameObject, int> thrown = new Dictionary<GameObject, int>();
        for (int frames = 0; cleared() < count && frames < 3000; frames += 20)
        {
            Window window = WaitingCustomer(w => !thrown.TryGetValue(w.CurrentPerson, out int at) || frames - at > 60);
            if (window != null)
            {
                thrown[window.CurrentPerson] = frames;
                ThrowAt(game, window.transform.position);
            }
            else
            {
                game.Type("frames 20");
            }
        }
        Assert.True(cleared() >= count, game.Output);
    }
}
