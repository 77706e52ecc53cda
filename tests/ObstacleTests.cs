using System;
using System.Linq;
using System.Reflection;
using Obstacles;
using UnityEngine;
using Xunit;
using static LevelPlay;
using Kind = ObstacleManager.Obstacle;
using Object = UnityEngine.Object;

public class ObstacleTests
{
    // The first borough's level names only these obstacles, one of each, one every 2 to 3 seconds, and these enemies.
    // No customer comes, so that the level goes on as long as the test looks around; the building has two floors,
    // so that the one enemy placed (a new player's first level always has one) stands in front of the octopus.
    static Action Level(Kind[] kinds, params Window.EnemyType[] enemies) => () =>
    {
        LevelNode level = LevelPlay.FirstLevel();
        Set(level, "mObstacleData", kinds.Select(k => new ObstacleManager.ObstacleData { Type = k, SpawnChance = 1, NumberInPool = 1 }).ToArray());
        Set(level, "mSpawnTime", new Vector2(2f, 3f));
        LevelNode.BuildingData building = level.Building;
        building.FloorsNumber = 2;
        building.Patrons = new Window.PatronData[0];
        building.Enemies = new[] { Window.EnemyType.None }.Concat(enemies).Select(e => new Window.EnemyData { Type = e, SpawnChance = 1 }).ToArray();
        Set(level, "mBuildingData", building);
    };

    // A lesson that pauses the game is tapped away. The finger is lifted for two frames first: the game sees a touch
    // end only in a frame without a touch, and the release frame still shows the ending one.
    static readonly string[] TapAway = { "release", "frames 1", "touch 20 20", "release", "frames 1" };

    // Runs frames until the condition holds (a lesson is tapped away); false when it does not within the limit. What
    // was seen is returned: a football or a pool's obstacle may be gone in the frame that lifts the finger.
    static bool Until(GameRun game, Func<bool> condition, int maxFrames)
    {
        bool held = condition();
        for (int i = 0; i < maxFrames && !held; i++)
        {
            game.Type(WorldManager.Instance.mTutorialManager.Showing ? TapAway : new[] { "release" });
            held = condition();
        }
        game.Type("release");
        return held;
    }

    static ActorObstacle Pooled(Kind kind) => Object.FindObjectsOfType<ActorObstacle>().FirstOrDefault(a => a.name == kind + "0");

    static ActorObstacle Flying(Kind kind)
    {
        ActorObstacle actor = Pooled(kind);
        return actor != null && actor.Active ? actor : null;
    }

    static Window EnemyWindow() => WorldManager.Instance.mAscentManager.CurrentFloors.SelectMany(f => f.ActiveWindows)
        .FirstOrDefault(w => w != null && w.IsEnemy && w.CurrentWindowState == Window.WindowState.Open);

    // Throws at where the obstacle will be as the pizza gets there (23 frames on), at its pace over 10 frames (the
    // squid swims in pulses), while it is above the street and below the top floors.
    static void ThrowAt(GameRun game, ActorObstacle target)
    {
        Vector3 from = target.transform.position;
        game.Type("frames 10");
        Vector3 at = target.transform.position + (target.transform.position - from) * 2.3f;
        if (target.Active && at.y > 0f && at.y < 8f)
        {
            LevelPlay.ThrowAt(game, at);
        }
    }

