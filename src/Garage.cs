/*
 * Runs the garage screen as one state of the state machine: the player picks a truck slot or the
 * octopus, steps through the items for it, and then either equips an owned item or buys one.
 * Button signals drive everything. The handlers change the current slot, item and scene flag,
 * preview the item on the truck or octopus managers, and call UpdateUI, which asks CheckItem for
 * the item's state and fills the details panel. Choices are written to the unlock manager only on
 * equip or purchase, and returning to the selector reloads the stored equipment, which drops any
 * preview. Leaving is requested by setting mExit and is completed a frame later from Process.
 */
using UnityEngine;

public class Garage : StateMachine.AState
{
    /// <summary>
    /// The integer values of these members are passed to SwapBuyButtonSprite in UpdateUI, so
    /// reordering them changes the number the panel receives. Free covers both owned and equipped
    /// items.
    /// </summary>
    private enum ItemState
    {
        Free,
        ExpLocked,
        MoneyLocked,
        CanBuy,
    }
    
    private WorldManager mWorldManager;
    private UserInterfaceManager mUIManager;
    private UnlockManager mUnlockManager;
    private CurrencyManager mCurrencyManager;
    private StoreManager mStoreManager;
    private ExperienceManager mExpManager;
    private TruckWearableManager mTruckWearableManager;
    private TruckManager mTruckManager;
    private OctopieManager mOctopusManager;
    
    private GameObject mGarageScene;
    private GameObject mGarageLift;
    /// <summary>
    /// Children of the garage camera root, in child order: index 0 is the overview shot used by
    /// Enter and by Back, and index slot+1 is the shot for each truck slot.
    /// </summary>
    private Transform[] mCameraPositions;
    /// <summary>
    /// Only element 0 is read, as the camera target of the octopus view.
    /// </summary>
    private Transform[] mCameraPositionsOctopus;
    private TruckInteractable mTruckInteractable;

    private GameObject mGarageUI;
    private NavigationBar mNavigationBar;
    private PartNavigationPanel mPartSelector;
    private PanelItemDetails mPanelDetails;
    private PurchaseBox mPurchaseBox;
    
    private UnityEngine.UI.Text mCurrency;

    private int mCameraIndex;
    /// <summary>
    /// Price cached when the purchase box opens; PurchaseClicked deducts this amount rather than
    /// reading the price again.
    /// </summary>
    private int mItemAmount;

    private string[] mStrSlotsDetails;
    private string[] mStrTruckUnlocks;
    private string[] mStrTruckDescriptions;
    private string[] mStrTruckUnlocksDescriptions;
    private string[] mStrHatUnlocks;
    private string[] mStrHatDetails;

    /// <summary>
    /// The current selection: the slot being edited, the truck item previewed in it, and the
    /// previewed hat. Until an equip or purchase commits them, these can differ from what the
    /// unlock manager has stored as equipped.
    /// </summary>
    private UnlockManager.TruckUnlockSlots mTruckSlot;
    private UnlockManager.TruckUnlockables mTruckUnlock;
    private UnlockManager.OctopusUnlockables mOctopusUnlock;
    
    /// <summary>
    /// Result of the last CheckItem call. UpdateUI sets it, and OnClickAction reads it to decide
    /// what the action button does.
    /// </summary>
    private ItemState mCurrentState;
    
    /// <summary>
    /// Set by the handlers that change mCameraIndex. Process then starts one camera move, and
    /// UpdateCamera clears the flag.
    /// </summary>
    private bool mUpdateCameraPosition;
    /// <summary>
    /// When true, the item handlers and UpdateUI work on hats; when false, they work on the current
    /// truck slot.
    /// </summary>
    private bool mOctopusScene;
    /// <summary>
    /// Lets Process delay the call to Exit by one frame after mExit is set.
    /// </summary>
    private bool mPlayExit;
    /// <summary>
    /// Reset on every Enter, so the truck intro voice line plays at most once per garage visit.
    /// </summary>
    private bool mHasIntroducedTruck;

