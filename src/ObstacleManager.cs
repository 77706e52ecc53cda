/*
 * Runs a timed, weighted random spawner of pooled obstacles and power-ups for a level.
 * InstantiateObjects works in several steps. It takes the level's obstacle list, rescales
 * ink-helper weights and appends the unlocked power-ups. It then pre-instantiates a fixed pool for
 * each entry under one root object and builds a table of running chance totals. After that, Update
 * waits a random interval, rolls against that table and activates the first idle pooled object of
 * the chosen type. Start must run before InstantiateObjects, and DestoryObstacles must run before
 * instantiating again, because only it empties the pools dictionary and adding a type already
 * present throws.
 */
using UnityEngine;
using System.Collections.Generic;

public class ObstacleManager : MonoBehaviour
{
	/// <summary>
	/// Values 1 to 19 map to prefab slots 0 to 18 (value minus one). MachineGun and every later
	/// value is scaled by AddPowerupModifier, and Squid to Chicken are the ink helpers rescaled in
	/// ModifyInkHelpers. A rolled None or Count spawns nothing.
	/// </summary>
	public enum Obstacle { None, Pigeon, Balloon, RocketDog, Shark, Lobster, Squirrel, Chopper, Bees, 
		SuperHero, MachineGun, RPP, UltraMagnetic, FreeDessert, Pizzaplier, PizzaBomb, Squid, RainbowTrout, Chicken, Zebra, Count}
	
	//----------------------------------------------
	// PRIVATE SERIALIZABLE
	//----------------------------------------------
	[SerializeField]
	private GameObject	mPigeon;
	[SerializeField]
	private GameObject	mBallons;
	[SerializeField]
	private GameObject	mRocketDog;
	[SerializeField]
	private GameObject	mShark;
	[SerializeField]
	private GameObject	mLobster;
	[SerializeField]
	private GameObject	mChopper;
    [SerializeField]
    private GameObject mSquirrel;
	[SerializeField]
	private GameObject	mBees;
	[SerializeField]
	private GameObject	mSuperHero;
	[SerializeField]
	private GameObject	mMachineGun;
	[SerializeField]
	private GameObject	mRPP;
	[SerializeField]
	private GameObject	mMagnetic;
	[SerializeField]
	private GameObject	mPizzaplier;
	[SerializeField]
	private GameObject	mFreeDessert;
	[SerializeField]
	private GameObject	mPizzaBomb;
	[SerializeField]
	private GameObject	mSquid;
	[SerializeField]
	private GameObject	mTrout;
	[SerializeField]
	private GameObject	mZebra;
	[SerializeField]
	private GameObject	mChicken;

	//----------------------------------------------
	// PRIVATE
	//----------------------------------------------
	static private Vector3 WAITLOCATION = new Vector3(0f, -100f);	
	/// <summary>
	/// Filled by SetupPrefabList with 19 slots, Pigeon through Zebra, indexed by Obstacle value
	/// minus one.
	/// </summary>
	private GameObject[] mObstaclesPrefabs;
	/// <summary>
	/// One pool per type in the level list. A None entry keeps an array of nulls, and an object
	/// counts as free while its Active flag is false.
	/// </summary>
	private Dictionary<Obstacle, Obstacles.ActorObstacle[]> mMemoryPools;
	/// <summary>
	/// Maps each running chance total to the type whose weight ended at it; weights 5, 3 and 2 give
	/// keys 5, 8 and 10.
	/// </summary>
	private Dictionary<int, Obstacle> mChanceType;

	[SerializeField]
	private Vector2 mSpawnTimeLimits;
	[SerializeField]
	private ObstacleData[] mObstacleDataList;
	/// <summary>
	/// Root object that parents one child per type; destroyed in DestoryObstacles.
	/// </summary>
	private GameObject mPool;
	/// <summary>
	/// Base weight for each unlocked power-up before the borough scaling in
	/// ModifyListToIncludePowerups.
	/// </summary>
	[SerializeField]
	private float mPowerupSpawnChance;

	//----------------------------------------------
	// DERIVED
	//----------------------------------------------
	private float	mSpawnTime;
	/// <summary>
	/// Time.time of the last spawn attempt. It is set to 0 when spawning stops, so the first frame
	/// after reactivating passes the interval check at once.
	/// </summary>
	private float	mTime;
	private bool	mActive;
	
	//----------------------------------------------
	// METHODS
	//----------------------------------------------
	private void Start()
	{		
		// The prefab table and pools dictionary must exist before InstantiateObjects, and spawning
		// stays off until that call.
		SetupPrefabList();	
		mMemoryPools = new Dictionary<Obstacle, Obstacles.ActorObstacle[]>();
		mActive = false;
	}
	
