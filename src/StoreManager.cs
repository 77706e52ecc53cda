/*
 * Holds truck-part and hat prices and level thresholds set in the inspector, and tracks which of
 * them, and which boroughs, the player's level has opened. Initialize copies the inspector structs
 * into two dictionaries keyed by the unlock enums, then marks everything already reachable at the
 * current level. After that, calling NewUnlock with a new level unlocks and reports whatever it
 * newly reached. The cost and experience lookups read the same dictionaries, so none of them work
 * before Initialize.
 */
using UnityEngine;
using System.Collections.Generic;

public class StoreManager : MonoBehaviour
{
	//----------------------------------------------
	// STRUCTS
	//----------------------------------------------
	[System.Serializable]
	public struct Unlockable
	{
		/// <summary>
		/// Level needed before this truck set unlocks, compared with the level in NewUnlockTruck
		/// and EnoughExp.
		/// </summary>
		public int Experience;
		public int Body;
		public int Bumper;
		public int Roof;
		/// <summary>
		/// GetCostUnlock prices the Sign slot from this field.
		/// </summary>
		public int SlingShot;
		public int Tire;

		/// <summary>
		/// At runtime this flag changes only in the dictionary copy.
		/// </summary>
		public bool Unlocked;
	}
	
	[System.Serializable]
	public struct Item
	{
		public int Price;
		/// <summary>
		/// A level threshold, compared with the level in NewUnlockHat and EnoughExp.
		/// </summary>
		public int Exp;
		public bool Unlocked;
	}

	//----------------------------------------------
	// PUBLIC
	//----------------------------------------------
	public Dictionary <UnlockManager.TruckUnlockables, Unlockable> mUnlocksDic;

	/// <summary>
	/// AssignUnlockDic copies these into mUnlocksDic. Because they are structs, later unlock
	/// changes land only in the dictionary copies.
	/// </summary>
	public Unlockable mBase;
	public Unlockable mCowboy;
	public Unlockable mDino;
	public Unlockable mTimeMachine;
	public Unlockable mDisco;
	public Unlockable mHippy;
	public Unlockable mSubmarine;
	public Unlockable mSpace;

	public Dictionary <UnlockManager.OctopusUnlockables, Item> mHatPrices;

	//Hats
	public Item mHatBase;
	/// <summary>
	/// AssignHatPrices copies these into mHatPrices. Field names do not all match their keys;
	/// mHatPunch goes under WahooPunch.
	/// </summary>
	public Item mHatPunch;
	public Item mHatSpace;
	public Item mHatMagnet;
	public Item mHatPirate;
	public Item mHatNinja;
	public Item mHatChef;
	public Item mHatCrown;
	public Item mHatLazer;
	public Item mHatCowbody;
	public Item mHatFootball;

	//----------------------------------------------
	// METHODS
	//----------------------------------------------
	private void Start()
	{
		
	}

	/// <summary>
	/// Rebuilding the dictionaries resets every Unlocked flag to its inspector value. The catch-up
	/// NewUnlock then reopens everything at or below the current level, and its list is discarded.
	/// </summary>
	public void Initialize()
	{
		AssignUnlockDic();
		AssignHatPrices();

		object[] dummy = null;
		NewUnlock(ref dummy, WorldManager.Instance.mExperienceManager.Level);
	}

	public void ResetStore()
	{
		// Clears only keys from Cowboy up to Count in enum order. Keys before Cowboy keep their
		// flag, and boroughs are not touched.
		for(UnlockManager.TruckUnlockables index = UnlockManager.TruckUnlockables.Cowboy; index < UnlockManager.TruckUnlockables.Count; ++index)
		{
			// Unlockable is a struct, so the entry is copied, changed and written back; assigning
			// to a field of the indexer result would not compile.
			Unlockable un = mUnlocksDic[index];
			un.Unlocked = false;
			mUnlocksDic[index] = un;
		}
		for(UnlockManager.OctopusUnlockables index = UnlockManager.OctopusUnlockables.Cowboy; index < UnlockManager.OctopusUnlockables.Count; ++index)
		{
            Item itm = mHatPrices[index];
            itm.Unlocked = false;
            mHatPrices[index] = itm;
		}
	}

