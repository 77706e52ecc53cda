/*
 * Options panel that edits player progress directly. It grants currency or a level's worth of
 * experience, unlocks or resets everything, and toggles HUD counters. Initialize caches the
 * manager references from WorldManager.Instance and wires every button and toggle, so it must run
 * before any handler fires. The unlock-all toggle and the reset are coupled: turning the toggle
 * off runs the full reset, and the reset forces the toggle off. Of these actions, only the reset
 * writes to disk: it clears the save records and writes the file.
 */
using UnityEngine;

public class OptionsMenu : MonoBehaviour
{
	//=========================================================================//
	// MEMBERS
	private CurrencyManager mCurrenyManager = null;
	private ExperienceManager mExpManager = null;
	private UnlockManager mUnlockManager = null;
	private BoroughManager mBoroughManager = null;
	private TutorialManager mTutorialManager = null;
	private MainMenu mMainMenu = null;

	[SerializeField]
	private UnityEngine.UI.Button mBtnReset = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnMoney = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnExp = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnExit = null;

	[SerializeField]
	private UnityEngine.UI.Toggle mToggleUnlockAll = null;

	[SerializeField]
	private UnityEngine.UI.Toggle mToggleShowCustomers = null;
	[SerializeField]
	private UnityEngine.UI.Toggle mToggleShowBuilding = null;

	//=========================================================================//
	// FUNCTIONS
	public void Initialize()
	{
		mTutorialManager = WorldManager.Instance.mTutorialManager;
		mBoroughManager = WorldManager.Instance.mBoroughManager;
		mCurrenyManager = WorldManager.Instance.mCurrencyManager;
		mExpManager = WorldManager.Instance.mExperienceManager;
		mUnlockManager = WorldManager.Instance.UnlockManager;
		mMainMenu = WorldManager.Instance.mUIManager.mMainMenu;

		mBtnExp.onClick.AddListener( OnClickExp );
		mBtnMoney.onClick.AddListener( OnClickMoney );
		mBtnReset.onClick.AddListener( OnClickReset );
		mBtnExit.onClick.AddListener( OnClickExit );

		mToggleUnlockAll.onValueChanged.AddListener( OnToggleChange );

		mToggleShowCustomers.onValueChanged.AddListener( OnToggleChangeCustomers );
		mToggleShowBuilding.onValueChanged.AddListener( OnToggleChangeBuilding );
	}

	public void OnEnter()
	{
		gameObject.SetActive( true );
	}

	public void OnExit()
	{
		gameObject.SetActive( false );
	}

	/// <summary>
	/// Turning on unlocks everything and jumps to the top level. The array length is passed as the
	/// level and the last threshold as its experience, so with ten entries that is level 10 with
	/// mLevelExperienceValues[9]. The store is then asked for unlocks at the new level, and the
	/// returned list is discarded. Turning off runs the full reset.
	/// </summary>
	private void OnToggleChange( bool i_value )
	{
		if ( i_value )
		{
			AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
			mUnlockManager.UnlockAll();
			mExpManager.SetLevelExperience( mExpManager.mLevelExperienceValues.Length, mExpManager.mLevelExperienceValues[mExpManager.mLevelExperienceValues.Length - 1] );

			object[] unlocks = null;
			WorldManager.Instance.mStoreManager.NewUnlock( ref unlocks, mExpManager.Level );
		}
		else
		{
			OnClickReset();
		}
	}

	private void OnToggleChangeCustomers( bool i_value )
	{
		WorldManager.Instance.mUIManager.mHUD.ImageCustomers.gameObject.SetActive( i_value );
		WorldManager.Instance.mUIManager.mHUD.TextCustomers.gameObject.SetActive( i_value );
	}

	private void OnToggleChangeBuilding( bool i_value )
	{
		WorldManager.Instance.mUIManager.mHUD.ImageBuildingSegment.gameObject.SetActive( i_value );
		WorldManager.Instance.mUIManager.mHUD.TextBuildingSegment.gameObject.SetActive( i_value );
	}

