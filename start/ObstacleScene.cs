// The obstacles, power-ups and enemies that a level spawns, as prefabs in their plainest working form.
// Obstacles fly in the plane the movers spawn in (5 units in front of the windows, about 9 units wide
// on screen); each is an ActorObstacle with its rigidbody (no gravity unless its mover wants it), its
// box, its mover and the controller that gives it back to the pool once it leaves the screen.
using System;
using System.Linq;
using Obstacles;
using UnityEngine;
using UnityEngine.UI;
using static GameStart;
using Kind = ObstacleManager.Obstacle;

public static class ObstacleScene
{
    /// <summary>
    /// The obstacles of each borough's level: every mover appears in one of them, with an ink helper
    /// (which comes once a level has ended) and, from the second borough on, the zebra.
    /// </summary>
    public static ObstacleManager.ObstacleData[] LevelObstacles(int borough)
    {
        Kind[][] kinds =
        {
            new[] { Kind.Pigeon, Kind.Balloon, Kind.Squid },
            new[] { Kind.Pigeon, Kind.Bees, Kind.RocketDog, Kind.RainbowTrout, Kind.Zebra },
            new[] { Kind.Bees, Kind.Shark, Kind.Squirrel, Kind.Chicken, Kind.Zebra },
            new[] { Kind.Lobster, Kind.Chopper, Kind.Shark, Kind.Squid, Kind.Zebra },
            new[] { Kind.SuperHero, Kind.Chopper, Kind.Squirrel, Kind.RainbowTrout, Kind.Chicken, Kind.Zebra },
        };
        return kinds[borough].Select(k => new ObstacleManager.ObstacleData { Type = k, SpawnChance = 2, NumberInPool = k >= Kind.Squid ? 1 : 2 }).ToArray();
    }

    /// <summary>The enemies that each borough's windows may hold; None first, so some strides have none.</summary>
    public static Window.EnemyData[] LevelEnemies(int borough)
    {
        Window.EnemyType[][] types =
        {
            new[] { Window.EnemyType.FootballPlayer, Window.EnemyType.Nevel },
            new[] { Window.EnemyType.Photographer, Window.EnemyType.RCKid },
            new[] { Window.EnemyType.Robot, Window.EnemyType.CrazyLady },
            new[] { Window.EnemyType.Rat, Window.EnemyType.Fisherman },
            new[] { Window.EnemyType.Wizard, Window.EnemyType.SanitationWorker, Window.EnemyType.HamCho },
        };
        return new[] { new Window.EnemyData { Type = Window.EnemyType.None, SpawnChance = 1 } }
            .Concat(types[borough].Select(t => new Window.EnemyData { Type = t, SpawnChance = 2 })).ToArray();
    }