	/// <summary>
	/// Hats, then truck sets, then boroughs go into one list, so the result mixes
	/// OctopusUnlockables, TruckUnlockables and BoroughNode values in that order. Returns true when
	/// any of the three found something.
	/// </summary>
	public bool NewUnlock(ref object[] o_objects, int i_level)
	{
		bool retVal = false;

		List<object> objects = new List<object>();
		if(NewUnlockHat(ref objects, i_level))
			retVal = true;

		if(NewUnlockTruck(ref objects, i_level))
			retVal = true;

		if(NewUnlockTown(ref objects, i_level))
			retVal = true;
		
		o_objects = objects.ToArray();
		return retVal;
	}
	
	public bool CanAfford(int i_cash, UnlockManager.OctopusUnlockables i_item)
	{
		int cost = GetCostHat(i_item);
		// Equal cash is enough: cash 100 against a price of 100 returns true.
		if(i_cash < cost)
			return false;

		return true;
	}

	public bool CanAfford(int i_cash, UnlockManager.TruckUnlockables i_item, UnlockManager.TruckUnlockSlots i_slot)
	{
		int cost = GetCostUnlock(i_item, i_slot);
		if(i_cash < cost)
			return false;

		return true;
	}

	public bool EnoughExp(int i_level, UnlockManager.OctopusUnlockables i_item)
	{
		int cost = GetExpCostHat(i_item);
		if(i_level < cost)
			return false;

		return true;
	}

	public bool EnoughExp(int i_level, UnlockManager.TruckUnlockables i_item)
	{
		int cost = GetExpCostUnlock(i_item);
		if(i_level < cost)
			return false;

		return true;
	}

	public int GetCostHat(UnlockManager.OctopusUnlockables i_hat)
	{
		// There is no key check here, so a hat missing from the dictionary throws, unlike the
		// truck lookups.
		return mHatPrices[i_hat].Price;
	}

	public int GetExpCostHat(UnlockManager.OctopusUnlockables i_hat)
	{
		return mHatPrices[i_hat].Exp;
	}

	public int GetCostUnlock(UnlockManager.TruckUnlockables i_unlock, UnlockManager.TruckUnlockSlots i_slot)
	{
		int theCost = 0;

		// A truck key missing from the dictionary costs 0, so CanAfford and EnoughExp return true
		// for it.
		if(!mUnlocksDic.ContainsKey(i_unlock))
		{
			Debug.Log("Current Unlock: " + i_unlock+ " is not in dictionary");
			return theCost;
		}

		switch(i_slot)
		{
		case UnlockManager.TruckUnlockSlots.Body:
			theCost = mUnlocksDic[i_unlock].Body;
			break;
		case UnlockManager.TruckUnlockSlots.Bumbers:
			theCost = mUnlocksDic[i_unlock].Bumper;
			break;
		case UnlockManager.TruckUnlockSlots.Roof:
			theCost = mUnlocksDic[i_unlock].Roof;
			break;
		// Any slot not listed costs 0.
		case UnlockManager.TruckUnlockSlots.Sign:
			theCost = mUnlocksDic[i_unlock].SlingShot;
			break;
		case UnlockManager.TruckUnlockSlots.Tires:
			theCost = mUnlocksDic[i_unlock].Tire;
			break;
		}

		return theCost;
	}

	public int GetExpCostUnlock(UnlockManager.TruckUnlockables i_unlock)
	{
		if(!mUnlocksDic.ContainsKey(i_unlock))
		{
			Debug.Log("Current Unlock: " + i_unlock+ " is not in dictionary");
			return 0;
		}

		return mUnlocksDic[i_unlock].Experience;
	}

