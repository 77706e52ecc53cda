/*
 * Shows a series of new unlocks one at a time: truck parts, octopus costumes and neighborhoods
 * (BoroughNode). SetUnlockPowerup also lets it show a powerup. ConvertObjectsToNewUnlocks shows
 * the first object and keeps the rest in mObjects. Each press of either button, or the back
 * signal, shows the next one. The first call hides and pauses the gameplay end screen if it was
 * showing, and Continue brings it back once nothing is left. mOption sets where the action button
 * leads: 0 to the garage, 1 to play.
 */
using UnityEngine;
using UnityEngine.UI;

public class UnlockDialogBox : MessageBoxOkCancel
{
	#region Serialized Variables
	/// <summary>
	/// Indexed by mOption, so it needs at least two entries.
	/// </summary>
	public Sprite[] mSpritesButton;
    public Text mTitleText;

    [SerializeField] Image mImageItem;
    [SerializeField] ShadowedText mTextMessageShadow;
    public Image mOctopusBody;
    public Image mOctopusHead;
    
    [SerializeField] Sprite mSpriteTCowboy;
    [SerializeField] Sprite mSpriteTDino;
    [SerializeField] Sprite mSpriteTDisco;
    [SerializeField] Sprite mSpriteTHippie;
    [SerializeField] Sprite mSpriteTSpaceship;
    [SerializeField] Sprite mSpriteTSub;
    [SerializeField] Sprite mSpriteTTimeMachine;

    [SerializeField] Sprite mSpriteHPunch;
    [SerializeField] Sprite mSpriteHSpace;
    [SerializeField] Sprite mSpriteHMagnet;
    [SerializeField] Sprite mSpriteHPirate;
    [SerializeField] Sprite mSpriteHNinja;
    [SerializeField] Sprite mSpriteHChef;
    [SerializeField] Sprite mSpriteHCrown;
    [SerializeField] Sprite mSpriteHLazer;
    [SerializeField] Sprite mSpriteHCowboy;
    [SerializeField] Sprite mSpriteHFootball;

	[SerializeField] Sprite mSpritePMachineGun;
    [SerializeField] Sprite mSpritePRPP;
    [SerializeField] Sprite mSpritePMagnetic;
    [SerializeField] Sprite mSpritePDessert;
    [SerializeField] Sprite mSpritePPizzaplier;
    [SerializeField] Sprite mSpritePPizzaBomb;
	
	/// <summary>
	/// Indexed by the one-based town number minus 1 in SetUnlockTown.
	/// </summary>
	[SerializeField] Sprite[] mSpriteTowns;
	#endregion

	#region Class Members
	/// <summary>
	/// Unlocks still waiting to be shown. It is null before a series starts and after the last one.
	/// </summary>
	object[] mObjects;
	private PanelEndScreen mEndScreen;
    private int mOption;
    /// <summary>
    /// True only if the end screen was showing when the series began. OnClickContinue restores the
    /// end screen only in that case.
    /// </summary>
    private bool mEnableEndScreen;
	#endregion
	
	#region Class properties
	public ShadowedText TextMessage { get { return mTextMessageShadow; } }
	#endregion
	
	void Start ()
	{             
		mButtonOK.onClick.AddListener(OnClickAction);
		mButtonCancel.onClick.AddListener(OnClickContinue);

		// mEndScreen may already be set if IsEndScreenEnabled ran before Start.
		if(mEndScreen == null)
		{
			mEndScreen = WorldManager.Instance.mUIManager.mGameplayEndScreen;
		}
	}