	private void OnClickReset()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		// If the toggle was on, setting isOn to false fires onValueChanged, which re-enters this
		// method through OnToggleChange. The inner call finds the toggle already off, so in that
		// case the reset body runs twice.
		mToggleUnlockAll.isOn = false;

		// The economy is reset before the locks: currency goes to 0, experience back to start, and
		// the store state is cleared. Then every unlock is locked and only the base set is
		// reopened.
		mCurrenyManager.SetAmount( 0 );
		mExpManager.ResetExperience();
		WorldManager.Instance.mStoreManager.ResetStore();

		mUnlockManager.LockAll();
		mUnlockManager.UnlockBase();

		// Equips the base wearable and the base theme on each truck slot, so a loadout is in place
		// after everything was locked.
		mUnlockManager.Equip( UnlockManager.OctopusUnlockables.Base, true );

		mUnlockManager.Equip( UnlockManager.TruckUnlockables.Base, UnlockManager.TruckUnlockSlots.Body, true );
		mUnlockManager.Equip( UnlockManager.TruckUnlockables.Base, UnlockManager.TruckUnlockSlots.Bumbers, true );
		mUnlockManager.Equip( UnlockManager.TruckUnlockables.Base, UnlockManager.TruckUnlockSlots.Roof, true );
		mUnlockManager.Equip( UnlockManager.TruckUnlockables.Base, UnlockManager.TruckUnlockSlots.Sign, true );
		mUnlockManager.Equip( UnlockManager.TruckUnlockables.Base, UnlockManager.TruckUnlockSlots.Tires, true );
		mUnlockManager.Equip( UnlockManager.OctopusUnlockables.Base, true );

		mTutorialManager.ResetTutorials();
		for ( int i = 1; i < mBoroughManager.Count; i++ ) //First borough is always unlocked
		{
			mBoroughManager.BoroughByIndex( i ).Unlocked = false;
		}

		// Clears all save records and writes the file at once, so the cleared state survives a
		// restart.
		SaveLoadManager.SaveLoadFile saveFile = SaveLoadManager.Instance.GetSaveLoadFile();
		saveFile.RemoveAllRecords();
		SaveLoadManager.Instance.WriteSaveFileToDisk();
	}

	private void OnClickMoney()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		// Adds a fixed 1000 and sends UpdateBank so bank displays can refresh.
		mCurrenyManager.AddAmount( 1000 );
		Signal.Send( "UpdateBank" );
	}

	private void OnClickExp()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		// Adds exactly the experience the next level needs, then asks the store what that level
		// unlocks. The unlock box is only shown when the store reports some.
		int amount = mExpManager.ExpForNextLevel();
		mExpManager.AddExperience( amount );

		object[] unlocks = null;
		if ( WorldManager.Instance.mStoreManager.NewUnlock( ref unlocks, mExpManager.Level ) )
		{
			string dbgString = "---- New Unlocks ----\n";
			for ( int i = 0; i < unlocks.Length; i++ )
			{
				// Truck enums are logged as themes and octopus enums as wearables; any other entry
				// is cast to BoroughNode.
				if ( unlocks[i] is UnlockManager.TruckUnlockables )
				{
					dbgString += "Theme - " + ( (UnlockManager.TruckUnlockables)unlocks[i] ).ToString() + "\n";
				}
				else if ( unlocks[i] is UnlockManager.OctopusUnlockables )
				{
					dbgString += "Wearable - " + ( (UnlockManager.OctopusUnlockables)unlocks[i] ).ToString() + "\n";
				}
				else
				{
					dbgString += "Level - " + ( (BoroughNode)unlocks[i] ).BoroughName + "\n";
				}
			}
			Debug.Log( dbgString );
			WorldManager.Instance.mUIManager.mUnlockBox.ConvertObjectsToNewUnlocks( unlocks );
		}
	}

	private void OnClickExit()
	{
		AudioManager.Instance.PlayEffect( (int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY );
		// Tells the main menu the options are closed before hiding this panel.
		mMainMenu.EnableOptions( false );
		OnExit();
	}
}
