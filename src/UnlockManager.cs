/*
 * Keeps the player's cosmetic unlocks for the truck and the octopus, turns the equipped octopus
 * wearable into gameplay modifiers, and grants power-ups for completed truck themes. Truck parts
 * sit in a theme-by-slot grid, and a theme is complete when all five of its slots are unlocked.
 * GetCompletedThemes reads that grid to set the theme and power-up flags. Both Unlock overloads
 * save every time, while Equip saves unless told not to. The constructor runs LoadUnlockData and
 * then GetCompletedThemes, because theme and power-up flags are not written by SaveUnlockData and
 * must be rebuilt from the part grid.
 */
using UnityEngine;
using System.Collections.Generic;

public class UnlockManager
{
	/// <summary>
	/// Each theme is a row of mTruckUnlocks and a slot of mUnlockedThemes, and ToString of each
	/// member names its save record.
	/// </summary>
	public enum TruckUnlockables
	{
		Base = 0,
		Cowboy,
		TimeMachine,
		Disco,
		Hippy,
		Dino,
		Submarine,
		Space,
		/// <summary>
		/// Count is not a theme; it sizes the arrays and ends every loop over themes.
		/// </summary>
		Count
	}

	/// <summary>
	/// The five slots make up a full set; a theme needs all of them for CheckCompletedTheme to
	/// pass.
	/// </summary>
	public enum TruckUnlockSlots
	{
		Body = 0,
		Bumbers,
		Roof,
		Sign,
		Tires,
		Count
	}

	/// <summary>
	/// Eleven wearables, each with one flag in mOctopusUnlocks; Equip decides which of them change
	/// gameplay.
	/// </summary>
	public enum OctopusUnlockables
	{
		Base = 0,
		Cowboy,
		Ninja,
		Football,
		Magnet,
		Chef,
		LazerScope,
		Crown,
		WahooPunch,
		Space,
		Pirate,
		Count
	}

	/// <summary>
	/// Only one slot exists, so the octopus has a single equipped wearable rather than a per-slot
	/// array.
	/// </summary>
	public enum OctopusUnlockSlots
	{
		hat = 0,
		Count
	}

	/// <summary>
	/// Indexed [theme, slot], for example [(int)Space, (int)Roof] for the Space roof.
	/// </summary>
	bool [,]	mTruckUnlocks;
	bool [] 	mOctopusUnlocks;

	/// <summary>
	/// Marks themes whose power-up was already granted, so GetCompletedThemes rewards each theme
	/// once.
	/// </summary>
	bool [] 	mUnlockedThemes;
	bool [] 	mUnlockedPowerups;

	/// <summary>
	/// Holds one theme per slot, so a truck can mix themes, such as a Disco body with Cowboy tires.
	/// </summary>
	TruckUnlockables [] 	mTruckEquipped;
	OctopusUnlockables		mOctupusEquipped;

	/// <summary>
	/// Delivery bonus is this wearable multiplier plus the sci-fi parts bonus, e.g. 1.5 + 0.2 × 3 =
	/// 2.1 for the Pirate with three Space parts.
	/// </summary>
	float	mOcotpusDeliveryCashMod = 1.0f;

	/// <summary>
	/// Cached as mSciFiPartsModValue times mSciFiPartsUnlocked and rebuilt whenever the count
	/// changes, so these three fields must stay in step.
	/// </summary>
	float 	mSciFiPartsMod = 0;
	float	mSciFiPartsModValue = 0.2f;
	/// <summary>
	/// Unlock raises this only on a first Space unlock, so through Unlock it reaches at most 5,
	/// which gives a bonus of 1.0.
	/// </summary>
	int 	mSciFiPartsUnlocked = 0;

	/// <summary>
	/// These start at neutral values, and Equip resets them to the same values before applying a
	/// wearable's effect.
	/// </summary>
	float	mTipsCashMod = 1.0f;
	float 	mPowerupMod = 1.0f;
	float 	mEnemySpawnMod = 1.0f;
	float	mPatronSpawnMod = 1.0f;
	float	mAimAssistMod = 0.0f;
	float	mRechargeRate = 1.0f;
	float 	mDisableTimer = 0.0f;
	float	mInkHelperSpawnMod = 1.0f;

	Window.EnemyType 			mChangeToPatron;
	LineRendererEffects.LineType 	mArcLineType;

	/// <summary>
	/// For example, the Base wearable with two Space parts gives 1.0 + 0.4 = 1.4.
	/// </summary>
	public float DeliveryModifier
	{
		get{ return mOcotpusDeliveryCashMod + mSciFiPartsMod; }
	}

