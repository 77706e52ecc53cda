/*
 * Slot picker for customisation. Each truck-part button records its slot in Slot and sends
 * SlotPressed, and the octopus button sends OctopusPressed, so listeners read Slot after the
 * signal.
 */
using UnityEngine;

public class PartNavigationPanel : MonoBehaviour
{
	//=========================================================================//
	// MEMBERS
	public Animation mAnimation = null;
	public string mEnterAnimation = string.Empty;
	public string mExitAnimation = string.Empty;

	[SerializeField]
	private UnityEngine.UI.Button mBtnBody = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnTire = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnBumper = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnRoof = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnSlingshot = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnOctopus = null;

	/// <summary>
	/// Holds TruckUnlockSlots.Count when the octopus is selected, which marks that no truck slot is
	/// chosen.
	/// </summary>
	private UnlockManager.TruckUnlockSlots mSelectedTruckSlot;

	//=========================================================================//
	// ACCESSORS
	public UnlockManager.TruckUnlockSlots Slot { get { return mSelectedTruckSlot; } }

	//=========================================================================//
	// FUNCTIONS
	public void Initialize()
	{
		mBtnBody.onClick.AddListener( delegate { OnClickSlot( UnlockManager.TruckUnlockSlots.Body ); } );
		mBtnTire.onClick.AddListener( delegate { OnClickSlot( UnlockManager.TruckUnlockSlots.Tires ); } );
		mBtnBumper.onClick.AddListener( delegate { OnClickSlot( UnlockManager.TruckUnlockSlots.Bumbers ); } );
		mBtnRoof.onClick.AddListener( delegate { OnClickSlot( UnlockManager.TruckUnlockSlots.Roof ); } );
		// The slingshot button maps to the Sign slot.
		mBtnSlingshot.onClick.AddListener( delegate { OnClickSlot( UnlockManager.TruckUnlockSlots.Sign ); } );
		mBtnOctopus.onClick.AddListener( OnClickOctopus );
	}

	public void OnEnter()
	{
		gameObject.SetActive( true );
		// Unlike OnExit, this assumes mAnimation is assigned.
		mAnimation.Play( mEnterAnimation );
	}

	public void OnExit()
	{
		if ( mAnimation == null )
		{
			Exit();
		}
		else
		{
			// When an Animation exists, only the exit clip plays here and Exit isn't called.
			mAnimation.Play( mExitAnimation );
		}
	}

	public void Exit()
	{
		gameObject.SetActive( false );
	}

	private void OnClickSlot( UnlockManager.TruckUnlockSlots i_slot )
	{
		// The slot is stored before the signal goes out, so handlers see the new value.
		mSelectedTruckSlot = i_slot;
		Signal.Send( "SlotPressed" );
	}

	private void OnClickOctopus()
	{
		mSelectedTruckSlot = UnlockManager.TruckUnlockSlots.Count;
		Signal.Send( "OctopusPressed" );
	}
}