	public void SetUnlockPowerup(ObstacleManager.Obstacle i_type)
    {
        // Every Set* call registers this listener. OnClickAction and OnClickContinue remove it.
        Signal.AddListener("BackButtonPressed", OnClickContinue);

        // 1 makes OnClickAction send "PlayPressed" rather than going to the garage.
        mOption = 1;
        mButtonOK.image.sprite = mSpritesButton[mOption];

		mOctopusBody.gameObject.SetActive(false);
		mOctopusHead.gameObject.SetActive(false);
		mImageItem.gameObject.SetActive(true);
        gameObject.SetActive(true);
        // The key is put into the text before Translate is called. The translated result is then
        // uppercased and stored back as PostTranslation. The other Set* methods use the same
        // order.
        mTitleText.text = "PowerupUnlocked";
        mTitleText.GetComponent<TextTranslator>().Translate();
        mTitleText.text = mTitleText.text.ToUpper();
        mTitleText.GetComponent<TextTranslator>().PostTranslation = mTitleText.text;

        Sprite sprite = null;
        string description = "";
        switch (i_type)
        {
			case ObstacleManager.Obstacle.MachineGun:
				sprite = mSpritePMachineGun; 
				description = Translator.Instance.Token("MachineGunDescription");
				break;					
            case ObstacleManager.Obstacle.UltraMagnetic:
                sprite = mSpritePMagnetic;
                description = Translator.Instance.Token("MagneticPizzaDescription");
				break;
            case ObstacleManager.Obstacle.RPP:
                sprite = mSpritePRPP;
                description = Translator.Instance.Token("RPPDescription");
				break;
            case ObstacleManager.Obstacle.Pizzaplier:
                sprite = mSpritePPizzaplier;
                description = Translator.Instance.Token("PizzaPlierDescription");
				break;
            case ObstacleManager.Obstacle.PizzaBomb:
                sprite = mSpritePPizzaBomb;
                description = Translator.Instance.Token("PizzaBlastDescription");
				break;
            case ObstacleManager.Obstacle.FreeDessert:
                sprite = mSpritePDessert;
                description = Translator.Instance.Token("FreeDessertDescription");
				break;
            // Any other obstacle type returns here after the dialog is already shown and the
            // listener added. The previous image and description stay in place.
            default:
                return;
        }

		mImageItem.sprite = sprite;

        mTextMessageShadow.SetText(description);
        mTextMessageShadow.SetFont(Translator.Instance.GetFont());
    }

	public void SetUnlockPart(string i_message, UnlockManager.TruckUnlockables i_item)
	{
        Signal.AddListener("BackButtonPressed", OnClickContinue);

        // 0 makes OnClickAction send "ExitTo" "Garage".
        mOption = 0;
        mButtonOK.image.sprite = mSpritesButton[mOption];

        mButtonOK.gameObject.SetActive(true);
        gameObject.SetActive(true);
        mTitleText.text = "NewItemheader";
        mTitleText.GetComponent<TextTranslator>().Translate();
        mTitleText.text = mTitleText.text.ToUpper();
        mTitleText.GetComponent<TextTranslator>().PostTranslation = mTitleText.text;

        mTextMessageShadow.SetText(i_message);
        mTextMessageShadow.SetFont(Translator.Instance.GetFont());

		// A part with no case here keeps whatever sprite mImageItem already had.
		switch ( i_item )
		{
		case UnlockManager.TruckUnlockables.Cowboy:
			mImageItem.sprite = mSpriteTCowboy;
			break;
		case UnlockManager.TruckUnlockables.Dino:
			mImageItem.sprite = mSpriteTDino;
			break;
		case UnlockManager.TruckUnlockables.Disco:
			mImageItem.sprite = mSpriteTDisco;
			break;
		case UnlockManager.TruckUnlockables.Hippy:
			mImageItem.sprite = mSpriteTHippie;
			break;
		case UnlockManager.TruckUnlockables.Space:
			mImageItem.sprite = mSpriteTSpaceship;
			break;
		case UnlockManager.TruckUnlockables.Submarine:
			mImageItem.sprite = mSpriteTSub;
			break;
		case UnlockManager.TruckUnlockables.TimeMachine:
			mImageItem.sprite = mSpriteTTimeMachine;
			break;
		}
    }
	