	public float TipModifier
	{
		get{ return mTipsCashMod; }
	}

	public float PowerupModifier
	{
		get{ return mPowerupMod; }
	}

	public float EnemyModifier
	{
		get{ return mEnemySpawnMod; }
	}

	public float PatronModifier
	{
		get{ return mPatronSpawnMod; }
	}

	public float AimAssistModifier
	{
		get{ return mAimAssistMod; }
	}

	public float RechargeRate
	{
		get{ return mRechargeRate; }
	}

	public float DisableTimer
	{
		get{ return mDisableTimer; }
	}

	public float InkHelperModifier
	{
		get{ return mInkHelperSpawnMod; }
	}

	public Window.EnemyType EnemyToPatron
	{
		get{ return mChangeToPatron; }
	}

	public LineRendererEffects.LineType LineType
	{
		get{ return mArcLineType; }
	}

	/// <summary>
	/// Returns the internal array itself, so callers see later grants, and any write by a caller
	/// changes this manager's state.
	/// </summary>
	public bool[] UnlockedPowerUps
	{
		get{ return mUnlockedPowerups; }
	}

	/// <summary>
	/// Loads saved unlocks, then recomputes theme rewards without dialogs so existing completions
	/// grant their power-ups silently.
	/// </summary>
	public UnlockManager( )
	{
		mTruckUnlocks = new bool[ (int)TruckUnlockables.Count, (int)TruckUnlockSlots.Count ];
		mOctopusUnlocks = new bool[ (int)OctopusUnlockables.Count ];

		mUnlockedThemes = new bool[ (int)TruckUnlockables.Count ];
		// Indices here are assigned in GetCompletedThemes, one power-up per completed theme.
		mUnlockedPowerups = new bool[ 6 ];

		// New array elements default to 0, which is Base, so every slot starts with the Base part
		// equipped until the load runs.
		mTruckEquipped = new TruckUnlockables[ (int)TruckUnlockSlots.Count ];
		mOctupusEquipped = OctopusUnlockables.Base;

		//base octopus wearable is unlocked and equipped
		mOctopusUnlocks[ (int)OctopusUnlockables.Base ] = true;

		// LoadUnlockData must come first, since GetCompletedThemes derives rewards from the loaded
		// part grid.
		LoadUnlockData();
		GetCompletedThemes();
	}

	/// <summary>
	/// Passing TruckUnlockSlots.Count indexes past the array and throws.
	/// </summary>
	public TruckUnlockables TruckEquipped( TruckUnlockSlots i_slot )
	{
		return mTruckEquipped[(int)i_slot];
	}
	
	public OctopusUnlockables OctopusEquipped()
	{
		return mOctupusEquipped;
	}

	public bool IsUnlocked( TruckUnlockables truckUnlockable, TruckUnlockSlots truckSlot )
	{
		return mTruckUnlocks[(int)truckUnlockable, (int)truckSlot];
	}
	
	public bool IsUnlocked( OctopusUnlockables octopusUnlockable )
	{
		return mOctopusUnlocks[(int)octopusUnlockable];
	}

	public bool IsEquipped( TruckUnlockables truckUnlockable, TruckUnlockSlots truckSlot )
	{
		// Equality is checked per slot, so a theme can be equipped in one slot and not in another.
		return mTruckEquipped[ (int)truckSlot ] == truckUnlockable;
	}
	
	public bool IsEquipped( OctopusUnlockables octopusUnlockable )
	{
		return mOctupusEquipped == octopusUnlockable;
	}

	/// <summary>
	/// Returns how many slots of the theme are still locked, so 0 means the full set.
	/// </summary>
	public int FullSet( TruckUnlockables i_theme )
	{
		int countMissing = 0;

		// Counts every slot with no early exit; for example, a theme with only Body and Roof
		// unlocked returns 3.
		for( TruckUnlockSlots slot = TruckUnlockSlots.Body; slot < TruckUnlockSlots.Count; ++slot )
		{
			if( mTruckUnlocks[(int)i_theme,(int)slot] == false )
			{
				++countMissing;
			}
		}

		return countMissing;
	}