    /// <summary>Registers the prefabs and builds the objects the obstacle code reads, before the walk.</summary>
    public static void Build(WorldManager world)
    {
        ObstacleManager obstacles = Child(world.gameObject, "mObstacleManager").AddComponent<ObstacleManager>();
        world.mObstacleManager = obstacles;
        Set(obstacles, "mPowerupSpawnChance", 1f);
        // Each prefab is filled on its own, so that its parts find its own actor.
        void Pool(string field, GameObject prefab)
        {
            SceneFiller.Fill(prefab);
            Set(obstacles, field, prefab);
        }
        Pool("mPigeon", Obstacle(Kind.Pigeon, typeof(BirdMovement), typeof(EatPizza)));
        Pool("mBallons", Obstacle(Kind.Balloon, typeof(BalloonMovement), typeof(BlockPizza)));
        Pool("mRocketDog", Obstacle(Kind.RocketDog, typeof(RocketDogMovement), typeof(BouncePizza)));
        Pool("mShark", Obstacle(Kind.Shark, typeof(SharkMovement), typeof(EatPizza)));
        Pool("mLobster", Lobster());
        Pool("mSquirrel", Obstacle(Kind.Squirrel, typeof(SquirrelMovement)));
        Pool("mChopper", Obstacle(Kind.Chopper, typeof(ChopperMovement)));
        Pool("mBees", Obstacle(Kind.Bees, typeof(BeesMovement), typeof(BlockPizza)));
        Pool("mSuperHero", Obstacle(Kind.SuperHero, typeof(SuperHeroMovement)));
        Pool("mMachineGun", PowerUp(Kind.MachineGun, Launcher.LauncherAugment.MachineGun));
        Pool("mRPP", PowerUp(Kind.RPP, Launcher.LauncherAugment.RPP));
        Pool("mMagnetic", PowerUp(Kind.UltraMagnetic, Launcher.LauncherAugment.UltraMagnetic));
        Pool("mFreeDessert", PowerUp(Kind.FreeDessert, Launcher.LauncherAugment.FreeDessert));
        Pool("mPizzaplier", PowerUp(Kind.Pizzaplier, Launcher.LauncherAugment.Pizzaplier));
        Pool("mPizzaBomb", PowerUp(Kind.PizzaBomb, Launcher.LauncherAugment.PizzaBomb));
        Pool("mSquid", InkHelper(Kind.Squid, Launcher.SecondaryFire.Squid, typeof(SquidMovement)));
        Pool("mTrout", InkHelper(Kind.RainbowTrout, Launcher.SecondaryFire.RainbowTrout, typeof(BackAndForth)));
        Pool("mChicken", InkHelper(Kind.Chicken, Launcher.SecondaryFire.Chicken, typeof(MoveForward), typeof(MoveUpAndDown)));
        Pool("mZebra", Zebra());

        // What the power-ups do to a pizza: the magnet's reach (a sphere, off until UltraMagnetic turns it
        // on) and the distance ahead at which a Pizzaplier pizza bursts before the building.
        Launcher launcher = world.mGameplayLauncher;
        SphereCollider magnet = launcher.mPizza.gameObject.AddComponent<SphereCollider>();
        magnet.isTrigger = true;
        magnet.radius = 3f;
        magnet.enabled = false;
        launcher.mPizza.mSphereCollider = magnet;
        Set(launcher.mPizza, "mRayDistance", 4f);

        // What the ink helpers give the launcher: shots that fly straight at what was tapped.
        launcher.mBlackInk = Ink("BlackInk");
        launcher.mRainbowInk = Ink("RainbowInk");
        launcher.mChickenEgg = Ink("ChickenEgg");

        // The octopus's body, which thrown footballs and water balloons hit: a football ends a running
        // power-up and splashes the screen.
        GameObject blocker = Blocker();
        GameObject octopus = world.mGameplayOctopus.gameObject;
        BoxCollider body = octopus.AddComponent<BoxCollider>();
        body.isTrigger = true;
        body.center = new Vector3(0f, 1f, 0f);
        body.size = new Vector3(2f, 3f, 2f);
        octopus.AddComponent<ScreenAttack>().mBlocker = blocker;

        // The zebras' party that the zebra's bonus raises above the roof.
        world.mGameplayZerbaParty = Child(world.mGameplayScene, "mGameplayZerbaParty");
        world.mGameplayZerbaParty.AddComponent<BoxCollider>().size = new Vector3(12f, 4f, 4f);
        world.mGameplayZerbaParty.GetComponent<BoxCollider>().isTrigger = true;
        Child(world.mGameplayZerbaParty, "Zebra").AddComponent<RaveParty>();
        world.mGameplayZerbaParty.SetActive(false);

        // Every window can place an enemy of each type: one prefab per type in place of the plain one.
        GameObject[] enemies = Enum.GetValues(typeof(Window.EnemyType)).Cast<Window.EnemyType>()
            .Where(t => t != Window.EnemyType.None && t != Window.EnemyType.Count).Select(t => Enemy(t, blocker)).ToArray();
        LevelManager level = world.mLevelManager;
        foreach (Window window in level.mGroundFloor.Concat(level.mFloors).Concat(level.mRoofs).SelectMany(f => f.GetComponentsInChildren<Window>(true)))
        {
            window.mEnemies = enemies;
        }
    }

    /// <summary>After the walk: nothing is left to give, every part above is set before it.</summary>
    public static void Furnish(WorldManager world)
    {
    }