    /// <summary>
    /// Caches manager, scene and UI references from the world manager, initialises the two garage
    /// panels, reads both sets of camera positions, unlocks the base items, loads all localised
    /// strings and registers the state with the state machine. This runs once; setup for each visit
    /// is done in Enter.
    /// </summary>
    public Garage(StateMachine i_statemachine, WorldManager i_worldmanager)
    {
        mHash = "Garage".GetHashCode();
        mStateMachine = i_statemachine;
        mWorldManager = i_worldmanager;
        mUIManager = mWorldManager.mUIManager;
        mUnlockManager = mWorldManager.UnlockManager;
        mCurrencyManager = mWorldManager.mCurrencyManager;
        mStoreManager = mWorldManager.mStoreManager;
        mExpManager = mWorldManager.mExperienceManager;

        mGarageScene = mWorldManager.mGarageScene;
        mGarageLift = mWorldManager.mGarageLift;
        mOctopusManager = mWorldManager.mOctopusManager;
        mTruckManager = mWorldManager.mTruckManager;
        mTruckInteractable = mWorldManager.mTruckInteractable;

        mGarageUI = mUIManager.mGarageUI;
        mNavigationBar = mUIManager.mNavigationBar;
        mPartSelector = mUIManager.mGaragePartSelect;
        mPartSelector.Initialize();
        mPanelDetails = mUIManager.mGaragePanelDetails;
        mPanelDetails.Initialize();
        mCurrency = mUIManager.mNavigationBar.TextBank;
        mPurchaseBox = mUIManager.mPurchaseBox;

        GetCameraLocations(mWorldManager.mGarageCameraPositions, ref mCameraPositions);
        
        GetCameraLocations(mWorldManager.mGarageOctopusCameraPositions, ref mCameraPositionsOctopus);

        UnlockAllBase();
        SetStringsFromTranslator();

        mStateMachine.AddState(this);
    }

    /// <summary>
    /// Resets the exit flags, returns the selection to the overview camera, subscribes to the
    /// purchase box signals and syncs the truck and octopus models with the stored equipment. Until
    /// the Garage1 tutorial has been shown, only tutorial input is subscribed here; the garage UI
    /// and its button signals are set up once that tutorial is dismissed.
    /// </summary>
    public override void Enter()
    {
        mExit = false;
        mPlayExit = false;
        mOctopusScene = false;
        mNextState = string.Empty;
        mCameraIndex = 0;

        Signal.AddListener("PurchasePressed", PurchaseClicked);
        Signal.AddListener("CancelPressed", CancelClicked);

        MusicManager.Instance.PlayMusic(MusicTrackID.GARAGE);
        OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.garageWelcome, 0.5f);

        mTruckManager.EquipFromManager();
        mOctopusManager.EquipFromManager();
        mOctopusUnlock = mUnlockManager.OctopusEquipped();