    [Fact]
    public void ObstaclesFlyByAndGoBackToThePoolEnemiesAttackUntilAPizzaAndTheZebraStartsTheBonus()
    {
        using (GameRun game = LevelPlay.AtLevel(Level(new[] { Kind.Pigeon, Kind.Zebra }, Window.EnemyType.FootballPlayer)))
        {
            int bonus = 0;
            Signal.AddListener("BonusLevel", () => bonus++);

            // The first enemy stands in a window in front of the octopus; a pizza knocks it out and its window closes.
            Window window = EnemyWindow();
            game.Type("frames 2");
            LevelPlay.ThrowAt(game, window.transform.position);
            Assert.True(Until(game, () => window.CurrentWindowState == Window.WindowState.Closed, 60), game.Output);

            // The pigeon comes in from a side, flies across and, off the screen, goes back to the pool.
            Assert.True(Until(game, () => Flying(Kind.Pigeon) != null, 900), game.Output);
            ActorObstacle pigeon = Pooled(Kind.Pigeon);
            Vector3 start = pigeon.transform.position;
            game.Type("frames 15");
            Assert.True(Mathf.Abs(pigeon.transform.position.x - start.x) > 0.5f);
            // (Back in the pool, it may be sent out again in the same frame: it is then seen to jump back to a side.)
            float x = pigeon.transform.position.x, ahead = Math.Sign(x - start.x);
            Assert.True(Until(game, () =>
            {
                float was = x;
                x = pigeon.transform.position.x;
                return !pigeon.Active || (x - was) * ahead < -0.5f;
            }, 240), game.Output);
            Assert.True(pigeon.Active || pigeon.transform.position.y == -100f);

            // Back on its feet, the enemy throws footballs at the octopus until its window opens again.
            Assert.True(Until(game, () => Object.FindObjectsOfType<Football>().Any(), 150), game.Output);
            Assert.True(Until(game, () => window.CurrentWindowState == Window.WindowState.Open, 150), game.Output);

            // A pizza through the zebra (it comes on one roll in three): the windows emptied, no more obstacles, the party over the roof, and the lift takes the octopus up to it.
            Assert.True(Until(game, () =>
            {
                ActorObstacle zebra = Flying(Kind.Zebra);
                if (zebra != null && !WorldManager.Instance.mGameplayZerbaParty.activeSelf)
                {
                    ThrowAt(game, zebra);
                }
                return WorldManager.Instance.mGameplayZerbaParty.activeSelf;
            }, 2400), game.Output);
            Assert.False(WorldManager.Instance.mGameplayLauncher.Active);
            Assert.Null(EnemyWindow());
            Assert.True(Until(game, () => bonus == 1, 300), game.Output);
            Assert.True(WorldManager.Instance.mGameplayLauncher.Active);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }

    [Fact]
    public void APowerUpGivesTheLauncherItsTechnologyAndAnInkHelperShotsThatKnockOutAnEnemy()
    {
        using (GameRun game = LevelPlay.AtLevel(() =>
        {
            Level(new[] { Kind.MachineGun, Kind.Squid }, Window.EnemyType.Nevel)();
            // Ink helpers come once a level has ended.
            WorldManager.Instance.mTutorialManager.mCanSpawnInk = true;
        }))
        {
            Launcher launcher = WorldManager.Instance.mGameplayLauncher;
            int shots = 0;
            Signal.AddListener("ShotFired", () => shots++);

            // A pizza through the machine gun: its lesson, then pizzas stream out while the finger drags.
            Assert.True(Until(game, () =>
            {
                ActorObstacle gun = Flying(Kind.MachineGun);
                if (gun != null && launcher.Type == Launcher.LauncherAugment.BaseLauncher && !WorldManager.Instance.mTutorialManager.Showing)
                {
                    ThrowAt(game, gun);
                }
                return launcher.Type == Launcher.LauncherAugment.MachineGun;
            }, 1800), game.Output);
            Assert.True(WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.MachineGun));
            Until(game, () => !WorldManager.Instance.mTutorialManager.Showing, 10);
            shots = 0;
            for (int i = 0; i < 60 && shots < 4; i++)
            {
                // A lesson that shows up meanwhile is tapped away.
                game.Type(WorldManager.Instance.mTutorialManager.Showing ? TapAway : new[] { $"touch {330 + i} 250" });
            }
            game.Type("release");
            Assert.Equal(Launcher.LauncherAugment.MachineGun, launcher.Type);
            Assert.True(shots >= 4, "shots: " + shots);

            // A pizza through the squid: two ink shots, shown on the screen.
            Assert.True(Until(game, () =>
            {
                ActorObstacle squid = Flying(Kind.Squid);
                if (squid != null && launcher.InkLauncher == null && !WorldManager.Instance.mTutorialManager.Showing)
                {
                    ThrowAt(game, squid);
                }
                return launcher.InkLauncher != null;
            }, 1800), game.Output);
            Assert.Contains("mInkText: 2", game.Output);

            // A tap on the enemy: the ink flies to it and knocks it out, and one shot is left.
            Assert.True(Until(game, () => EnemyWindow() != null && !EnemyWindow().CurrentPerson.GetComponent<WindowEnemy>().Satisfied, 300), game.Output);
            Window window = EnemyWindow();
            Vector3 tap = Camera.main.WorldToScreenPoint(window.transform.position);
            game.Type($"touch {tap.x} {tap.y}", "release");
            Assert.Contains("mInkText: 1", game.Output);
            Assert.True(Until(game, () => window.CurrentPerson.GetComponent<WindowEnemy>().Satisfied, 30), game.Output);
            Assert.True(Until(game, () => window.CurrentWindowState == Window.WindowState.Closed, 60), game.Output);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }

    [Fact]
    public void RppSlowsTimeAndOnItsEndFiresAtTheOpenWindowsTapped()
    {
        using (GameRun game = LevelPlay.AtLevel(LevelPlay.WithoutObstacles))
        {
            int cleared = 0;
            Signal.AddListener("OpportunityCleared", () => cleared++);
            // In the first section, whose windows stand farther from the camera than the fire point from the lowest floor.
            Assert.True(Until(game, () => LevelPlay.WaitingCustomer() != null, 300));
            Launcher launcher = WorldManager.Instance.mGameplayLauncher;
            launcher.SetLauncher(Launcher.LauncherAugment.RPP);
            Assert.Equal(0.5f, Time.timeScale);

            Window window = LevelPlay.WaitingCustomer();
            Vector3 tap = Camera.main.WorldToScreenPoint(window.transform.position);
            game.Type($"touch {tap.x} {tap.y}", "release");
            Assert.Contains("tap count:0", game.Output);
            Assert.True(Until(game, () => launcher.Type == Launcher.LauncherAugment.BaseLauncher, 100));
            Assert.Equal(1f, Time.timeScale);
            Assert.True(Until(game, () => cleared == 1, 60), game.Output);
        }
    }

    [Fact]
    public void ATechnologyEndsAfterItsTimeOrWhenTheOctopusLaunchesItself()
    {
        using (GameRun game = LevelPlay.AtLevel(Level(new Kind[0])))
        {
            Launcher launcher = WorldManager.Instance.mGameplayLauncher;
            launcher.SetLauncher(Launcher.LauncherAugment.UltraMagnetic);
            game.Type("frames " + (int)(launcher.mPowerUpDuration * 30f - 10f));
            Assert.Equal(Launcher.LauncherAugment.UltraMagnetic, launcher.Type);
            game.Type("frames 20");
            Assert.Equal(Launcher.LauncherAugment.BaseLauncher, launcher.Type);

            launcher.SetLauncher(Launcher.LauncherAugment.Pizzaplier);
            Signal.Send("LaunchSelf");
            game.Type("frames 1");
            Assert.Equal(Launcher.LauncherAugment.BaseLauncher, launcher.Type);
        }
    }

    [Fact]
    public void ASquirrelAtTheBottomOfTheBuildingFliesToAWindowOfTheFirstFloors()
    {
        using (GameRun game = LevelPlay.AtLevel(Level(new[] { Kind.Squirrel })))
        {
            SquirrelMovement squirrel = Pooled(Kind.Squirrel).GetComponent<SquirrelMovement>();
            MethodInfo pick = typeof(SquirrelMovement).GetMethod("GetWindowLocation", BindingFlags.Instance | BindingFlags.NonPublic);
            Vector3[] windows = WorldManager.Instance.mLevelManager.ActiveFloors.SelectMany(f => f.Windows).Where(w => w != null).Select(w => w.transform.position).ToArray();
            for (int i = 0; i < 40; i++)
            {
                object[] location = { Vector3.zero };
                if ((bool)pick.Invoke(squirrel, location))
                {
                    Assert.Contains((Vector3)location[0], windows);
                }
            }
        }
    }

    [Fact]
    public void TheSuperHerosRopeReachesUpToWhereItHangsFrom()
    {
        using (GameRun game = LevelPlay.AtLevel(Level(new[] { Kind.SuperHero })))
        {
            Func<SuperHeroMovement> hero = () => Pooled(Kind.SuperHero)?.GetComponent<SuperHeroMovement>();
            Assert.True(Until(game, () => hero() != null && hero().mLineRenderer.positionCount > 2, 1800), game.Output);
            Vector3 start = (Vector3)typeof(SuperHeroMovement).GetField("mStartLocation", BindingFlags.Instance | BindingFlags.NonPublic).GetValue(hero());
            LineRenderer rope = hero().mLineRenderer;
            Assert.Equal(start.y, rope.Positions[rope.positionCount - 1].y, 1);
        }
    }

    [Fact]
    public void AWeighedIndexIsDrawnInProportionToItsWeight()
    {
        int[] counts = new int[4];
        for (int i = 0; i < 8000; i++)
        {
            counts[WeighedIndex.RandomWeighedIndex(new[] { 0, 3, 1, -2 })]++;
        }
        Assert.Equal(0, counts[0] + counts[3]);
        Assert.InRange(counts[1] / (float)counts[2], 2.6f, 3.4f);
        Assert.Equal(-1, WeighedIndex.RandomWeighedIndex(new[] { 0, 0 }));
        Assert.Equal(-1, WeighedIndex.RandomWeighedIndex(new int[0]));
        Assert.Equal(-1, WeighedIndex.RandomWeighedIndex(null));
    }
}