	private void Update()
	{
		if(mActive)
		{
			// The timer resets on every attempt, whether or not an obstacle appears, so a full
			// pool or a None roll still uses up the interval.
			if(Time.time - mTime > mSpawnTime)
			{
				mTime = Time.time;
				ActivateObstacle();
				mSpawnTime = Random.Range(mSpawnTimeLimits.x, mSpawnTimeLimits.y);
			}
		}
	}

	/// <summary>
	/// InstantiateObjects overwrites both of these. A later SpawnTime still changes each next
	/// interval, but a later data list does not rebuild the pools or the chance table.
	/// </summary>
	public Vector2 SpawnTime
	{
		set{ mSpawnTimeLimits = value; }
	}
	
	public ObstacleData[] ObstacleDataList
	{
		set{ mObstacleDataList = value; }
	}

	public void ClearScreen()
	{		
		// Returns every pooled object, idle or not, to the wait spot; null slots come from None
		// entries.
		foreach(KeyValuePair<Obstacle, Obstacles.ActorObstacle[]> each in mMemoryPools)
		{
			for( int i = 0; i < each.Value.Length; ++i )
			{
				if(each.Value[i] != null)
				{			
					ReturnObstacle(each.Value[i]);
				}
			}
		}
	}

	public void InstantiateObjects(LevelNode i_level)
	{
		mObstacleDataList = i_level.ObstacleData;
		mSpawnTimeLimits = i_level.SpawnTimes;

		// Ink-helper weights are only rescaled when the modifier differs from 1.
		if(WorldManager.Instance.UnlockManager.InkHelperModifier != 1f)
			ModifyInkHelpers();
		// Both steps copy into new arrays, so the level's own ObstacleData array is never written
		// to.
		ModifyListToIncludePowerups();

		mPool = new GameObject();
		mPool.name = "Obstacle_Pool";		
		int chanceCountTotal = 0;

		if (mChanceType != null) mChanceType.Clear();
		mChanceType = new Dictionary<int , Obstacle>(mObstacleDataList.Length);
		
		for(int i = 0; i < mObstacleDataList.Length; ++i)
		{
			// A None entry gets an array too, left all null, so its weight becomes a share of
			// rolls that spawn nothing.
			Obstacles.ActorObstacle[] memoryPool = new Obstacles.ActorObstacle[mObstacleDataList[i].NumberInPool];

			GameObject poolObj = new GameObject();
			poolObj.name = mObstacleDataList[i].Type.ToString();
			poolObj.transform.parent = mPool.transform;

			if(mObstacleDataList[i].Type != Obstacle.None)
			{
				for(int j = 0; j < mObstacleDataList[i].NumberInPool; ++j)
				{					
					// Shark (4) uses prefab slot 3.
					int index = ((int)mObstacleDataList[i].Type) - 1;
					// Instances start parked at WAITLOCATION, the same spot ReturnObstacle uses.
					GameObject obstacleObject = Instantiate(mObstaclesPrefabs[index], WAITLOCATION, Quaternion.identity);					
					Obstacles.ActorObstacle obstacleScript = obstacleObject.GetComponent<Obstacles.ActorObstacle>();	
					// Names come out as type plus index, such as Pigeon0 and Pigeon1.
					obstacleScript.name= mObstacleDataList[i].Type.ToString() + j;					
									
					obstacleScript.transform.parent = poolObj.transform;					
					obstacleScript.Active = false;
					memoryPool[j] = obstacleScript;	
				}
			}

			// Weights are added after the power-up modifier. A zero weight after the first entry
			// repeats the previous total, and Add throws on that duplicate key.
			chanceCountTotal += AddPowerupModifier(mObstacleDataList[i].SpawnChance, mObstacleDataList[i].Type);
			mChanceType.Add(chanceCountTotal, mObstacleDataList[i].Type);
			mMemoryPools.Add(mObstacleDataList[i].Type, memoryPool);
		}
		
		// The timer starts now, so the first spawn comes one full random interval after
		// instantiation.
		mTime = Time.time;
		mSpawnTime = Random.Range(mSpawnTimeLimits.x, mSpawnTimeLimits.y);
		mActive = true;
	}
	
	/// <summary>
	/// Freeing only clears Active and moves the object, after which FindFirstUnactive can hand it
	/// out again.
	/// </summary>
	public void ReturnObstacle(Obstacles.ActorObstacle i_obstacle)
	{
		i_obstacle.Active = false;
		i_obstacle.transform.position = WAITLOCATION;
	}
	
	public void SetActive(bool i_value)
	{
		mActive = i_value;
		if(!mActive)
		{
			mTime = 0;
		}
	}
	