    // An obstacle: its actor (with rigidbody and box), the ink that knocks it out of the sky, its mover and what a pizza does to it.
    static GameObject Obstacle(Kind kind, params Type[] parts)
    {
        GameObject g = EngineLoop.NewPrefab(kind.ToString());
        ActorObstacle actor = g.AddComponent<ActorObstacle>();
        Set(actor, "mAudioKey", kind.ToString());
        actor.isAnnoying = kind < Kind.MachineGun;
        g.GetComponent<Rigidbody>().useGravity = false;
        g.GetComponent<BoxCollider>().size = new Vector3(1.5f, 1.5f, 1f);
        // A shark's mover reads its remover when it starts, so the remover comes first.
        g.AddComponent(kind == Kind.RocketDog ? typeof(RemoveBelowScreen) : typeof(RemoveOffScreen));
        if (kind < Kind.MachineGun)
        {
            g.AddComponent<FallOutOfSky>().mActor = actor;
        }
        foreach (Type part in parts)
        {
            g.AddComponent(part);
        }
        // Pizzas pass through balloons and bees (who scatter them), the rocket dog (who bounces them on) and
        // the zebra (who starts the party); the others stop them. Balloons, the dog and the zebra come up
        // from below the street, whose box would stop a solid body.
        g.GetComponent<BoxCollider>().isTrigger = g.GetComponent<BlockPizza>() != null || g.GetComponent<BouncePizza>() != null || kind == Kind.Zebra;
        Speeds(g);
        return g;
    }

    // Each mover's pace: about 2 units a second across the 9-unit-wide plane.
    static void Speeds(GameObject g)
    {
        Component c;
        Set(g.GetComponent<RemoveOffScreen>() ?? (Component)g.GetComponent<RemoveBelowScreen>(), "mPullRate", 0.5f);
        if ((c = g.GetComponent<BirdMovement>()) != null)
        {
            // Its steps are per physics step (50 a second), eased at 50 times the step: 0.05 a step is 2.5 a second.
            Set(c, "mConstForwardSpeed", 0.05f);
            Set(c, "mLerpModifer", 50f);
            Set(c, "mFrequency", 3f);
            Set(c, "mMagnitude", 0.02f);
        }
        if ((c = g.GetComponent<BalloonMovement>()) != null)
        {
            Set(c, "mVertSpeed", 2f);
            Set(c, "mHorSpeed", 1f);
            Set(c, "mPullRate", 1f);
        }
        if ((c = g.GetComponent<RocketDogMovement>()) != null)
        {
            Set(c, "mUpwardForceMin", 13f);
            Set(c, "mUpwardForceMax", 16f);
            Set(c, "mFwdForceMin", 2f);
            Set(c, "mFwdForceMax", 4f);
        }
        if ((c = g.GetComponent<SharkMovement>()) != null)
        {
            Set(c, "mAcceleration", 5f);
            Set(c, "mMaxSpeed", 3f);
            Set(c, "mTimeTillVelocityChange", 2f);
            Set(c, "mTimeTillLeave", 8f);
        }
        if ((c = g.GetComponent<SquirrelMovement>()) != null)
        {
            Set(c, "mSpeed", 3f);
            Set(c, "mWaitTime", 2f);
            Set(c, "mCloseEnough", 0.3f);
        }
        if ((c = g.GetComponent<ChopperMovement>()) != null)
        {
            Set(c, "mMovementSpeed", 2f);
            Set(c, "mRotationSpeed", 90f);
            Set(c, "mDistance", 2f);
        }
        if ((c = g.GetComponent<BeesMovement>()) != null)
        {
            Set(c, "mFwdSpeed", 2f);
            Set(c, "mFrequency", 4f);
            Set(c, "mMagnitude", 0.02f);
        }
        if ((c = g.GetComponent<SuperHeroMovement>()) != null)
        {
            Set(c, "mSpeed", 3f);
            Set(c, "mWaitTime", 3f);
        }
        if ((c = g.GetComponent<MoveForward>()) != null)
        {
            Set(c, "mSpeedMin", 1.5f);
            Set(c, "mSpeedMax", 2f);
        }
        if ((c = g.GetComponent<MoveUpAndDown>()) != null)
        {
            Set(c, "mVertical", 1f);
            Set(c, "mUpdateStep", 1f);
        }
        if ((c = g.GetComponent<BackAndForth>()) != null)
        {
            Set(c, "mSpeedMin", 1f);
            Set(c, "mSpeedMax", 2.5f);
            Set(c, "mTimeForward", 3f);
            Set(c, "mTimeBackward", 1f);
        }
        if ((c = g.GetComponent<SquidMovement>()) != null)
        {
            // It swims in pulses against gravity, slowed by the water's drag: with a drag of 4 a pulse every
            // second (on average, as the pulse time of 0.5 gives) holds it at its height.
            Set(c, "mPulseForce", 2f);
            Set(c, "mPulseTime", 0.5f);
            Set(c, "mFlipTime", 4f);
            g.GetComponent<Rigidbody>().useGravity = true;
            g.GetComponent<Rigidbody>().drag = 4f;
        }
        if ((c = g.GetComponent<ZebraMovement>()) != null)
        {
            Set(c, "mType", ZebraMovement.Type.Float);
            Set(c, "mSpeed", 1.5f);
            Set(c, "mZagAngle", 30f);
        }
        if ((c = g.GetComponent<BlockPizza>()) != null)
        {
            ((BlockPizza)c).mMoneyPayout = 1;
        }
        if ((c = g.GetComponent<BouncePizza>()) != null)
        {
            ((BouncePizza)c).mForwardForce = 10f;
            ((BouncePizza)c).mBounceForce = 5f;
            ((BouncePizza)c).mPayout = 1;
        }
    }

