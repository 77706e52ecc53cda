// The gameplay scene's objects and the prefabs that a level is built from, in their plainest working form.
// The building stands at the origin, its windows facing -z; the truck, lift and octopus stand in front of
// it. Floors are FloorHeight high; the octopus stands 1.5 below the middle of the floor it faces, as the
// lift puts it (AscentManager.RepositionCalculations).
using System;
using System.Linq;
using System.Reflection;
using UnityEngine;
using static GameStart;

public static class LevelScene
{
    const float FloorHeight = 4f;
    const int Boroughs = 5;
    static readonly Vector3 OctopusStart = new Vector3(0f, 0.5f, -13f);
    // The plane that the octopus falls in after it hits the building (OctopusColliderWithFloor puts it there).
    const float PegPlane = -7.2f;

    /// <summary>Builds the gameplay objects that WorldManager reads, before the walk fills what is left.</summary>
    public static void Build(WorldManager world)
    {
        GameObject scene = Child(world.gameObject, "mGameplayScene");
        world.mGameplayScene = scene;
        world.mGameplayGameObjects = Child(scene, "mGameplayGameObjects");
        world.mGameplayTruckContainer = Child(world.mGameplayGameObjects, "mGameplayTruckContainer");
        world.mGameplayTruck = Child(world.mGameplayTruckContainer, "mGameplayTruck");
        world.mGameplayTruck.transform.position = new Vector3(0f, 0f, OctopusStart.z);
        Truck(world.mGameplayTruck);
        world.mGameplayScissorLift = Child(world.mGameplayTruck, "mGameplayScissorLift");
        world.mGameplayScissorLift.AddComponent<Animation>();
        world.mGameplaySlingShotPlatform = Child(world.mGameplayTruck, "mGameplaySlingShotPlatform");
        world.mGameplayOctopus = Octopus(scene);
        world.mGameplayFireLocation = Child(scene, "mGameplayFireLocation").transform;
        world.mGameplayFireLocation.position = OctopusStart + Vector3.up * 1.5f;
        world.mGameplayLauncher = Launcher(world.mGameplayGameObjects, world.mGameplayOctopus);
        // The street: what the flying octopus falls to when it misses the building.
        GameObject ground = Child(scene, "Ground");
        ground.tag = "Ground";
        ground.transform.position = new Vector3(0f, -0.5f, 0f);
        ground.AddComponent<BoxCollider>().size = new Vector3(100f, 1f, 100f);
        world.mPlusScore = EngineLoop.NewPrefab("PlusScore");
        Set(world.mPlusScore.AddComponent<PlusScore>(), "mTextMesh", world.mPlusScore.AddComponent<TextMesh>());
        // Pizza splats on the walls: a pool of them, each drawn by a mesh.
        world.mMaxPizzaSplats = 25;
        ((GameObject)Resources.Load("Prefabs/PizzaSplash", typeof(GameObject))).AddComponent<MeshRenderer>();

        LevelManager level = Child(world.gameObject, "mLevelManager").AddComponent<LevelManager>();
        world.mLevelManager = level;
        GameObject patron = Person("Patron", typeof(PayingPatron));
        PayingPatron paying = patron.GetComponent<PayingPatron>();
        paying.mDuration = 10f;
        paying.mNeededPizzas = 1;
        paying.mDeliveryPayout = 10;
        paying.mAudioKey = global::Window.PatronType.Diva.ToString();
        GameObject enemy = Person("Enemy", typeof(WindowEnemy));
        level.mGroundFloor = Enumerable.Range(0, Boroughs).Select(i => Floor("GroundFloor" + i, 3, patron, enemy)).ToArray();
        level.mFloors = Enumerable.Range(0, Boroughs).Select(i => Floor("Floor" + i, 3, patron, enemy)).ToArray();
        level.mRoofs = Enumerable.Range(0, Boroughs).Select(i => Floor("Roof" + i, 3, patron, enemy)).ToArray();
    }

