/*
 * Detail panel for a store item that shows the name, slot, description and price. Its Next, Prev
 * and Buy clicks become NextPressed, PrevPressed and BuyPressed signals for other code to handle.
 * Callers fill it through SetDetailsPanel and reach its controls through the accessors.
 */
using UnityEngine;

public class PanelItemDetails : MonoBehaviour
{
	//=========================================================================//
	// MEMBERS
	public Animation mAnimation = null;
	public Sprite[] mSpritesBuyButton = null;

	[SerializeField]
	private UnityEngine.UI.Button mBtnNext = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnPrev = null;
	[SerializeField]
	private UnityEngine.UI.Button mBtnBuy = null;
	[SerializeField]
	private UnityEngine.UI.Image mImageBtnBuy = null;
	[SerializeField]
	private ShadowedText mTextItemName = null;
	[SerializeField]
	private ShadowedText mTextPrice = null;
	[SerializeField]
	private UnityEngine.UI.Text mTextDetails = null;

	//=========================================================================//
	// ACCESSORS
	public UnityEngine.UI.Button ButtonNext { get { return mBtnNext; } }
	public UnityEngine.UI.Button ButtonPrev { get { return mBtnPrev; } }
	public UnityEngine.UI.Button ButtonBuy { get { return mBtnBuy; } }
	public UnityEngine.UI.Image ImageBuyButton { get { return mImageBtnBuy; } }
	public ShadowedText TextItemName { get { return mTextItemName; } }
	public ShadowedText TextPrice { get { return mTextPrice; } }
	public UnityEngine.UI.Text TextDetails { get { return mTextDetails; } }

	//=========================================================================//
	// FUNCTIONS
	public void Initialize()
	{
		mBtnNext.onClick.AddListener( OnClickNext );
		mBtnPrev.onClick.AddListener( OnClickPrev );
		mBtnBuy.onClick.AddListener( OnClickBuy );
	}

	public void OnEnter()
	{
		gameObject.SetActive( true );
	}

	public void OnExit()
	{
		// The panel only closes here when there is no Animation; otherwise it stays active until
		// Exit is called.
		if ( mAnimation == null )
		{
			Exit();
		}
	}

	public void Exit()
	{
		gameObject.SetActive( false );
	}

	public string GetSlotDetail( UnlockManager.TruckUnlockSlots i_truckSlot )
	{
		// Slot names are looked up as translation tokens under their enum name; the parameterless
		// overload uses the wearable token.
		return Translator.Instance.Token( i_truckSlot.ToString() );
	}

	public string GetSlotDetail() //For octopie
	{
		return Translator.Instance.Token( "wearable" );
	}

	public void SetDetailsPanel( string i_name, string i_details, bool i_enableBuy, string i_slotDetail, string i_buyText = "" )
	{
		mTextItemName.SetText( i_name );
		mTextItemName.SetFont( Translator.Instance.GetFont() );
		// An empty slot detail adds nothing to the name.
		if ( i_slotDetail != string.Empty )
		{
			mTextItemName.AddText( i_slotDetail );
		}
		mTextDetails.text = i_details;

		EnableBuy( i_enableBuy );

		// The price text stays empty when no buy text is given.
		mTextPrice.SetText( i_buyText );
		mTextPrice.SetFont( Translator.Instance.GetFont() );
	}

	public void SwapBuyButtonSprite( int i_type )
	{
		// i_type indexes mSpritesBuyButton directly and must be within its range.
		mImageBtnBuy.sprite = mSpritesBuyButton[i_type];
	}

	public void EnableBuy( bool i_value )
	{
		if ( i_value )
		{
			mBtnBuy.interactable = true;
		}
		else
		{
			mBtnBuy.interactable = false;
		}
	}

	private void OnClickNext()
	{
		Signal.Send( "NextPressed" );
	}

	private void OnClickPrev()
	{
		Signal.Send( "PrevPressed" );
	}

	private void OnClickBuy()
	{
		Signal.Send( "BuyPressed" );
	}
}