	/// <summary>
	/// Stops spawning, destroys each pooled instance and the root, then empties the pools so the
	/// same types can be added again. InstantiateObjects replaces the chance table.
	/// </summary>
	public void DestoryObstacles()
	{		
		mActive = false;
		mTime = 0;

		foreach(KeyValuePair<Obstacle, Obstacles.ActorObstacle[]> each in mMemoryPools)
		{
			for( int i = 0; i < each.Value.Length; ++i )
			{
				if(each.Value[i] != null)
				{			
					Destroy(each.Value[i].gameObject);
				}
			}
		}

		mMemoryPools.Clear();
		Destroy(mPool);
	}

	private void SetupPrefabList()
	{
		// Slots are assigned out of declaration order, but each matches its Obstacle value minus
		// one; Chopper (7) goes in slot 6.
		mObstaclesPrefabs = new GameObject[19];
		
		mObstaclesPrefabs[0] = mPigeon;
		mObstaclesPrefabs[1] = mBallons;	
		mObstaclesPrefabs[2] = mRocketDog;
		mObstaclesPrefabs[3] = mShark;
		mObstaclesPrefabs[4] = mLobster;
		mObstaclesPrefabs[6] = mChopper;
		mObstaclesPrefabs[5] = mSquirrel; 
		mObstaclesPrefabs[7] = mBees;

		mObstaclesPrefabs[8] = mSuperHero;
		mObstaclesPrefabs[9] = mMachineGun;
		mObstaclesPrefabs[11] = mMagnetic;
		mObstaclesPrefabs[13] = mPizzaplier;
		mObstaclesPrefabs[14] = mPizzaBomb;
		mObstaclesPrefabs[12] = mFreeDessert;
		mObstaclesPrefabs[10] = mRPP;

		mObstaclesPrefabs[15] = mSquid;
		mObstaclesPrefabs[16] = mTrout;
		mObstaclesPrefabs[18] = mZebra;
		mObstaclesPrefabs[17] = mChicken;
	}

	private void ModifyInkHelpers()
	{
		ObstacleData[] modifiedData = new ObstacleData[mObstacleDataList.Length];

		for(int i = 0; i < mObstacleDataList.Length; ++i)
		{
			// ObstacleData is a struct, so this copies the entry and later edits leave the
			// incoming array alone.
			modifiedData[i] = mObstacleDataList[i];
			// Values 16 to 18 are Squid, RainbowTrout and Chicken. The product is truncated, so
			// weight 5 with modifier 1.5 gives 7.
			if((int)mObstacleDataList[i].Type >= 16 && (int)mObstacleDataList[i].Type < 19)
			{
				modifiedData[i].SpawnChance = (int)((float)mObstacleDataList[i].SpawnChance * WorldManager.Instance.UnlockManager.InkHelperModifier);
				Debug.Log("---- Ink Helper Mod Type: " + modifiedData[i].Type + " New Spawn: "+modifiedData[i].SpawnChance);
			}
		}
		mObstacleDataList = modifiedData;
	}

	private void ModifyListToIncludePowerups()
	{
		List<ObstacleData> powerUpsToAdd = new List<ObstacleData>();

		bool[] powerUpsUnlocked = WorldManager.Instance.UnlockManager.UnlockedPowerUps;
		for(int i = 0; i < powerUpsUnlocked.Length; ++i)
		{
			if(powerUpsUnlocked[i])
			{
				ObstacleData newData;
				// Flag i maps to the type i places after MachineGun; flag 2 gives UltraMagnetic.
				newData.Type = (Obstacle)(i + (int)Obstacle.MachineGun);
				// Weight grows with the borough: base 1.5 in borough index 2 gives (int)(1.5 × 6)
				// = 9.
				newData.SpawnChance =(int)(mPowerupSpawnChance * ((WorldManager.Instance.mBoroughManager.BoroughIndex + 1) * 2f));
				// With a pool of one, at most one of each power-up is out at a time.
				newData.NumberInPool = 1;
				powerUpsToAdd.Add(newData);
				Debug.Log("---- Adding Powerup : " + (Obstacle)(i + (int)Obstacle.MachineGun) +" to obstacles ----");
			}
		}

		if(powerUpsToAdd.Count > 0)
		{
			ObstacleData[] newList = new ObstacleData[mObstacleDataList.Length + powerUpsToAdd.Count];
			// Level entries keep their positions and power-ups follow, so power-ups hold the top
			// of the chance range.
			mObstacleDataList.CopyTo(newList, 0); 

			int powerUpIndex = 0;
			for(int j = mObstacleDataList.Length; j < mObstacleDataList.Length + powerUpsToAdd.Count; j++)
			{
				newList[j] = powerUpsToAdd[powerUpIndex];
				powerUpIndex++;
			}
			mObstacleDataList = newList;
		}
	}