    /// <summary>Gives the gameplay objects the engine parts their code reads, after the walk.</summary>
    public static void Furnish(WorldManager world)
    {
        // Seen only while their moment comes: the ink items, the celebration, the plinko octopus.
        Octopus octopus = world.mGameplayOctopus;
        foreach (GameObject g in new[] { octopus.mTrout, octopus.mSquid, octopus.mChicken, octopus.mAnimatorOctopusCelebrate.gameObject,
            octopus.mOctopusPlinko.gameObject, world.mGameplayLauncher.mInkAmmoActive.gameObject })
        {
            g.SetActive(false);
        }

        // The HUD's three faces of missed customers, and the icon that flies to each.
        HUD hud = world.mUIManager.mHUD;
        hud.gameObject.AddComponent<RectTransform>().sizeDelta = new Vector2(Screen.width, Screen.height);
        Set(hud, "mImagesMissedCustomers", Enumerable.Range(0, 3).Select(i => Child(hud.gameObject, "mImagesMissedCustomers" + i).AddComponent<UnityEngine.UI.Image>()).ToArray());
        Set(hud, "mMissedIcons", Enumerable.Range(0, 3).Select(i => Child(hud.gameObject, "mMissedIcons" + i).AddComponent<MissedCustomerIcon>()).ToArray());
        // The pause button is part of the gameplay panel, which the pause menu hides.
        hud.ButtonPause.transform.SetParent(hud.transform.Find("mGameplay"), false);

        // The end screen's own experience bar (the walk lent it the map panel's, hidden by then): a
        // milestone for each of the borough's four levels, filling 100 experience a second.
        PanelEndScreen end = world.mUIManager.mGameplayEndScreen;
        ProgressBar bar = Child(end.gameObject, "mProgressbar").AddComponent<ProgressBar>();
        Set(bar, "mMilesStones", Enumerable.Range(0, 4).Select(i => Child(bar.gameObject, "mMilesStones" + i).AddComponent<MileStone>()).ToArray());
        Set(bar, "mAddRate", 100f);
        SceneFiller.Fill(bar.gameObject);
        Set(end, "mProgressbar", bar);
    }

    // A truck (the gameplay's, the garage's): GameStart gives it its part slots and each slot its models;
    // the tires are one of its own.
    internal static TruckEquipManager Truck(GameObject truck)
    {
        TruckEquipManager parts = truck.AddComponent<TruckEquipManager>();
        Set(parts, "mTires", Child(truck, "mTires").AddComponent<TruckSlot>());
        return parts;
    }

    static OctopusAnimationEvents Events(string start, string end)
    {
        OctopusAnimationEvents events = ScriptableObject.CreateInstance<OctopusAnimationEvents>();
        events.mStartEvent = start;
        events.mEndEvent = end;
        return events;
    }

    // The octopus: its slingshot body (whose look-around before each rise ends with "AnimationDone"), the
    // climb onto the truck that the intro plays (ending the same way), its flying body (which readies its
    // box as the building comes within 2 ahead, and turns to the peg board when it hits a floor), the
    // falling body of the peg board (the start gives it a ball and a rigidbody) and the celebration,
    // whose dance ends with "AnimationDone".
    static Octopus Octopus(GameObject scene)
    {
        GameObject g = Child(scene, "mGameplayOctopus");
        g.transform.position = OctopusStart;
        Octopus octopus = g.AddComponent<Octopus>();
        octopus.mOctopusSlingshot = Child(g, "mOctopusSlingshot");
        octopus.mAnimatorOctopusSlingShot = octopus.mOctopusSlingshot.AddComponent<Animator>();
        octopus.mAnimatorOctopusSlingShot.StateBehaviours["LookAnimation"] = new[] { Events(null, "AnimationDone") }.ToList<StateMachineBehaviour>();
        GameObject climb = Child(g, "mAnimatorOctopusClimb");
        octopus.mAnimatorOctopusClimb = climb.AddComponent<Animator>();
        octopus.mAnimatorOctopusClimb.Behaviours.Add(Events(null, "AnimationDone"));
        climb.SetActive(false);
        octopus.mOctopusFly = Child(g, "mOctopusFly");
        octopus.mOctopusFly.AddComponent<BoxCollider>().enabled = false;
        octopus.mAnimatorOctopusFly = octopus.mOctopusFly.AddComponent<Animation>();
        OctopusColliderWithFloor hit = octopus.mOctopusFly.AddComponent<OctopusColliderWithFloor>();
        hit.mOctopus = octopus;
        hit.mDistance = 2f;
        octopus.mOctopusFly.SetActive(false);
        octopus.mOctopusPlinko = Child(g, "mOctopusPlinko").AddComponent<OctopusCollisionWithGround>();
        // It falls at most 6 a second, a peg it lands on kicks it 3 aside, a tilt steers it, and below 1 it is down.
        Set(octopus.mOctopusPlinko, "mMaxDownwardVelocity", 6f);
        Set(octopus.mOctopusPlinko, "mEndDistance", 1f);
        Set(octopus.mOctopusPlinko, "mBouncePow", 3f);
        Set(octopus.mOctopusPlinko, "mBounceAng", 30f);
        Set(octopus.mOctopusPlinko, "mMovementMultiplyer", 10f);
        octopus.mAnimatorOctopusCelebrate = Child(g, "mAnimatorOctopusCelebrate").AddComponent<Animator>();
        octopus.mAnimatorOctopusCelebrate.Behaviours.Add(Events(null, "AnimationDone"));
        return octopus;
    }

