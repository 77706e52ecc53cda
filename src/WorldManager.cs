/*
 * Scene-level hub holding inspector references to managers, scene objects and shared tuning
 * values, reached through the lazily found Instance. Awake unloads build scene 0 and initialises
 * the save/load system. Start additively loads scene 2, sets up platform services and the unlock,
 * splat, UI, store and tutorial managers, then starts the game flow state machine. Last, it
 * applies the saved audio mute settings. Static properties carry gravity values and the level data
 * passed between states.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class WorldManager : MonoBehaviour 
{
	public enum Scene
	{
		World = 0,
		Garage,
		Gameplay,
		None
	}

	public LightDimmer mMainDirectionalLight;

	public int mMaxPizzaSplats;

	public string BuildVersion;
	
	//State Machine
	public GameflowStateMachine mGameFlowStateMachine;

	//Managers
	public UserInterfaceManager mUIManager;
	public LevelManager         mLevelManager;
	public BoroughManager 		mBoroughManager;
	public ObstacleManager		mObstacleManager;
	public AscentManager		mAscentManager;
	public CurrencyManager		mCurrencyManager;
	public StoreManager			mStoreManager;
	public TruckManager			mTruckManager;
	public OctopieManager		mOctopusManager;
	public TutorialManager		mTutorialManager;
	public ExperienceManager	mExperienceManager;

	private static WorldManager sInstance = null;

	//Scenes
	public GameObject mMainMenuScene;
	public GameObject mWorldMapScene;
	public GameObject mGarageScene;
	public GameObject mGameplayScene;

	//MainMenu.unity
	public GameObject mMainMenuOctopus;
	public Transform mMainMenuCameraPosition;

	//WorldMap.unity
	public NavFollower 	mWorldMapNavFollower;
	public PathFinder 	mWorldMapPathFinder;
	public Transform 	mWorldMapCameraPosition;	
	public Transform 	mWorldMapCameraPositionZoomIn;
	public Vector3	 	mWorldMapBoroughOnePosition;

	//Garage.unity
	public Animator mGarageOctopusAnimator;
	public GameObject mGarageLift;
	public GameObject mGarageOctopus;
	public GameObject mGarageCameraPositions;
	public GameObject mGarageOctopusCameraPositions;
	public GameObject mGarageTalkBubble;
	public TruckInteractable mTruckInteractable;

	//Gameplay.unity - World
	public Animation			mGameplayAnimator;
	public ParticleSystem[]		mGameplayFireWorks;
	public Octopus				mGameplayOctopus;
	public Launcher				mGameplayLauncher;
	public GameObject 			mGameplayZerbaParty;
	public GameObject			mGameplayGameObjects;
	public GameObject			mGameplayTruckContainer;
	public GameObject			mGameplayTruck;
	public GameObject			mGameplayScissorLift;
	public GameObject			mGameplaySlingShotPlatform;
	public GameObject			mPlusScore;
	public GameObject[]			mGameplayFireworksLocations;
	public Transform			mGameplayFireLocation;
	public Texture[]			mGameplayPizzaSplatTextures;

	//LoadSaveData
	public SaveLoadManager mSaveLoadManager;

	private UnlockManager mUnlockManager;
	/// <summary>
	/// Static, so the same LevelSendData stays reachable from any state until something assigns a
	/// new one.
	/// </summary>
	private static LevelSendData sLevelSendData = new LevelSendData();

	public Canvas mUICanvas;
	
	public UnlockManager UnlockManager
	{ 
		get{ return mUnlockManager; }
	}

	/// <summary>
	/// The first access searches for a root object named "Managers" with a child "WorldManager" and
	/// caches that component; if that hierarchy is not loaded, the lookup fails.
	/// </summary>
	public static WorldManager Instance
	{
		get
		{
			if( sInstance == null )
			{
				GameObject worldManager = GameObject.Find("Managers").transform.Find( "WorldManager" ).gameObject;
				sInstance = worldManager.GetComponent<WorldManager>();
			}
			
			return sInstance;
		}
	}
	
	public static LevelSendData LevelSendData
	{
		get
		{
			return sLevelSendData;
		}
		set
		{
			sLevelSendData = value;
		}
	}

	/// <summary>
	/// Shared and writable by any caller; FallGravity has no setter and stays -8.
	/// </summary>
	private static float mNormalGravity = -9.8f;
	public static float Gravity 
	{
		get 
		{ 
			return mNormalGravity; 
		}
		set 
		{
			mNormalGravity = value;
		}
	}

	private static float mFallGravity = -8f;
	public static float FallGravity 
	{
		get 
		{ 
			return mFallGravity; 
		}
	}

	void Awake()
	{
		SceneManager.UnloadScene( 0 );
		// Done in Awake so save data is ready before the Start methods of objects loaded with this
		// one, such as TutorialManager, read it.
		SaveLoadManager.Instance.Initialize();
	}

	void Start () 
	{
		// Additive mode keeps this scene's managers alive alongside the loaded scene.
		SceneManager.LoadScene( 2, LoadSceneMode.Additive );
	
		UpsightWrapper.AppStart();
		PlatformCore.InitializeCore();

		mUnlockManager         = new UnlockManager();

		PizzaSplashManager.Instance( mMaxPizzaSplats );
		PizzaSplashManager.Instance( 25 ).SetTextures( mGameplayPizzaSplatTextures );

		// Links the GoToState listener before the state machine starts, so state-change signals
		// sent from then on reach JumpToState.
		mUIManager.OnEnter();
		mStoreManager.Initialize();
		mUIManager.mTutorial.Initialize();

		mGameFlowStateMachine.StartStateMachine();

		// Runs after the UI is linked because it sets the main menu option toggles.
		LoadAudioSaves();
	}

	void Update()
	{
		 PlatformCore.UpdateCore();
    }

	/// <summary>
	/// Gets a unit direction by pointing a temporary object from start at destination; (0,0,0) to
	/// (0,0,5) gives (0,0,1). The temporary object is destroyed afterwards.
	/// </summary>
	public static Vector3 CalculateForward(Vector3 start, Vector3 destination)
	{
		GameObject copy = new GameObject();
		copy.transform.position = start;
		copy.transform.LookAt(destination);
		Vector3 forward = copy.transform.forward;
		Destroy( copy );

		return forward;	
	}

	/// <summary>
	/// Resuming notifies the wrapper; pausing broadcasts "AppPause" to signal listeners instead.
	/// </summary>
	public void OnApplicationPause( bool pause )
    {
        if( !pause )
        {
            UpsightWrapper.AppResume();
        }
        else
        {
            Signal.Send ( "AppPause" );
        }
    }
	
	private float GetUIScale()
	{
		// Uses only the x scale of the canvas.
		return mUICanvas.GetComponent<RectTransform>().localScale.x;
	}

	void LoadAudioSaves()
	{
		SaveLoadManager.SaveLoadFile file = SaveLoadManager.Instance.GetSaveLoadFile();

		SaveLoadManager.SaveLoadRecord recMusic = file.GetSaveLoadRecord("music", true);
		bool musicMute = recMusic.GetSaveLoadField("musicToggle", true).Boolean;
		MusicManager.Instance.Mute = musicMute;

		SaveLoadManager.SaveLoadRecord recSFX = file.GetSaveLoadRecord("sfx", true);
		bool sfxMute = recSFX.GetSaveLoadField("sfxToggle", true).Boolean;
		AudioManager.Instance.MuteAll(sfxMute);
		OctopieVOManager.Instance.Mute = sfxMute;
		AmbientAudioManager.Instance.Mute = sfxMute;


		// Stored values mean muted, so the toggles receive the negation; a saved true shows the
		// toggle off.
		mUIManager.mMainMenu.Options.SetToogleMusic( !musicMute );
		mUIManager.mMainMenu.Options.SetToogleSFX( !sfxMute );
	}
}