	public void SetUnlockHat(string i_message, UnlockManager.OctopusUnlockables i_item)
	{
        Signal.AddListener("BackButtonPressed", OnClickContinue);

        mOption = 0;
        mButtonOK.image.sprite = mSpritesButton[mOption];

        mButtonOK.gameObject.SetActive(true);
		gameObject.SetActive(true);
		mTitleText.text = "NewCustomHeader";
		mTitleText.GetComponent<TextTranslator>().Translate();
		mTitleText.text = mTitleText.text.ToUpper();
		mTitleText.GetComponent<TextTranslator>().PostTranslation = mTitleText.text;

		mTextMessageShadow.SetText(i_message);
		mTextMessageShadow.SetFont(Translator.Instance.GetFont());

		// A costume with no case keeps the previous head sprite. The body image is left unchanged.
		switch ( i_item )
		{
		case UnlockManager.OctopusUnlockables.Chef:
			mOctopusHead.sprite = mSpriteHChef;
			break;
		case UnlockManager.OctopusUnlockables.Cowboy:
			mOctopusHead.sprite = mSpriteHCowboy;
			break;
		case UnlockManager.OctopusUnlockables.Crown:
			mOctopusHead.sprite = mSpriteHCrown;
			break;
		case UnlockManager.OctopusUnlockables.Football:
			mOctopusHead.sprite = mSpriteHFootball;
			break;
		case UnlockManager.OctopusUnlockables.LazerScope:
			mOctopusHead.sprite = mSpriteHLazer;
			break;
		case UnlockManager.OctopusUnlockables.Magnet:
			mOctopusHead.sprite = mSpriteHMagnet;
			break;
		case UnlockManager.OctopusUnlockables.Ninja:
			mOctopusHead.sprite = mSpriteHNinja;
			break;
		case UnlockManager.OctopusUnlockables.Pirate:
			mOctopusHead.sprite = mSpriteHPirate;
			break;
		case UnlockManager.OctopusUnlockables.Space:
			mOctopusHead.sprite = mSpriteHSpace;
			break;
		case UnlockManager.OctopusUnlockables.WahooPunch:
			mOctopusHead.sprite = mSpriteHPunch;
			break;
		}
	}
	
	public void SetUnlockTown(string i_message, int i_index)
	{
        Signal.AddListener("BackButtonPressed", OnClickContinue);

        // A new neighborhood sends the action button to play, like a powerup does.
        mOption = 1;
        mButtonOK.image.sprite = mSpritesButton[mOption];

        gameObject.SetActive(true);
        mTitleText.text = "NewNeighborhoodHeader";
		mTitleText.GetComponent<TextTranslator>().Translate();
		mTitleText.text = mTitleText.text.ToUpper();
		mTitleText.GetComponent<TextTranslator>().PostTranslation = mTitleText.text;
		
		mImageItem.sprite = mSpriteTowns[i_index - 1];
		mTextMessageShadow.SetText(i_message);
		mTextMessageShadow.SetFont(Translator.Instance.GetFont());
	}
	