    // The slingshot: it throws from the octopus's hand, draws the arc, and turns as the finger moves.
    static Launcher Launcher(GameObject parent, Octopus octopus)
    {
        Launcher launcher = Child(parent, "mGameplayLauncher").AddComponent<Launcher>();
        launcher.mOctopus = octopus;
        launcher.mOctopieAnimation = octopus.mAnimatorOctopusSlingShot;
        launcher.mFireFromJoint = Child(octopus.mOctopusSlingshot, "mFireFromJoint").transform;
        launcher.mFireFromJoint.localPosition = Vector3.up * 1.5f;
        // The arc line and the reticle at its end, each drawn with a material of its own.
        launcher.mLineRenderer = Child(parent, "mLineRenderer").AddComponent<LineRenderer>();
        launcher.mLineRendererEffects = launcher.mLineRenderer.gameObject.AddComponent<LineRendererEffects>();
        launcher.mLineRendererEffects.mLauncher = launcher;
        int lines = Enum.GetValues(typeof(LineRendererEffects.LineType)).Length;
        Set(launcher.mLineRendererEffects, "mLineRenderer", launcher.mLineRenderer);
        Set(launcher.mLineRendererEffects, "mTexturesLine", Enumerable.Range(0, lines).Select(i => new Texture2D(1, 1)).ToArray<Texture>());
        Set(launcher.mLineRendererEffects, "mTexturesReticle", Enumerable.Range(0, lines).Select(i => new Texture2D(1, 1)).ToArray<Texture>());
        launcher.mAimerRet = Child(parent, "mAimerRet");
        launcher.mAimerRet.AddComponent<SpriteRenderer>().sharedMaterial = new Material((Material)null);
        launcher.mHoldPizzaPrefab = EngineLoop.NewPrefab("HoldPizza");
        GameObject pizza = EngineLoop.NewPrefab("Pizza");
        pizza.AddComponent<Rigidbody>();
        launcher.mPizza = pizza.AddComponent<Pizza>();
        launcher.mPizza.mSphereCollider = pizza.AddComponent<SphereCollider>();
        launcher.mPizza.mSphereCollider.radius = 0.3f;
        SceneFiller.Fill(pizza);
        Set(launcher, "mDeltaMovement", 20f);
        Set(launcher, "mPizzaSizeModifer", 1f);
        Set(launcher, "mSlingShotRotationRate", 5f);
        Set(launcher, "mBallisticRotationRate", 10f);
        Set(launcher, "mNormalDist", 5.73f);
        Set(launcher, "mPulledDist", 7f);
        return launcher;
    }

    // Someone who comes to a window: the window's code takes their skeleton and their WindowPerson part.
    static GameObject Person(string name, Type part)
    {
        GameObject person = EngineLoop.NewPrefab(name);
        WindowPerson who = (WindowPerson)person.AddComponent(part);
        who.mAnimation = Child(person, "mAnimation").AddComponent<SkeletonAnimation>();
        SceneFiller.Fill(person);
        return person;
    }