        if (!mWorldManager.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Garage1))
        {
            SetTutorial();
        }
        else
        {
            SetNonTutorial();
        }

        // The camera jumps straight to the overview shot here; later changes use the timed move in
        // UpdateCamera.
        Camera.main.transform.position = mCameraPositions[mCameraIndex].position;
        Camera.main.transform.rotation = mCameraPositions[mCameraIndex].rotation;
        
        mGarageLift.GetComponent<Rotate>().mEnable = true;

        mHasIntroducedTruck = false;
    }

    /// <summary>
    /// Called every frame. It starts camera moves that handlers requested, and it refreshes the
    /// bank text from ShowAmount only while the currency manager reports Updating.
    /// </summary>
    public override void Process()
    {
        if (mUpdateCameraPosition)
            UpdateCamera();
        
        if (mCurrencyManager.Updating)
            mCurrency.text = mCurrencyManager.ShowAmount.ToString();

        // The first frame that sees mExit only sets mPlayExit and returns, so Exit runs on the
        // next frame. Enter clears both flags.
        if (mExit)
        {
            if (!mPlayExit)
            {
                mPlayExit = true;
                return;
            }
            
            Exit();
            return;
        }
    }

    /// <summary>
    /// Removes every garage subscription, including tutorial and back handlers that may not be
    /// bound at this point. It also hides the UI, lowers the lift and removes any ObjectMover or
    /// LookAt left on the camera. The next state is set only when a handler raised mExit, so a call
    /// with mExit false only cleans up.
    /// </summary>
    public override void Exit()
    {
        Signal.RemoveListener("PurchasePressed", PurchaseClicked);
        Signal.RemoveListener("CancelPressed", CancelClicked);
        
        Signal.RemoveListener("BackPressed", BackToTitle);
        Signal.RemoveListener("BackPressed", OnClickBack);
        Signal.RemoveListener("PlayPressed", PlayPressed);
        Signal.RemoveListener("SlotPressed", OnClickAssignPart);
        Signal.RemoveListener("OctopusPressed", OnClickOctopus);
        Signal.RemoveListener("NextPressed", OnClickNextItem);
        Signal.RemoveListener("PrevPressed", OnClickPrevItem);
        Signal.RemoveListener("BuyPressed", OnClickAction);
        Signal.RemoveListener("BackButtonPressed", OnBackTutorial);

        mPanelDetails.OnExit();

        mNavigationBar.OnExit();
        mGarageUI.SetActive(false);
        mTruckInteractable.Ineractable = false;

        mGarageLift.GetComponent<Rotate>().mReset = true;
        mGarageLift.GetComponent<LiftObject>().MoveDown();
        
        Camera.main.GetComponent<MainCamera>().StopLookAt();
        ObjectMover move = Camera.main.GetComponent<ObjectMover>();
        if (move != null) move.RemoveComponent();
        LookAt look = Camera.main.GetComponent<LookAt>();
        if (look != null) look.Remove();

        if (mExit && mNextState != string.Empty)
            mStateMachine.SetState(mNextState);
    }

    /// <summary>
    /// Used on the part selector, where Back returns to the title. OnClickBack is removed first so
    /// that Back does not also run the detail-view handler.
    /// </summary>
    private void SetBackTitle()
    {
        Signal.RemoveListener("BackPressed", OnClickBack);
        Signal.AddListener("BackPressed", BackToTitle);
    }

    /// <summary>
    /// Used when a detail view opens: Back then returns to the part selector instead of the title.
    /// </summary>
    private void SetBackNavigate()
    {
        Signal.RemoveListener("BackPressed", BackToTitle);
        Signal.AddListener("BackPressed", OnClickBack);
    }

    /// <summary>
    /// Binds only the tutorial input here; OnTouchTutorial removes it again and switches to the
    /// normal garage.
    /// </summary>
    private void SetTutorial()
    {
        Signal.AddListener<Vector2>("TouchBegin", OnTouchTutorial);
        Signal.AddListener("BackButtonPressed", OnBackTutorial);
        mWorldManager.mTutorialManager.SetTutorial(GenericTutorialUI.Tutorial.Garage1, new GenericTutorialUI.Tutorial[0]);
    }

    /// <summary>
    /// Shows the garage scene and UI and binds the navigation and item buttons. Called from Enter,
    /// or from OnTouchTutorial after the first-visit tutorial.
    /// </summary>
    private void SetNonTutorial()
    {
        mGarageScene.SetActive(true);
        mGarageUI.SetActive(true);
        mNavigationBar.OnEnter(true);
        mPartSelector.OnEnter();
        
        Signal.AddListener("PlayPressed", PlayPressed);
        Signal.AddListener("SlotPressed", OnClickAssignPart);
        Signal.AddListener("OctopusPressed", OnClickOctopus);
        Signal.AddListener("NextPressed", OnClickNextItem);
        Signal.AddListener("PrevPressed", OnClickPrevItem);
        Signal.AddListener("BuyPressed", OnClickAction);

        SetBackTitle();
        
        mTruckInteractable.Ineractable = false;
    }

    /// <summary>
    /// Loads localised text into arrays indexed by enum value. A member that gets no entry here
    /// stays null and reaches UpdateUI as a null name or description.
    /// </summary>
    private void SetStringsFromTranslator()
    {
        // Every truck slot uses the same detail text. Each array is sized by its enum's Count.
        mStrSlotsDetails = new string[(int)UnlockManager.TruckUnlockSlots.Count];
        mStrSlotsDetails[(int)UnlockManager.TruckUnlockSlots.Body] = Translator.Instance.Token("TruckDescription2");
        mStrSlotsDetails[(int)UnlockManager.TruckUnlockSlots.Bumbers] = Translator.Instance.Token("TruckDescription2");
        mStrSlotsDetails[(int)UnlockManager.TruckUnlockSlots.Roof] = Translator.Instance.Token("TruckDescription2");
        mStrSlotsDetails[(int)UnlockManager.TruckUnlockSlots.Tires] = Translator.Instance.Token("TruckDescription2");
        mStrSlotsDetails[(int)UnlockManager.TruckUnlockSlots.Sign] = Translator.Instance.Token("TruckDescription2");

        mStrTruckUnlocks = new string[(int)UnlockManager.TruckUnlockables.Count];
        mStrTruckUnlocks[(int)UnlockManager.TruckUnlockables.Base] = Translator.Instance.Token("TruckUnlock_Base");
        mStrTruckUnlocks[(int)UnlockManager.TruckUnlockables.Hippy] = Translator.Instance.Token("TruckUnlock_Hippy");
        mStrTruckUnlocks[(int) UnlockManager.TruckUnlockables.Dino] = Translator.Instance.Token("TruckUnlock_Dino");
        mStrTruckUnlocks[(int) UnlockManager.TruckUnlockables.TimeMachine] = Translator.Instance.Token("TruckUnlock_TimeMachine");
        mStrTruckUnlocks[(int) UnlockManager.TruckUnlockables.Cowboy] = Translator.Instance.Token("TruckUnlock_Cowboy");
        mStrTruckUnlocks[(int) UnlockManager.TruckUnlockables.Disco] = Translator.Instance.Token("TruckUnlock_Disco");
        mStrTruckUnlocks[(int) UnlockManager.TruckUnlockables.Submarine] = Translator.Instance.Token("TruckUnlock_Submarine");
        mStrTruckUnlocks[(int) UnlockManager.TruckUnlockables.Space] = Translator.Instance.Token("TruckUnlock_Space");

        mStrTruckDescriptions = new string[(int)UnlockManager.TruckUnlockables.Count];
        mStrTruckDescriptions[(int)UnlockManager.TruckUnlockables.Base] = Translator.Instance.Token("TruckUnlock_Base_Description");
        mStrTruckDescriptions[(int)UnlockManager.TruckUnlockables.Cowboy] = Translator.Instance.Token("TruckUnlock_Cowboy_Description");
        mStrTruckDescriptions[(int)UnlockManager.TruckUnlockables.Dino] = Translator.Instance.Token("TruckUnlock_Dino_Description");
        mStrTruckDescriptions[(int)UnlockManager.TruckUnlockables.Disco] = Translator.Instance.Token("TruckUnlock_Disco_Description");
        mStrTruckDescriptions[(int)UnlockManager.TruckUnlockables.Hippy] = Translator.Instance.Token("TruckUnlock_Hippy_Description");
        // Space uses the shared TruckDescription2 token in both description arrays. If that text
        // has no "%number", the Replace in UpdateUI returns it unchanged.
        mStrTruckDescriptions[(int)UnlockManager.TruckUnlockables.Space] = Translator.Instance.Token("TruckDescription2");
        mStrTruckDescriptions[(int)UnlockManager.TruckUnlockables.Submarine] = Translator.Instance.Token("TruckUnlock_Submarine_Description");
        mStrTruckDescriptions[(int)UnlockManager.TruckUnlockables.TimeMachine] = Translator.Instance.Token("TruckUnlock_TimeMachine_Description");
        
        // This text is shown once FullSet reports 0 for the item; mStrTruckDescriptions is used
        // while the requirement is non-zero.
        mStrTruckUnlocksDescriptions = new string[(int)UnlockManager.TruckUnlockables.Count];
        mStrTruckUnlocksDescriptions[(int)UnlockManager.TruckUnlockables.Base] = Translator.Instance.Token("TruckUnlock_Base_Description");
        mStrTruckUnlocksDescriptions[(int)UnlockManager.TruckUnlockables.Cowboy] = Translator.Instance.Token("TruckUnlock_Cowboy_DescriptionUnlocked");
        mStrTruckUnlocksDescriptions[(int)UnlockManager.TruckUnlockables.Dino] = Translator.Instance.Token("TruckUnlock_Dino_DescriptionUnlocked");
        mStrTruckUnlocksDescriptions[(int)UnlockManager.TruckUnlockables.Disco] = Translator.Instance.Token("TruckUnlock_Disco_DescriptionUnlocked");
        mStrTruckUnlocksDescriptions[(int)UnlockManager.TruckUnlockables.Hippy] = Translator.Instance.Token("TruckUnlock_Hippy_DescriptionUnlocked");
        mStrTruckUnlocksDescriptions[(int)UnlockManager.TruckUnlockables.Space] = Translator.Instance.Token("TruckDescription2");
        mStrTruckUnlocksDescriptions[(int)UnlockManager.TruckUnlockables.Submarine] = Translator.Instance.Token("TruckUnlock_Submarine_DescriptionUnlocked");
        mStrTruckUnlocksDescriptions[(int)UnlockManager.TruckUnlockables.TimeMachine] = Translator.Instance.Token("TruckUnlock_TimeMachine_DescriptionUnlocked");
        
        mStrHatUnlocks = new string[(int)UnlockManager.OctopusUnlockables.Count];
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Base] = Translator.Instance.Token("HatUnlock_Base");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.WahooPunch] = Translator.Instance.Token("HatUnlock_WahooPunch");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Space] = Translator.Instance.Token("HatUnlock_Space");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Magnet] = Translator.Instance.Token("HatUnlock_Magnet");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Pirate] = Translator.Instance.Token("HatUnlock_Pirate");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Ninja] = Translator.Instance.Token("HatUnlock_Ninja");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Chef] = Translator.Instance.Token("HatUnlock_Chef");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Crown] = Translator.Instance.Token("HatUnlock_Crown");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.LazerScope] = Translator.Instance.Token("HatUnlock_LazerScope");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Cowboy] = Translator.Instance.Token("HatUnlock_Cowboy");
        mStrHatUnlocks[(int)UnlockManager.OctopusUnlockables.Football] = Translator.Instance.Token("HatUnlock_Football");
        mStrHatDetails = new string[(int)UnlockManager.OctopusUnlockables.Count];
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Base] = Translator.Instance.Token("HatUnlock_BaseD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.WahooPunch] = Translator.Instance.Token("HatUnlock_WahooPunchD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Space] = Translator.Instance.Token("HatUnlock_SpaceD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Magnet] = Translator.Instance.Token("HatUnlock_MagnetD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Pirate] = Translator.Instance.Token("HatUnlock_PirateD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Ninja] = Translator.Instance.Token("HatUnlock_NinjaD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Chef] = Translator.Instance.Token("HatUnlock_ChefD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Crown] = Translator.Instance.Token("HatUnlock_CrownD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.LazerScope] = Translator.Instance.Token("HatUnlock_LazerScopeD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Cowboy] = Translator.Instance.Token("HatUnlock_CowboyD");
        mStrHatDetails[(int)UnlockManager.OctopusUnlockables.Football] = Translator.Instance.Token("HatUnlock_FootballD");
    }
    
    /// <summary>
    /// Finds the truck item stored as equipped in a slot. It tests each item in enum order and
    /// returns the first match, or Base when none is equipped.
    /// </summary>
    private UnlockManager.TruckUnlockables GetPartFromSlot(UnlockManager.TruckUnlockSlots i_slot)
    {
        for (int i = 0; i < (int)UnlockManager.TruckUnlockables.Count; ++i)
        {
            UnlockManager.TruckUnlockables unlockable = (UnlockManager.TruckUnlockables)i;
            if (mUnlockManager.IsEquipped(unlockable, i_slot))
                return unlockable;
        }

        return UnlockManager.TruckUnlockables.Base;
    }

    private void UnlockAllBase()
    {
        mUnlockManager.UnlockBase();
    }

    #region UIButton_OnClickEvents

    // UI events
    private void BackToTitle()
    {
        // Like PlayPressed, this only records the request; Process completes the exit over the
        // next two frames.
        mNextState = "Title";
        mExit = true;
    }

    private void PlayPressed()
    {
        mNextState = "World";
        mExit = true;
    }

    /// <summary>
    /// Back during the tutorial dismisses it the same way a touch does; the touch position is not
    /// used.
    /// </summary>
    private void OnBackTutorial()
    {
        OnTouchTutorial(Vector2.zero);
    }

    private void OnTouchTutorial(Vector2 i_pos)
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        // Both tutorial listeners are removed, so a later touch or back press cannot run
        // SetNonTutorial again.
        Signal.RemoveListener<Vector2>("TouchBegin", OnTouchTutorial);
        Signal.RemoveListener("BackButtonPressed", OnBackTutorial);
        SetNonTutorial();
    }

    /// <summary>
    /// Opens the hat view. It hides the part selector, points Back at the selector, moves the
    /// camera to the first octopus position and resyncs the hat selection with the stored equipment
    /// before filling the panel.
    /// </summary>
    private void OnClickOctopus()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        mPartSelector.OnExit();
        
        mPanelDetails.OnEnter();
        
        SetBackNavigate();
        
        mOctopusScene = true;
        
        Transform camPos = mCameraPositionsOctopus[0];
        // The octopus view starts its camera move directly rather than through
        // mUpdateCameraPosition, because UpdateCamera reads only the truck positions.
        ObjectMover.MoveObject(Camera.main.gameObject, ObjectMover.MoveType.Lerp, camPos.position, 2.0f, string.Empty, 0.005f);
        Camera.main.GetComponent<MainCamera>().TurnToFace(camPos.rotation, 2.0f, null);
        
        mOctopusManager.EquipFromManager();
        mOctopusUnlock = mUnlockManager.OctopusEquipped();
        
        UpdateUI();
    }

    /// <summary>
    /// Opens the detail view for the slot chosen in the part selector. It raises the lift, selects
    /// that slot's camera shot and starts browsing from the item currently equipped in the slot.
    /// </summary>
    private void OnClickAssignPart()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);

        if (!mHasIntroducedTruck)
        {
            OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.garageTruckIntro, 0.0f);
            mHasIntroducedTruck = true;
        }

        mPartSelector.OnExit();
        
        mPanelDetails.OnEnter();
        
        mTruckInteractable.Ineractable = true;
        
        SetBackNavigate();

        mTruckSlot = mPartSelector.Slot;
        mTruckUnlock = GetPartFromSlot(mTruckSlot);
        
        Debug.Log("Current Equpped ---- " + mTruckUnlock.ToString() + " ---- " + mTruckSlot.ToString());

        // Slot shots follow the overview shot, so the slot with enum value 0 uses child 1 and the
        // slot with value 2 uses child 3.
        mCameraIndex = (int)mTruckSlot + 1;
        mUpdateCameraPosition = true;
        
        mGarageLift.GetComponent<Rotate>().mReset = true;
        mGarageLift.GetComponent<LiftObject>().MoveUp();
        
        // For the tires slot, UpdateTires runs before EquipItem; both item-stepping handlers use
        // the same pair.
        if (mTruckSlot == UnlockManager.TruckUnlockSlots.Tires)
            mTruckManager.UpdateTires(mTruckUnlock);

        mTruckManager.EquipItem(mTruckSlot, mTruckUnlock);

        UpdateUI();
    }

    /// <summary>
    /// Returns to the part selector and rebinds Back to the title. It resets the slot to Body and
    /// the camera to the overview, closes the purchase box, and reloads the truck and octopus from
    /// the manager, which drops any item that was previewed but not equipped or bought.
    /// </summary>
    private void OnClickBack()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        
        mPanelDetails.OnExit();
        mPartSelector.OnEnter();

        SetBackTitle();

        mTruckInteractable.Ineractable = false;

        mOctopusScene = false;
        mTruckSlot = UnlockManager.TruckUnlockSlots.Body;
        mCameraIndex = 0;
        mUpdateCameraPosition = true;

        mGarageLift.GetComponent<Rotate>().mEnable = true;
        mGarageLift.GetComponent<LiftObject>().MoveDown();

        mPurchaseBox.OnExit();
        
        mTruckManager.EquipFromManager();
        mOctopusManager.EquipFromManager();
        mOctopusUnlock = mUnlockManager.OctopusEquipped();
    }

    /// <summary>
    /// Steps to the next item and previews it on the model only; nothing is stored until
    /// OnClickAction or PurchaseClicked. The value Count-1 plus one equals Count, which wraps back
    /// to Base.
    /// </summary>
    private void OnClickNextItem()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        
        if (mOctopusScene)
        {
            mOctopusUnlock = mOctopusUnlock + 1;
            if (mOctopusUnlock == UnlockManager.OctopusUnlockables.Count)
                mOctopusUnlock = UnlockManager.OctopusUnlockables.Base;
            mOctopusManager.EquipItem(mOctopusUnlock);
            UpdateUI();
        }
        else
        {
            mTruckUnlock = mTruckUnlock + 1;
            if (mTruckUnlock == UnlockManager.TruckUnlockables.Count)
                mTruckUnlock = UnlockManager.TruckUnlockables.Base;
            if (mTruckSlot == UnlockManager.TruckUnlockSlots.Tires)
                mTruckManager.UpdateTires(mTruckUnlock);

            mTruckManager.EquipItem(mTruckSlot, mTruckUnlock);
            UpdateUI();
        }
    }

    /// <summary>
    /// Steps back one item and, like OnClickNextItem, only previews it. Each wrap check relies on
    /// the decremented enum value falling below Base.
    /// </summary>
    private void OnClickPrevItem()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        
        if (mOctopusScene)
        {
            mOctopusUnlock = mOctopusUnlock - 1;
            // Wrapping backward from Base lands on Pirate, the last member before Count, so
            // forward and backward cycling visit the same hats.
            if (mOctopusUnlock < UnlockManager.OctopusUnlockables.Base)
                mOctopusUnlock = UnlockManager.OctopusUnlockables.Pirate;
            mOctopusManager.EquipItem(mOctopusUnlock);
            UpdateUI();
        }
        else
        {
            mTruckUnlock = mTruckUnlock - 1;
            if (mTruckUnlock < UnlockManager.TruckUnlockables.Base)
                mTruckUnlock = UnlockManager.TruckUnlockables.Space;
            if (mTruckSlot == UnlockManager.TruckUnlockSlots.Tires)
                mTruckManager.UpdateTires(mTruckUnlock);

            mTruckManager.EquipItem(mTruckSlot, mTruckUnlock);
            UpdateUI();
        }
    }

    /// <summary>
    /// Acts on the state that CheckItem last reported. CanBuy caches the price in mItemAmount and
    /// opens the purchase box, whose buttons lead to PurchaseClicked or CancelClicked. Free stores
    /// the previewed item as equipped and returns to the selector. ExpLocked and MoneyLocked only
    /// refresh the panel.
    /// </summary>
    private void OnClickAction()
    {
        AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
        
        switch (mCurrentState)
        {
            case ItemState.CanBuy:
                if (mOctopusScene)
                {
                    mItemAmount = mStoreManager.GetCostHat(mOctopusUnlock);
                    mPurchaseBox.SetMessageText(mStrHatUnlocks[(int)mOctopusUnlock]);
                }
                else
                {
                    mItemAmount = mStoreManager.GetCostUnlock(mTruckUnlock, mTruckSlot);
                    mPurchaseBox.SetMessageText(mStrTruckUnlocks[(int) mTruckUnlock]);
                }

                mPurchaseBox.TextPrice.SetText(mItemAmount.ToString());
                mPurchaseBox.TextPrice.SetFont(Translator.Instance.GetFont());
                mPurchaseBox.OnEnter();
                break;
            case ItemState.Free:
                if (mOctopusScene)
                    mUnlockManager.Equip(mOctopusUnlock, true);
                else
                    mUnlockManager.Equip(mTruckUnlock, mTruckSlot, true);
                // OnClickBack reloads equipment from the manager, so the Equip call above has to
                // come first; otherwise the reload would show the old item again.
                OnClickBack();
                break;
        }

        UpdateUI();
    }
    #endregion

    #region UIPurchase_ItemEvents
    /// <summary>
    /// Commits the purchase. It unlocks and equips the previewed item, closes the box, deducts the
    /// price that OnClickAction cached, refreshes the panel and returns to the selector.
    /// </summary>
    private void PurchaseClicked()
    {
        if (mOctopusScene)
        {
            Debug.Log("Unlocking Current Hat: " + mOctopusUnlock.ToString());
            mUnlockManager.Unlock(mOctopusUnlock);
            mUnlockManager.Equip(mOctopusUnlock, true);
            OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.garageOctopusUpgrade, 0.0f);
        }
        else
        {
            Debug.Log("Unlocking Current Item: " + mTruckSlot.ToString() + " " + mTruckUnlock.ToString());
            mUnlockManager.Unlock(mTruckUnlock, mTruckSlot);
            mUnlockManager.Equip(mTruckUnlock, mTruckSlot, true);
            OctopieVOManager.Instance.PlayVOClip(OctopieVOManager.Instance.garageTruckUpgrade, 0.0f);
        }
        mPurchaseBox.OnExit();
        // The amount is negated so that it is deducted; for example, a cached price of 250 lowers
        // the bank by 250.
        mCurrencyManager.AddAmount(-mItemAmount);
        
        UpdateUI();

        OnClickBack();
    }

    /// <summary>
    /// Closes the box without changing unlocks, equipment or the bank, so the preview stays on
    /// screen.
    /// </summary>
    private void CancelClicked()
    {
        mPurchaseBox.OnExit();
    }
    #endregion

    /// <summary>
    /// Builds the detail-panel text and buy-button state for the current hat or truck item. Hats
    /// use their fixed description. Truck items other than Base show the full-set text with the
    /// requirement filled in, or the unlocked text once FullSet returns 0.
    /// </summary>
    private void UpdateUI()
    {
        string slotName = string.Empty;
        string unlockDesc = string.Empty;
        string txtDetails = string.Empty;
        if (mOctopusScene)
        {
            txtDetails = mPanelDetails.GetSlotDetail();
            slotName = mStrHatUnlocks[(int)mOctopusUnlock];
            unlockDesc = mStrHatDetails[(int)mOctopusUnlock];
        }
        else
        {
            txtDetails = mPanelDetails.GetSlotDetail(mTruckSlot);
            slotName = mStrTruckUnlocks[(int)mTruckUnlock];
            
            // if this is the base, no need to go through the full set.
            if (mTruckUnlock == UnlockManager.TruckUnlockables.Base)
            {
                unlockDesc = mStrTruckDescriptions[(int)mTruckUnlock];
            }
            else
            {
                int fullsetRequirement = mUnlockManager.FullSet(mTruckUnlock);
                if (fullsetRequirement != 0)
                {
                    unlockDesc = mStrTruckDescriptions[(int)mTruckUnlock];
                    // For example, a FullSet result of 3 replaces "%number" with "3" in the
                    // localised text.
                    unlockDesc = unlockDesc.Replace("%number", fullsetRequirement.ToString());
                }
                else
                {
                    unlockDesc = mStrTruckUnlocksDescriptions[(int) mTruckUnlock];
                }
            }
        }
        
        // The state is recomputed on every refresh, so OnClickAction acts on the state the panel
        // last displayed.
        mCurrentState = CheckItem();
        
        mPanelDetails.SwapBuyButtonSprite((int)mCurrentState);
        
        // hasState is true for CanBuy and Free and is passed to the panel. A price is filled in
        // for CanBuy and MoneyLocked, and ExpLocked replaces the description with where the item
        // unlocks.
        bool hasState = false;
        string strItemPrice = string.Empty;
        switch (mCurrentState)
        {
            case ItemState.CanBuy:
                if (mOctopusScene)
                    strItemPrice += mStoreManager.GetCostHat(mOctopusUnlock).ToString();
                else
                    strItemPrice += mStoreManager.GetCostUnlock(mTruckUnlock, mTruckSlot).ToString();
                hasState = true;
                break;
            case ItemState.MoneyLocked:
                if (mOctopusScene)
                    strItemPrice += mStoreManager.GetCostHat(mOctopusUnlock).ToString();
                else
                    strItemPrice += mStoreManager.GetCostUnlock(mTruckUnlock, mTruckSlot).ToString();
                break;
            case ItemState.Free:
                hasState = true;
                break;
            case ItemState.ExpLocked:
                unlockDesc = Translator.Instance.Token("UnlockAt") + " ";

                int hoodCost = 0;
                if (mOctopusScene)
                    hoodCost = mStoreManager.GetExpCostHat(mOctopusUnlock);
                else
                    hoodCost = mStoreManager.GetExpCostUnlock(mTruckUnlock);

                // Maps the experience cost to a neighbourhood number from 1 to 5. A cost of 0 to 3
                // gives 1, a cost of 9 gives 9/4 = 2 and then 3, and 16 or more gives 5 through
                // the cap.
                hoodCost /= 4;
                hoodCost++;
                if (hoodCost > 5)
                    hoodCost = 5;

                // The number picks the localised name token; for example, 3 reads
                // "Neighborhood3Name".
                unlockDesc += Translator.Instance.Token("Neighborhood" + hoodCost.ToString() + "Name");
                break;
        }

        mPanelDetails.SetDetailsPanel(slotName, unlockDesc, hasState, txtDetails, strItemPrice);
    }
    
    /// <summary>
    /// Checks run in priority order. An item that is unlocked or equipped is Free. Otherwise
    /// missing experience is checked before missing money, so an item lacking both is ExpLocked,
    /// and only an affordable item with enough experience is CanBuy.
    /// </summary>
    private ItemState CheckItem()
    {
        bool unlocked = true;
        bool equipped = true;
        bool canUnlock = true;
        bool enoughExp = true;
        
        // Bank and level are read fresh on each call, so a purchase or a level change shows at the
        // next UpdateUI.
        int bank = mCurrencyManager.Currency;
        int level = mExpManager.Level;
        
        if (mOctopusScene)
        {
            unlocked = mUnlockManager.IsUnlocked(mOctopusUnlock);
            equipped = mUnlockManager.IsEquipped(mOctopusUnlock);
            canUnlock = mStoreManager.CanAfford(bank, mOctopusUnlock);
            enoughExp = mStoreManager.EnoughExp(level, mOctopusUnlock);
        }
        else
        {
            unlocked = mUnlockManager.IsUnlocked(mTruckUnlock, mTruckSlot);
            equipped = mUnlockManager.IsEquipped(mTruckUnlock, mTruckSlot);
            canUnlock = mStoreManager.CanAfford(bank, mTruckUnlock, mTruckSlot);
            enoughExp = mStoreManager.EnoughExp(level, mTruckUnlock);
        }
        
        if (unlocked || equipped)
        {
            return ItemState.Free;
        }
        else if (!enoughExp)
        {
            return ItemState.ExpLocked;
        }
        else if (!canUnlock)
        {
            return ItemState.MoneyLocked;
        }
        
        return ItemState.CanBuy;
    }

    /// <summary>
    /// Starts a two-second lerp and turn toward the truck camera shot at mCameraIndex. Clearing the
    /// flag stops Process from restarting the move on later frames.
    /// </summary>
    private void UpdateCamera()
    {
        Transform camPos = mCameraPositions[mCameraIndex];
        ObjectMover.MoveObject(Camera.main.gameObject, ObjectMover.MoveType.Lerp, camPos.position, 2.0f, string.Empty, 0.001f);
        Camera.main.GetComponent<MainCamera>().TurnToFace(camPos.rotation, 2.0f, null);
        mUpdateCameraPosition = false;
    }

    /// <summary>
    /// Fills o_positions with the direct children of i_cameraObject in hierarchy order, so a
    /// child's sibling index is its camera index. Enter reads element 0, so the garage camera root
    /// needs at least one child.
    /// </summary>
    private void GetCameraLocations(GameObject i_cameraObject, ref Transform[] o_positions)
    {
        o_positions = new Transform[i_cameraObject.transform.childCount];
        for (int i = 0; i < i_cameraObject.transform.childCount; ++i)
        {
            o_positions[i] = i_cameraObject.transform.GetChild(i);
        }
    }
}