	private int AddPowerupModifier(int i_spawnRate, Obstacle i_type)
	{
		// Every type from MachineGun on is scaled, which includes the ink helpers and Zebra. The
		// result is truncated.
		if((int)i_type >= (int)Obstacle.MachineGun)		
			return (int)((float)i_spawnRate * WorldManager.Instance.UnlockManager.PowerupModifier);

		return i_spawnRate;
	}

	/// <summary>
	/// Spawns the first ink helper found in the chance table outside the timer. Returns false when
	/// the level has none or ink spawning is off, and true even if its pool has no idle object.
	/// </summary>
	public bool ForceInkSpawn()
	{
		Obstacle type = Obstacle.None;
		foreach(KeyValuePair<int , Obstacle> each in mChanceType)
		{
			if(each.Value == Obstacle.Chicken || each.Value == Obstacle.RainbowTrout || each.Value == Obstacle.Squid)
			{
				type = each.Value;
				break;
			}
		}

		if(type == Obstacle.None)
			return false;

		if(!WorldManager.Instance.mTutorialManager.mCanSpawnInk)
			return false;
		
		ActivateObstacle(type);

		return true;
	}

	private void ActivateObstacle(Obstacle i_forceType = Obstacle.None)
	{
		Obstacle type = Obstacle.None;
		if(i_forceType == Obstacle.None)
		{
			// A roll landing in a None share, or a roll from an empty table, ends the attempt with
			// no spawn.
			int roll = GenerateNumberInChanceRange();
			type = GetTypeFromNumber(roll);
			if(type == Obstacle.None || type == Obstacle.Count)
				return;
		}
		else
		{
			type = i_forceType;
		}

		// Rolled and forced types both come from the chance table, which was built alongside the
		// pools, so the key is present.
		Obstacles.ActorObstacle[] memoryPool = mMemoryPools[type];
		Obstacles.ActorObstacle obstacle = FindFirstUnactive(memoryPool);
		
		// When all instances are busy the attempt is dropped, so pool size caps how many of a type
		// are out at once.
		if(obstacle == null)
			return;
		
		// Objects carrying SecondaryFire need the tutorial manager's ink flag and show the ink
		// tutorial once. mForceSpawnInk is cleared on each one that passes.
		if(obstacle.gameObject.GetComponent<SecondaryFire>() != null)
		{	
			if(!WorldManager.Instance.mTutorialManager.mCanSpawnInk)
				return;

			if(!WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Ink))
			{
				WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Ink);
			}
			WorldManager.Instance.mTutorialManager.mForceSpawnInk = false;
		}
		else if(obstacle.gameObject.GetComponent<PowerUp>() != null)
		{
			if(!WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Powerup))
			{
				WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Powerup);
			}
		}

		obstacle.Spawn();
		ParticleSystem theParticleSystem = obstacle.gameObject.GetComponent<ParticleSystem> ();
		if(theParticleSystem != null)
		{
            theParticleSystem.Play();
		}
		// Marked after Spawn, so FindFirstUnactive skips it until ReturnObstacle.
		obstacle.Active = true;
	}
	
	private Obstacles.ActorObstacle FindFirstUnactive(Obstacles.ActorObstacle[] i_list)
	{
		for(int i = 0; i < i_list.Length; ++i)
		{
			if(i_list[i].Active == false)
				return i_list[i];
		}
		
		return null;
	}

	/// <summary>
	/// With totals 5, 8 and 10, rolls 0 to 5 give the first type, 6 to 8 the second and 9 to 10 the
	/// third. Entries are read as ascending, in the order they were added. An entry whose total did
	/// not rise, such as a leading zero weight, is skipped.
	/// </summary>
	private Obstacle GetTypeFromNumber(int i_num)
	{
		int previousTotal = 0;

		foreach(KeyValuePair<int , Obstacle> each in mChanceType)
		{
			int chanceTotal = each.Key;
			if(chanceTotal > previousTotal && i_num <= chanceTotal)			
				return each.Value;
			
			previousTotal = chanceTotal;
		}
		return Obstacle.None;
	}
	
	private int GenerateNumberInChanceRange()
	{
		int min = 0, max = 0;

		foreach(KeyValuePair<int , Obstacle> each in mChanceType)
		{
			int chanceTotal = each.Key;
			if(chanceTotal > max)	
				max = chanceTotal;
		}

		// Integer Random.Range excludes its upper bound, so max + 1 makes the roll run from 0 to
		// max inclusive. An empty table yields 0.
		return Random.Range(min, max + 1);
	}

	[System.Serializable]
	public struct ObstacleData
	{
		public Obstacle Type;
		public int 		SpawnChance;
		public int		NumberInPool;
	}
}