	/// <summary>
	/// Sets every flag in memory only; nothing here calls SaveUnlockData or changes the sci-fi
	/// count.
	/// </summary>
	public void UnlockAll()
	{
		for( TruckUnlockSlots slot = TruckUnlockSlots.Body; slot < TruckUnlockSlots.Count; ++slot )
		{
			for( TruckUnlockables i = TruckUnlockables.Base; i < TruckUnlockables.Count; ++i )
			{
				mTruckUnlocks[(int)i, (int)slot] = true;
			}
		}

		for( OctopusUnlockables i = OctopusUnlockables.Base; i < OctopusUnlockables.Count; ++i )
		{
			mOctopusUnlocks[(int)i] = true;
		}

		for( int i = 0; i < mUnlockedPowerups.Length; ++i )
		{
			mUnlockedPowerups[i] = true;
		}

		for( int i = 0; i < mUnlockedThemes.Length; ++i )
		{
			mUnlockedThemes[i] = true;
		}
	}

	/// <summary>
	/// Clears only unlock flags; equipped choices and wearable modifiers are left as they are.
	/// </summary>
	public void LockAll()
	{
		for( TruckUnlockSlots slot = TruckUnlockSlots.Body; slot < TruckUnlockSlots.Count; ++slot )
		{
			for( TruckUnlockables i = TruckUnlockables.Base; i < TruckUnlockables.Count; ++i )
			{
				mTruckUnlocks[(int)i, (int)slot] = false;
			}
		}
		
		for( OctopusUnlockables i = OctopusUnlockables.Base; i < OctopusUnlockables.Count; ++i )
		{
			mOctopusUnlocks[(int)i] = false;
		}

		for( int i = 0; i < mUnlockedPowerups.Length; ++i )
		{
			mUnlockedPowerups[i] = false;
		}

		for( int i = 0; i < mUnlockedThemes.Length; ++i )
		{
			mUnlockedThemes[i] = false;
		}

		// The sci-fi counter and its delivery bonus are reset together.
		mSciFiPartsUnlocked = 0;
		mSciFiPartsMod = 0;
	}

	/// <summary>
	/// Logs the purchase to analytics before the duplicate check, so repeat unlocks are reported
	/// too.
	/// </summary>
	public void Unlock( TruckUnlockables truckUnlockable, TruckUnlockSlots truckSlot )
	{
		Dictionary< string, string > data = new Dictionary< string, string > ();
		data.Add( BririRen.mSuiteName + ".ItemPurchasedName", truckUnlockable.ToString() + "-" + truckSlot.ToString() );
		
		BririRen.CallOmniture( "Item Purchased", data );
		
		// A repeat unlock only logs a warning and still goes on to set the flag, check themes and
		// save.
		if( mTruckUnlocks[(int)truckUnlockable, (int)truckSlot] )
		{
			Debug.LogWarning( "Trying to unlock already unlocked object " + truckUnlockable );
		}
		else
		{
			// Space parts count toward the delivery bonus only on their first unlock, so a
			// duplicate cannot raise it.
			if( truckUnlockable == TruckUnlockables.Space )
			{
				++mSciFiPartsUnlocked;
				mSciFiPartsMod = mSciFiPartsModValue * mSciFiPartsUnlocked;
			}
		}

		// The flag has to be set before GetCompletedThemes runs, or the theme completed by this
		// part would not be seen.
		mTruckUnlocks[(int)truckUnlockable, (int)truckSlot] = true;

		// Passing true shows the reward dialog for a theme completed by this unlock.
		GetCompletedThemes( true );

		// Saving last stores the new flag together with any updated sci-fi count.
		SaveUnlockData();
	}

	public void Unlock( OctopusUnlockables octopusUnlockable )
	{
		Dictionary< string, string > data = new Dictionary< string, string > ();
		data.Add( BririRen.mSuiteName + ".ItemPurchasedName", octopusUnlockable.ToString() );
		
		BririRen.CallOmniture( "Item Purchased", data );

		// This is only a warning; the flag is set and saved either way.
		if( mOctopusUnlocks[(int)octopusUnlockable] )
		{
			Debug.LogWarning( "Trying to unlock already unlocked object " + octopusUnlockable );
		}

		mOctopusUnlocks[(int)octopusUnlockable] = true;

		SaveUnlockData();
	}

	/// <summary>
	/// Sets Base in all five slots plus the Base wearable, without saving.
	/// </summary>
	public void UnlockBase()
	{
		for( TruckUnlockSlots i = TruckUnlockSlots.Body; i < TruckUnlockSlots.Count; ++i )
		{
			mTruckUnlocks[(int)TruckUnlockables.Base, (int)i] = true;
		}

		mOctopusUnlocks[(int)OctopusUnlockables.Base] = true;
	}