    // The lobster walks on a wire strung across the floors; the walker is a body of its own, with its skeleton.
    static GameObject Lobster()
    {
        GameObject g = Obstacle(Kind.Lobster, typeof(LobsterMovement));
        LobsterMovement mover = g.GetComponent<LobsterMovement>();
        GameObject lobster = Child(g, "Lobster");
        lobster.AddComponent<BoxCollider>().size = new Vector3(1.5f, 1f, 1f);
        Rigidbody body = lobster.AddComponent<Rigidbody>();
        body.useGravity = false;
        Set(mover, "mLobsterRigidbody", body);
        Set(mover, "mLobsterAnimation", lobster.AddComponent<SkeletonAnimation>());
        // Its step is scaled by the physics step: 100 is 2 units a second.
        Set(mover, "mSpeed", 100f);
        return g;
    }

    // A power-up drifts across the screen; a pizza that hits it hands the launcher its technology and takes it away.
    static GameObject PowerUp(Kind kind, Launcher.LauncherAugment augment)
    {
        GameObject g = Obstacle(kind, typeof(MoveForward), typeof(global::PowerUp), typeof(RemoveOnHit));
        g.GetComponent<global::PowerUp>().mPowerUp = augment;
        return g;
    }

    // An ink helper: a pizza that hits it gives the launcher two ink shots of its kind. It is a big
    // target, for it swims or flies by fits and starts.
    static GameObject InkHelper(Kind kind, Launcher.SecondaryFire fire, params Type[] movers)
    {
        GameObject g = Obstacle(kind, movers.Concat(new[] { typeof(SecondaryFire), typeof(RemoveOnHit) }).ToArray());
        g.GetComponent<SecondaryFire>().mSecondaryFire = fire;
        g.GetComponent<BoxCollider>().size = new Vector3(2.5f, 2.5f, 1f);
        return g;
    }

    // The zebra floats up from the bottom; a pizza through it starts the bonus stage.
    static GameObject Zebra()
    {
        GameObject g = Obstacle(Kind.Zebra, typeof(ZebraMovement), typeof(ZebraCollision));
        g.GetComponent<ZebraCollision>().mOffsetY = 1f;
        return g;
    }

    // A shot of ink: a ball that flies through things, gone after a while.
    static GameObject Ink(string name)
    {
        GameObject g = EngineLoop.NewPrefab(name);
        g.AddComponent<Rigidbody>();
        SphereCollider ball = g.AddComponent<SphereCollider>();
        ball.isTrigger = true;
        ball.radius = 0.5f;
        g.AddComponent<Ink>();
        g.AddComponent<DestroyAfterTime>().mDuration = 2f;
        return g;
    }

    // What covers the screen for a moment when a photo flashes or a water balloon bursts.
    static GameObject Blocker()
    {
        GameObject g = EngineLoop.NewPrefab("Blocker");
        g.AddComponent<Image>();
        g.AddComponent<ScreenOverlay>();
        return g;
    }

