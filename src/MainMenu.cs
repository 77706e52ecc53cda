/*
 * Drives the title screen. Initialize wires the buttons and prepares the options submenu, then
 * OnEnter and OnExit bracket each visit by subscribing and unsubscribing the "UpdateBank" and
 * "BackButtonPressed" signals and playing the enter or exit animation. The play, shop and MoreNick
 * buttons play a click sound and broadcast a signal instead of acting directly. The flags
 * mOptionsOpen and mQuitOpen record which overlay is showing, so the hardware back button closes
 * that overlay first.
 */
using System;
using UnityEngine;
using UnityEngine.UI;

public class MainMenu : MonoBehaviour
{
  [SerializeField] private MainOptionsMenu mOptionsMenu;
  [SerializeField] private GameObject mAnimationOctopie;
  [SerializeField] private GameObject mAnimaitonTruck;
  [SerializeField] private Button mBtnPlay;
  [SerializeField] private Button mBtnShop;
  [SerializeField] private Button mBtnOptions;
  [SerializeField] private Button mBtnMoreNick;
  public Animation mAnimator;
  public string mEnterAnimtion;
  public string mExitAnimation;
  public GameObject mReallyQuit;
  [SerializeField]
  private Text mTextBank;
  private CurrencyManager mCurrencyManager;
  private bool mOptionsOpen;
  private bool mQuitOpen;

  public Animation Animator
  {
    get
    {
      return this.mAnimator;
    }
  }

  public MainOptionsMenu Options
  {
    get
    {
      return this.mOptionsMenu;
    }
  }

  public Button ButtonPlay
  {
    get
    {
      return this.mBtnPlay;
    }
  }

  public Button ButtonShop
  {
    get
    {
      return this.mBtnShop;
    }
  }

  public Button ButtonOptions
  {
    get
    {
      return this.mBtnOptions;
    }
  }

  public Button ButtonMoreNick
  {
    get
    {
      return this.mBtnMoreNick;
    }
  }

  public string TextBank
  {
    set
    {
      this.mTextBank.text = value;
    }
  }

  /// <summary>
  /// Must run once before the first OnEnter, because it caches the currency manager that UpdateBank
  /// reads. Each call adds one more listener per button, so calling it twice would make every click
  /// run its handler twice.
  /// </summary>
  public void Initialize()
  {
    this.mCurrencyManager = WorldManager.Instance.mCurrencyManager;
    this.mOptionsMenu.Initialize();
    this.mBtnPlay.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickPlay));
    this.mBtnShop.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickShop));
    this.mBtnMoreNick.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickMoreNick));
    this.mBtnOptions.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickOptions));
  }

  public void OnEnter()
  {
    // These listeners exist only between OnEnter and OnExit, so bank updates and back presses do
    // not reach this menu while it is not entered.
    Signal.AddListener("UpdateBank", new Callback(this.UpdateBank));
    Signal.AddListener("BackButtonPressed", new Callback(this.OnBackButtonPressed));
    this.mOptionsOpen = false;
    this.mQuitOpen = false;
    this.mAnimationOctopie.gameObject.SetActive(true);
    this.mAnimaitonTruck.gameObject.SetActive(true);
    this.gameObject.SetActive(true);
    if (this.mAnimator == null)
      return;
    this.mAnimator.Play(this.mEnterAnimtion);
  }

  public void OnExit()
  {
    Signal.RemoveListener("UpdateBank", new Callback(this.UpdateBank));
    Signal.RemoveListener("BackButtonPressed", new Callback(this.OnBackButtonPressed));
    this.mOptionsMenu.gameObject.SetActive(false);
    // Without an animator the menu hides at once. With one, only the exit animation starts here,
    // and the object stays active until something calls Exit.
    if (this.mAnimator == null)
      this.Exit();
    else
      this.mAnimator.Play(this.mExitAnimation);
  }

  public void Exit()
  {
    this.gameObject.SetActive(false);
  }

  /// <summary>
  /// Opening options hides both background animations and the options button, and closing restores
  /// them. OnBackButtonPressed checks this flag first.
  /// </summary>
  public void EnableOptions(bool i_value)
  {
    this.mOptionsOpen = i_value;
    if (i_value)
      this.mOptionsMenu.OnEnter();
    else
      this.mOptionsMenu.OnExit();
    this.mAnimationOctopie.gameObject.SetActive(!i_value);
    this.mAnimaitonTruck.gameObject.SetActive(!i_value);
    this.mBtnOptions.gameObject.SetActive(!i_value);
  }

  public void EnableQuitPanel(bool i_value)
  {
    this.mQuitOpen = i_value;
    // Opening the quit panel also closes the options submenu through its OnExit, so the two
    // overlays are not shown together.
    if (i_value)
    {
      this.mReallyQuit.SetActive(true);
      this.mOptionsMenu.OnExit();
    }
    else
      this.mReallyQuit.SetActive(false);
    this.mAnimationOctopie.gameObject.SetActive(!i_value);
    this.mAnimaitonTruck.gameObject.SetActive(!i_value);
    this.mBtnOptions.gameObject.SetActive(!i_value);
  }

  private void UpdateBank()
  {
    // Shows the current Currency total each time an "UpdateBank" signal arrives while the menu is
    // entered.
    this.mTextBank.text = this.mCurrencyManager.Currency.ToString();
  }

  private void OnClickPlay()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    Signal.Send("PlayPressed");
  }

  private void OnClickShop()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    Signal.Send("ShopPressed");
  }

  private void OnClickMoreNick()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    Signal.Send("MoreNickPressed");
  }

  private void OnClickOptions()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    this.EnableOptions(true);
  }

  /// <summary>
  /// The order matters: EnableOptions shows the main options panel, and SetPrivacy then hides it
  /// along with the background to switch to the privacy screen.
  /// </summary>
  public void ForcePrivacyPolicy()
  {
    this.EnableOptions(true);
    this.mOptionsMenu.SetPrivacy();
  }

  private void OnBackButtonPressed()
  {
    // Back presses are handled in priority order. Open web content is closed first and nothing
    // else happens. Otherwise open options close, then an open quit panel closes, and from the
    // bare menu the quit panel opens. For example, two presses on the bare menu open the quit
    // panel and then close it. GameObject.Find only sees an active object named "WebLoader".
    GameObject webLoaderObject = GameObject.Find("WebLoader");
    if (webLoaderObject != null)
    {
      WebContainerLoader webLoader = webLoaderObject.GetComponent<WebContainerLoader>();
      if (webLoader != null && webLoader.WebContentCurrentlyOpen())
      {
        webLoader.WebContentClosed();
        return;
      }
    }
    if (this.mOptionsOpen)
      this.EnableOptions(false);
    else if (this.mQuitOpen)
      this.EnableQuitPanel(false);
    else
      this.EnableQuitPanel(true);
  }

  public void OnReallyQuitClose()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    this.EnableQuitPanel(false);
  }

  public void OnQuit()
  {
    Debug.Log("Quit Game");
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    Application.Quit();
  }
}