	/// <summary>
	/// Returns false and leaves the slot unchanged if the part is locked; LoadUnlockData passes
	/// shouldSave false so the load does not write back to disk.
	/// </summary>
	public bool Equip( TruckUnlockables truckUnlockable, TruckUnlockSlots truckSlot, bool shouldSave = true )
	{
		if( mTruckUnlocks[(int)truckUnlockable, (int)truckSlot] == true )
		{
			mTruckEquipped[(int)truckSlot] = truckUnlockable;

			if( shouldSave )
			{
				SaveUnlockData();
			}

			return true;
		}

		return false;
	}

	//for octopus its an override not merge
	public bool Equip( OctopusUnlockables octopusUnlockable, bool shouldSave = true )
	{
		if( mOctopusUnlocks[(int)octopusUnlockable] == true )
		{
			// The field is updated before the effects are applied, so OctopusEquipped reports the
			// new wearable even while the switch runs.
			mOctupusEquipped = octopusUnlockable;

			// Writes directly to the launcher, so equipping needs WorldManager and its launcher to
			// be available, including during the load in the constructor.
			WorldManager.Instance.mGameplayLauncher.PizzaSizeModifier = 1.0f;
			// Every modifier is reset before the switch, so a previous wearable's effect does not
			// carry over; equipping Magnet after Cowboy, for example, puts aim assist back to 0.
			mOcotpusDeliveryCashMod = 1.0f;
			mTipsCashMod = 1.0f;
			mEnemySpawnMod = 1.0f;
			mPatronSpawnMod = 1.0f;
			mAimAssistMod = 0.0f;
			mPowerupMod = 1.0f;
			mRechargeRate = 1.0f;
			mDisableTimer = 0.0f;
			mInkHelperSpawnMod = 1.0f;
			mChangeToPatron = Window.EnemyType.None;
			mArcLineType = LineRendererEffects.LineType.Base;

			// Each case changes one or two values on top of the neutral baseline, plus the arc
			// line type.
			switch( octopusUnlockable )
			{
				case OctopusUnlockables.Chef:
				WorldManager.Instance.mGameplayLauncher.PizzaSizeModifier = 2.0f;
				mArcLineType = LineRendererEffects.LineType.Chef;
				break;
			case OctopusUnlockables.Cowboy:
				mAimAssistMod = 0.5f;
				mArcLineType = LineRendererEffects.LineType.Sherif;
				break;
			case OctopusUnlockables.Crown:
				mPatronSpawnMod = 2.0f;
				mArcLineType = LineRendererEffects.LineType.Crown;
				break;
			case OctopusUnlockables.Football:
				mChangeToPatron = Window.EnemyType.FootballPlayer;
				mArcLineType = LineRendererEffects.LineType.Football;
				break;
			case OctopusUnlockables.Magnet:
				mPowerupMod = 2.0f;
				mArcLineType = LineRendererEffects.LineType.Magnet;
				break;
			case OctopusUnlockables.Ninja:
				mDisableTimer = 5.0f;
				mArcLineType = LineRendererEffects.LineType.Ninja;
				break;
			case OctopusUnlockables.Pirate:
				mOcotpusDeliveryCashMod = 1.50f;
				mArcLineType = LineRendererEffects.LineType.Pirate;
				break;
			case OctopusUnlockables.WahooPunch:
				mInkHelperSpawnMod = 3.0f;
				mArcLineType = LineRendererEffects.LineType.Punch;
				break;
			// Wearables without a case here, such as Base, keep all neutral values.
			case OctopusUnlockables.Space:
				mChangeToPatron = Window.EnemyType.Wizard;
				mArcLineType = LineRendererEffects.LineType.Space;
				break;
			case OctopusUnlockables.LazerScope:
				mArcLineType = LineRendererEffects.LineType.Lazer;
				mAimAssistMod = 1.0f;
				break;
			}

			if( shouldSave )
			{
				SaveUnlockData();
			}

			return true;
		}
		
		return false;
	}