    // Something thrown from a window at the octopus, gone after a while.
    static GameObject Thrown(string name, Type part)
    {
        GameObject g = EngineLoop.NewPrefab(name);
        // The throw's force (3000 over one physics step) gives it 12 units a second.
        g.AddComponent<Rigidbody>().mass = 5f;
        g.AddComponent<SphereCollider>().radius = 0.4f;
        g.AddComponent(part);
        g.AddComponent<DestroyAfterTime>().mDuration = 3f;
        SceneFiller.Fill(g);
        return g;
    }

    // An enemy in a window: its part by type, its skeleton, and a trigger round the window (4 wide and high,
    // short of its neighbours' panes) that feels pizzas come by, provoking an attack unless one hits the
    // window, and takes ink.
    static GameObject Enemy(Window.EnemyType type, GameObject blocker)
    {
        Type part;
        switch (type)
        {
            case Window.EnemyType.FootballPlayer: part = typeof(FootballEnemy); break;
            case Window.EnemyType.Robot: part = typeof(RobotEnemy); break;
            case Window.EnemyType.RCKid: part = typeof(RCEnemy); break;
            case Window.EnemyType.Photographer: part = typeof(PhotographyEnemy); break;
            case Window.EnemyType.CrazyLady: part = typeof(CrazyLadyEnemy); break;
            case Window.EnemyType.Rat: part = typeof(RatEnemy); break;
            case Window.EnemyType.Nevel: part = typeof(NevelEnemy); break;
            default: part = typeof(AttackingEnemy); break;
        }
        GameObject g = EngineLoop.NewPrefab(type.ToString());
        BoxCollider box = g.AddComponent<BoxCollider>();
        box.size = new Vector3(4f, 4f, 1f);
        box.isTrigger = true;
        WindowEnemy enemy = (WindowEnemy)g.AddComponent(part);
        g.AddComponent<InkCollider>().mWindowPerson = enemy;
        enemy.mAnimation = Child(g, "mAnimation").AddComponent<SkeletonAnimation>();
        enemy.mAudioKey = type.ToString();
        enemy.mDefeatDelay = 5f;
        enemy.mDeliveryPayout = 10;
        Set(enemy, "mPizzaPayout", 5);
        if (enemy is FootballEnemy thrower)
        {
            thrower.mThrowSpot = Child(g, "mThrowSpot");
            thrower.mThrowSpot.transform.localPosition = new Vector3(0f, 0f, -1.5f);
            thrower.mFootball = type == Window.EnemyType.CrazyLady ? Thrown("WaterBalloon", typeof(WaterBalloon)) : Thrown("Football", typeof(Football));
            thrower.mAttackDelay = 4f;
        }
        if (enemy is PhotographyEnemy || enemy is CrazyLadyEnemy)
        {
            g.AddComponent<ScreenAttack>().mBlocker = blocker;
        }
        if (enemy is RCEnemy rc)
        {
            // The drone flies a loop in front of the window and stops the pizzas it meets.
            rc.mRcDrone = Child(g, "mRcDrone").AddComponent<RCDrone>();
            rc.mRcDrone.mAnimation = rc.mRcDrone.gameObject.AddComponent<SkeletonAnimation>();
            rc.mRcDrone.mCollider = rc.mRcDrone.gameObject.AddComponent<BoxCollider>();
            rc.mDronePositions = new[] { new Vector3(-1.5f, 1.5f, -1.5f), new Vector3(1.5f, 1.5f, -1.5f), new Vector3(0f, -1.5f, -1.5f) }
                .Select((p, i) => { GameObject stop = Child(g, "mDronePositions" + i); stop.transform.localPosition = p; return stop; }).ToArray();
            rc.mDroneSpeed = 3f;
            rc.mPayout = 5;
        }
        if (enemy is RobotEnemy robot)
        {
            robot.mLaserMaterial = new Material((Shader)null);
        }
        if (enemy is RatEnemy rat)
        {
            // It scratches away what comes within reach of its claws.
            rat.mDistanceToStratch = 2f;
            rat.mSlash = Child(g, "mSlash");
            rat.mSlash.SetActive(false);
            Set(rat, "mWait", 0.5f);
        }
        SceneFiller.Fill(g);
        return g;
    }
}