	private bool NewUnlockTown(ref List<object> o_objects, int i_level)
	{
		int currentLevel = i_level;
		bool retVal = false;

		// Starts at index 1, so borough 0 is never unlocked here. Each locked borough whose
		// condition passes for the level is flagged, which means it is reported only once.
		for(int i = 1; i < WorldManager.Instance.mBoroughManager.Count; ++i)
		{
			BoroughNode node = WorldManager.Instance.mBoroughManager.BoroughByIndex(i);
			if(node.Unlocked == false && node.CheckUnlockCondition(currentLevel))
			{
				o_objects.Add(node);
				node.Unlocked = true;
				if(!retVal)	retVal = true;
			}
		}
		return retVal;
	}

	/** Makes a call down the unlock dictionary and adds all new unlocks to the passed list 
		to create a display exciting objects message
	*/
	private bool NewUnlockTruck(ref List<object> o_objects, int i_level)
	{
		int currentLevel = i_level;
		bool retVal = false;
		
		// Assumes each enum value below Count is a key, as AssignUnlockDic adds them; a missing
		// one makes the indexer throw.
		for(int i = 0; i < (int)UnlockManager.TruckUnlockables.Count; ++i)
		{
			UnlockManager.TruckUnlockables key = (UnlockManager.TruckUnlockables)i;
			if(mUnlocksDic[key].Unlocked == false)
			{
				// The threshold is inclusive: Experience 3 unlocks at level 3.
				if(mUnlocksDic[key].Experience <= currentLevel)
				{
					Unlockable val =  mUnlocksDic[key];
					val.Unlocked = true;
					mUnlocksDic[key] = val;

					o_objects.Add(key);
					if(!retVal)	retVal = true;
				}
			}
		}
		return retVal;
	}

	private bool NewUnlockHat(ref List<object> o_objects, int i_level)
	{
		int currentLevel = i_level;
		bool retVal = false;
		
		// Same walk over OctopusUnlockables; once flagged, a hat is not reported again.
		for(int i = 0; i < (int)UnlockManager.OctopusUnlockables.Count; ++i)
		{
			UnlockManager.OctopusUnlockables key = (UnlockManager.OctopusUnlockables)i;
			if(mHatPrices[key].Unlocked == false)
			{
				if(mHatPrices[key].Exp <= currentLevel)
				{
					Item val =  mHatPrices[key];
					val.Unlocked = true;
					mHatPrices[key] = val;
					
					o_objects.Add(key);
					if(!retVal)	retVal = true;
				}
			}
		}
		return retVal;
	}
	
	private void AssignUnlockDic()
	{
		// Capacity equals the enum count, and Add throws if a key appears twice.
		mUnlocksDic = new Dictionary<UnlockManager.TruckUnlockables, Unlockable>((int)UnlockManager.TruckUnlockables.Count);
		mUnlocksDic.Add(UnlockManager.TruckUnlockables.Base, mBase);
		mUnlocksDic.Add(UnlockManager.TruckUnlockables.Cowboy, mCowboy);
		mUnlocksDic.Add(UnlockManager.TruckUnlockables.TimeMachine, mTimeMachine);
		mUnlocksDic.Add(UnlockManager.TruckUnlockables.Disco, mDisco);
		mUnlocksDic.Add(UnlockManager.TruckUnlockables.Dino, mDino);
		mUnlocksDic.Add(UnlockManager.TruckUnlockables.Hippy, mHippy);
		mUnlocksDic.Add(UnlockManager.TruckUnlockables.Submarine, mSubmarine);
		mUnlocksDic.Add(UnlockManager.TruckUnlockables.Space, mSpace);
	}

	private void AssignHatPrices()
	{		
		mHatPrices = new Dictionary<UnlockManager.OctopusUnlockables, Item>((int)UnlockManager.OctopusUnlockables.Count);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Base, mHatBase);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Pirate, mHatPirate);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Ninja, mHatNinja);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Football, mHatFootball);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Magnet, mHatMagnet);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Crown, mHatCrown);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Chef, mHatChef);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.LazerScope, mHatLazer);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Space, mHatSpace);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.Cowboy, mHatCowbody);
		mHatPrices.Add(UnlockManager.OctopusUnlockables.WahooPunch, mHatPunch);
	}
}