	/// <summary>
	/// Each completed theme unlocks a single power-up once; the theme flag stops the reward and its
	/// dialog from repeating.
	/// </summary>
	void GetCompletedThemes( bool i_dialog = false )
	{
		// Theme-to-power-up mapping: Cowboy 0, Dino 1, Hippy 2, Submarine 3, TimeMachine 4, Disco
		// 5; Base and Space grant nothing.
		if( !mUnlockedThemes[ (int)TruckUnlockables.Hippy ] && CheckCompletedTheme( TruckUnlockables.Hippy ) == true )
		{
			mUnlockedThemes[ (int)TruckUnlockables.Hippy ] = true;
			mUnlockedPowerups[ 2 ] = true;

			if( i_dialog )
			{
				WorldManager.Instance.mUIManager.mUnlockBox.SetUnlockPowerup( ObstacleManager.Obstacle.UltraMagnetic );
			}
		}

		if( !mUnlockedThemes[ (int)TruckUnlockables.Dino ] && CheckCompletedTheme( TruckUnlockables.Dino ) == true )
		{
			mUnlockedThemes[ (int)TruckUnlockables.Dino ] = true;
			mUnlockedPowerups[ 1 ] = true;

			if( i_dialog )
			{
				WorldManager.Instance.mUIManager.mUnlockBox.SetUnlockPowerup( ObstacleManager.Obstacle.RPP );
			}
		}

		if( !mUnlockedThemes[ (int)TruckUnlockables.TimeMachine ] && CheckCompletedTheme( TruckUnlockables.TimeMachine ) == true )
		{
			mUnlockedThemes[ (int)TruckUnlockables.TimeMachine ] = true;
			mUnlockedPowerups[ 4 ] = true;

			if( i_dialog )
			{
				WorldManager.Instance.mUIManager.mUnlockBox.SetUnlockPowerup( ObstacleManager.Obstacle.Pizzaplier );
			}
		}

		if( !mUnlockedThemes[ (int)TruckUnlockables.Cowboy ] && CheckCompletedTheme( TruckUnlockables.Cowboy ) == true )
		{
			mUnlockedThemes[ (int)TruckUnlockables.Cowboy ] = true;
			mUnlockedPowerups[ 0 ] = true;

			if( i_dialog )
			{
				WorldManager.Instance.mUIManager.mUnlockBox.SetUnlockPowerup( ObstacleManager.Obstacle.MachineGun );
			}
		}

		if( !mUnlockedThemes[ (int)TruckUnlockables.Disco ] && CheckCompletedTheme( TruckUnlockables.Disco ) == true )
		{
			mUnlockedThemes[ (int)TruckUnlockables.Disco ] = true;
			mUnlockedPowerups[ 5 ] = true;

			if( i_dialog )
			{
				WorldManager.Instance.mUIManager.mUnlockBox.SetUnlockPowerup( ObstacleManager.Obstacle.PizzaBomb );
			}
		}
		
		if( !mUnlockedThemes[ (int)TruckUnlockables.Submarine ] && CheckCompletedTheme( TruckUnlockables.Submarine ) == true )
		{
			mUnlockedThemes[ (int)TruckUnlockables.Submarine ] = true;
			mUnlockedPowerups[ 3 ] = true;

			if( i_dialog )
			{
				WorldManager.Instance.mUIManager.mUnlockBox.SetUnlockPowerup( ObstacleManager.Obstacle.FreeDessert );
			}
		}
	}

	/// <summary>
	/// Because of the theme-flag test in GetCompletedThemes, this runs only for themes not yet
	/// rewarded, and it logs each time it finds a full set.
	/// </summary>
	bool CheckCompletedTheme( TruckUnlockables i_theme )
	{
		bool completed = true;

		int themeIndex = (int)i_theme;
		for( TruckUnlockSlots slot = TruckUnlockSlots.Body; slot < TruckUnlockSlots.Count; ++slot )
		{
			// Any one locked slot makes the theme incomplete; the loop keeps going, but the result
			// cannot change back.
			if( mTruckUnlocks[ themeIndex, (int)slot ] == false )
			{
				completed = false;
			}
		}

		if( completed )
		{
			Debug.Log( "---- Theme: " + i_theme.ToString() + " Fully Unlocked ----" );
		}

		return completed;
	}