	public void ConvertObjectsToNewUnlocks(object[] i_objects)
	{
        // mObjects is null only at the start of a series, so the end screen is checked once.
        // Checking again would find it already hidden by the first check.
        if (mObjects == null)
        {
            mEnableEndScreen = IsEndScreenEnabled();
        }

		mObjects = i_objects;

		// Resets to the single-item layout. The costume branch below switches to the octopus
		// images.
		mImageItem.gameObject.SetActive(true);

		mOctopusBody.gameObject.SetActive(false);
		mOctopusHead.gameObject.SetActive(false);

        // A null or empty array only resets these images and shows nothing new.
        if (mObjects != null && mObjects.Length > 0)
        {
            object newUnlock = mObjects[0];	
		
            if (newUnlock is UnlockManager.TruckUnlockables)
            {
                #region Unlock a truck part
                // The store unlock tutorial is triggered only the first time a truck part unlocks.
                if (!WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.StoreUnlock))
                {
                    WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.StoreUnlock);
                }
                UnlockManager.TruckUnlockables part = (UnlockManager.TruckUnlockables)newUnlock;
                // The message key is built from the enum name. For example, Dino looks up
                // "TruckUnlock_Dino".
                SetUnlockPart(Translator.Instance.Token("TruckUnlock_" + part.ToString()), part);
                OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.upgradeUnlock);
                #endregion
            }
            else if (newUnlock is UnlockManager.OctopusUnlockables)
            {
                #region Unlock a new costume
                // Costumes are drawn as the octopus body with the unlocked head sprite instead of
                // the item image.
                mImageItem.gameObject.SetActive(false);

                mOctopusBody.gameObject.SetActive(true);
                mOctopusHead.gameObject.SetActive(true);
                UnlockManager.OctopusUnlockables hat = (UnlockManager.OctopusUnlockables)newUnlock;
                SetUnlockHat(Translator.Instance.Token("HatUnlock_" + hat.ToString()), hat);
                OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.upgradeUnlock);
                #endregion
            }
            else if (newUnlock is BoroughNode)
            {
                #region Unlock a new Neighborhood
                if (!WorldManager.Instance.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.BoroughUnlock))
                {
                    WorldManager.Instance.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.BoroughUnlock);
                }
                BoroughNode bNode = (BoroughNode)newUnlock;
                // The key is one-based, e.g. index 0 gives "Neighborhood1Name", and so is the index
                // passed on, since SetUnlockTown subtracts 1.
                SetUnlockTown(Translator.Instance.Token("Neighborhood" + (bNode.BuildingModelIndex + 1) + "Name"), bNode.BuildingModelIndex + 1);
                #endregion
            }
            else
            {
                // An unknown type is logged and shows nothing, but it is still dropped from the
                // queue below.
                Debug.LogWarning("New unlock return type: " + newUnlock.GetType().ToString());
            }

            // Drops the element just shown, so [A,B,C] becomes [B,C]. A one-element array makes
            // mObjects null, which ends the series.
            if(mObjects.Length > 1)
            {
				object[] newArray = new object[mObjects.Length - 1]; 
	            for(int i = 1; i < mObjects.Length; i++)
	            {
	                newArray[i-1] = mObjects[i];
	            }

	            mObjects = newArray;
			}
            else
            {
                mObjects = null;
            }
        }
	}

    /// <summary>
    /// Pauses and hides the end screen if it is active, and returns whether it was so that
    /// OnClickContinue can bring it back.
    /// </summary>
    bool IsEndScreenEnabled()
    {
        if(mEndScreen == null)
        {
            mEndScreen = WorldManager.Instance.mUIManager.mGameplayEndScreen;
        }

        if (mEndScreen.isActiveAndEnabled)
        {
            mEndScreen.Pause(true);
            mEndScreen.gameObject.SetActive(false);
            return true;
        }

        return false;
    }
	
	void OnClickAction()
	{
        Signal.RemoveListener("BackButtonPressed", OnClickContinue);
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
		// While unlocks remain, this shows the next one instead of closing the dialog.
		if(mObjects != null && mObjects[0] != null)
		{
			ConvertObjectsToNewUnlocks(mObjects);
		}
		else
        {
            gameObject.SetActive(false);
            // mOption comes from the last Set* call: a part or costume leads to the garage, a town
            // or powerup to "PlayPressed". The end screen is not restored on this path.
            if (mOption == 0)
            {
                Signal.Send("ExitTo", "Garage");
            }
            else
            {
                Signal.Send("PlayPressed");
            }
        }
	}

    void OnClickContinue()
	{
        // While a tutorial is showing, Continue and the back signal do nothing, and the listener
        // stays registered.
        if (WorldManager.Instance.mTutorialManager.Showing)
        {
            return;
        }

        Signal.RemoveListener("BackButtonPressed", OnClickContinue);
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
		if(mObjects != null && mObjects[0] != null)
		{
			ConvertObjectsToNewUnlocks(mObjects);
		}
		else
		{
			// Return to gameplay
            if(mEnableEndScreen)
            {
			    // Unpauses the end screen and shows it again, reversing IsEndScreenEnabled.
			    mEndScreen.Pause(false);
			    mEndScreen.gameObject.SetActive(true);
            }
			gameObject.SetActive(false);
		}
	}
}