    // A floor: a trigger box the size of the floor (found by the aim's ray casts), and one layout whose
    // facade stops pizzas, with its windows in front of it.
    static GameObject Floor(string name, int windows, GameObject patron, GameObject enemy)
    {
        GameObject floor = EngineLoop.NewPrefab(name);
        BoxCollider box = floor.AddComponent<BoxCollider>();
        box.size = new Vector3(12f, FloorHeight, 4f);
        box.isTrigger = true;
        Floor part = floor.AddComponent<Floor>();
        GameObject layout = Child(floor, "mFloorModels0");
        BoxCollider facade = layout.AddComponent<BoxCollider>();
        facade.size = new Vector3(12f, FloorHeight, 1f);
        facade.center = new Vector3(0f, 0f, -1.5f);
        FloorModel model = layout.AddComponent<FloorModel>();
        Set(model, "mWindows", Enumerable.Range(0, windows).Select(i => Window(layout, i, patron, enemy)).ToArray());
        part.mFloorModels = new[] { model };
        part.mStaticWindows = Child(floor, "mStaticWindows");
        part.mStaticWindows.SetActive(false);
        // The peg board in front of the floor, in the plane that the octopus falls in: a row of pegs under
        // the windows on even floors, between them on odd ones.
        part.mPlinko = Child(floor, "mPlinko").AddComponent<PlinkoSetup>();
        part.mPlinko.transform.localPosition = new Vector3(0f, 0f, PegPlane);
        part.mPlinko.mSet1 = Pegs(part.mPlinko.gameObject, "mSet1", -4f, 0f, 4f);
        part.mPlinko.mSet2 = Pegs(part.mPlinko.gameObject, "mSet2", -6f, -2f, 2f, 6f);
        SceneFiller.Fill(floor);
        return floor;
    }

    // One set of pegs (balls, each a PlinkoCollider) and the walls at the board's sides; hidden until the
    // floor takes it.
    static PlinkoSet Pegs(GameObject board, string name, params float[] xs)
    {
        PlinkoSet set = Child(board, name).AddComponent<PlinkoSet>();
        set.mObjects = xs.Select(x =>
        {
            GameObject peg = Child(set.gameObject, "Peg");
            peg.transform.localPosition = new Vector3(x, -1f, 0f);
            peg.AddComponent<SphereCollider>().radius = 0.3f;
            return peg.AddComponent<PlinkoCollider>();
        }).ToArray();
        set.mBounds = new[] { -7.5f, 7.5f }.Select(x =>
        {
            GameObject wall = Child(set.gameObject, "mBounds");
            wall.transform.localPosition = new Vector3(x, 0f, 0f);
            wall.AddComponent<BoxCollider>().size = new Vector3(1f, FloorHeight, 1f);
            return wall;
        }).ToArray();
        set.gameObject.SetActive(false);
        return set;
    }

    // A window: its pane (a collider that takes a splat) and, open, the opening that takes the pizza.
    static Window Window(GameObject layout, int index, GameObject patron, GameObject enemy)
    {
        GameObject g = Child(layout, "Window" + index);
        g.transform.localPosition = new Vector3(-4f + 4f * index, 0f, -2.5f);
        Vector3 size = new Vector3(2.4f, 2.4f, 1f);
        g.AddComponent<BoxCollider>().size = size;
        Window window = g.AddComponent<Window>();
        window.mWindowOpen = Child(g, "mWindowOpen");
        window.mWindowOpen.AddComponent<BoxCollider>().size = size;
        window.mWindowOpen.AddComponent<WindowOpening>().mWindow = window;
        window.mWindowOpen.SetActive(false);
        window.mACUnit = Child(g, "mACUnit");
        window.mACUnit.SetActive(false);
        // The tip that the floor shows in one window for the fall: a box in the plane the octopus falls in.
        window.mCube = Child(g, "mCube").AddComponent<Money>();
        window.mCube.transform.localPosition = new Vector3(0f, 0f, PegPlane - g.transform.localPosition.z);
        BoxCollider tip = window.mCube.gameObject.AddComponent<BoxCollider>();
        tip.size = size;
        tip.isTrigger = true;
        window.mCube.gameObject.SetActive(false);
        window.mPatronSlot = Child(g, "mPatronSlot");
        window.mAnimation = Child(g, "mAnimation").AddComponent<SkeletonAnimation>();
        window.mEnemyAnimation = Child(g, "mEnemyAnimation").AddComponent<SkeletonAnimation>();
        window.mEnemyAnimation.gameObject.SetActive(false);
        window.mPatrons = Enumerable.Repeat(patron, (int)global::Window.PatronType.Count).ToArray();
        window.mEnemies = Enumerable.Repeat(enemy, (int)global::Window.EnemyType.Count - 1).ToArray();
        return window;
    }
}