	/// <summary>
	/// Records are keyed by enum names, so renaming or reordering enum members changes or
	/// invalidates saved data.
	/// </summary>
	void SaveUnlockData()
	{
		// Each GetSaveLoadField call passes true, matching the note that the entry is made to
		// exist before it is written.
		SaveLoadManager.SaveLoadFile file = SaveLoadManager.Instance.GetSaveLoadFile();
		
		for( int i = 0; i < (int)TruckUnlockables.Count; i++ )
		{
			for (int j = 0; j < (int)TruckUnlockSlots.Count; j++)
			{
				// One record per theme, named by the theme, with one boolean field per slot name.
				SaveLoadManager.SaveLoadRecord rec = file.GetSaveLoadRecord(((TruckUnlockables)i).ToString(), true);
				//make sure the entry exists
				SaveLoadManager.SaveLoadField f = rec.GetSaveLoadField(((TruckUnlockSlots)j).ToString(), true);
				f.Boolean = mTruckUnlocks[i,j];
			}
		}

		// Equipped parts are stored by slot index strings "0" to "4" as theme integers, so
		// reordering either enum changes what loads.
		SaveLoadManager.SaveLoadRecord recTruckEquipped = file.GetSaveLoadRecord("TruckEquipped", true);
		for( int i = 0; i < mTruckEquipped.Length; ++i )
		{
			recTruckEquipped.GetSaveLoadField(i.ToString(), true).Integer = (int)mTruckEquipped[i];
		}


		// Only the count is stored; the bonus is rebuilt from it on load.
		SaveLoadManager.SaveLoadRecord recSciFi = file.GetSaveLoadRecord("SciFiUnlocked", true);
		recSciFi.GetSaveLoadField("SciFiUnlocked", true).Integer = mSciFiPartsUnlocked;

		SaveLoadManager.SaveLoadRecord recOctopusUnlocked = file.GetSaveLoadRecord("OctopusUnlocked", true);
		for( int i = 0; i < (int)OctopusUnlockables.Count; ++i )
		{
			recOctopusUnlocked.GetSaveLoadField(((OctopusUnlockables)i).ToString(), true).Boolean = mOctopusUnlocks[i];
		}

		SaveLoadManager.SaveLoadRecord recOctopusEquipped = file.GetSaveLoadRecord("OctopusEquipped", true);
		recOctopusEquipped.GetSaveLoadField("OctopusWearable", true).Integer = (int)mOctupusEquipped;

		// The file is written to disk on every save, that is, on every unlock and on each Equip
		// called with shouldSave.
		SaveLoadManager.Instance.WriteSaveFileToDisk();
	}

	void LoadUnlockData()
	{
		SaveLoadManager.SaveLoadFile file = SaveLoadManager.Instance.GetSaveLoadFile();

		for( int i = 0; i < (int)TruckUnlockables.Count; i++ )
		{
			for (int j = 0; j < (int)TruckUnlockSlots.Count; j++)
			{
				SaveLoadManager.SaveLoadRecord rec = file.GetSaveLoadRecord(((TruckUnlockables)i).ToString(), true);
				// Field names must match SaveUnlockData exactly, or these flags are read from
				// separate entries.
				mTruckUnlocks[i,j] = rec.GetSaveLoadField(((TruckUnlockSlots)j).ToString(), true).Boolean;
			}
		}

		SaveLoadManager.SaveLoadRecord recTruckEquipped = file.GetSaveLoadRecord("TruckEquipped", true);
		for( int i = 0; i < mTruckEquipped.Length; ++i )
		{
			// Equip refuses a locked part, so a saved choice that is no longer unlocked leaves
			// that slot at Base.
			Equip( (TruckUnlockables)recTruckEquipped.GetSaveLoadField(i.ToString(), true).Integer, (TruckUnlockSlots)i, false );
		}

		SaveLoadManager.SaveLoadRecord recSciFi = file.GetSaveLoadRecord("SciFiUnlocked", true);
		// This restores the count that Unlock built up, so the Space bonus survives a restart.
		mSciFiPartsUnlocked = recSciFi.GetSaveLoadField("SciFiUnlocked", true).Integer;
		// The sci-fi bonus is rebuilt from the saved count, e.g. 2 × 0.2 = 0.4.
		mSciFiPartsMod = mSciFiPartsModValue * mSciFiPartsUnlocked;

		SaveLoadManager.SaveLoadRecord recOctopusUnlocked = file.GetSaveLoadRecord("OctopusUnlocked", true);
		for( int i = 0; i < (int)OctopusUnlockables.Count; ++i )
		{
			mOctopusUnlocks[i] = recOctopusUnlocked.GetSaveLoadField(((OctopusUnlockables)i).ToString(), true).Boolean;
		}

		SaveLoadManager.SaveLoadRecord recOctopusEquipped = file.GetSaveLoadRecord("OctopusEquipped", true);
		// The wearable is stored as an integer and cast back, so its value depends on the enum
		// order when the save was written.
		int wearable = recOctopusEquipped.GetSaveLoadField("OctopusWearable", true).Integer;
		// Reapplying through Equip restores the wearable's gameplay modifiers, which are not saved
		// themselves.
		Equip( (OctopusUnlockables)wearable, false );
	}
}
