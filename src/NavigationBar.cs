/*
 * Runs the navigation bar with its back button, play button and bank total. OnEnter writes the
 * current Currency, plays the enter animation and subscribes to the hardware back signal. OnExit
 * unsubscribes and either plays the exit animation or hides the bar at once. While the currency
 * manager reports Updating, Update copies its ShowAmount into the text every frame.
 */
using UnityEngine;
using UnityEngine.UI;

public class NavigationBar : MonoBehaviour
{
  [SerializeField] private Button mBtnBack;
  [SerializeField] private Button mBtnPlay;
  [SerializeField] private Text mTextBank;
  public Animation mAnimator;
  public string mEnterAnimation;
  public string mExitAnimation;
  private CurrencyManager mCurrencyManager;

  public Button ButtonBack
  {
    get
    {
      return this.mBtnBack;
    }
  }

  public Button ButtonPlay
  {
    get
    {
      return this.mBtnPlay;
    }
  }

  public Text TextBank
  {
    get
    {
      return this.mTextBank;
    }
  }

  /// <summary>
  /// Initialize must run before the bar is first activated, because this reads mCurrencyManager
  /// without a null check.
  /// </summary>
  private void Update()
  {
    if (!this.mCurrencyManager.Updating)
      return;
    this.mTextBank.text = this.mCurrencyManager.ShowAmount.ToString();
  }

  public void Initialize()
  {
    this.mCurrencyManager = WorldManager.Instance.mCurrencyManager;
    this.mBtnBack.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickBack));
    this.mBtnPlay.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickPlay));
  }

  public void OnEnter(bool i_showPlayBtn = false)
  {
    this.mTextBank.text = WorldManager.Instance.mCurrencyManager.Currency.ToString();
    this.gameObject.SetActive(true);
    if (this.mAnimator != null)
      this.mAnimator.Play(this.mEnterAnimation);
    this.EnablePlayBtn(i_showPlayBtn);
    Signal.AddListener("BackButtonPressed", new Callback(this.OnBackButtonPressed));
  }

  public void OnExit()
  {
    Signal.RemoveListener("BackButtonPressed", new Callback(this.OnBackButtonPressed));
    if (this.mAnimator != null)
      this.mAnimator.Play(this.mExitAnimation);
    else
      this.Exit();
  }

  public void Exit()
  {
    this.gameObject.SetActive(false);
  }

  public void EnablePlayBtn(bool i_value)
  {
    this.mBtnPlay.gameObject.SetActive(i_value);
  }

  private void OnClickPlay()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    Signal.Send("PlayPressed");
  }

  private void OnClickBack()
  {
    // Back is ignored while the unlock box is showing. The UpsightWrapper call is made only when
    // the play button is visible, and the hardware back signal follows this same path.
    if (WorldManager.Instance.mUIManager.mUnlockBox.isActiveAndEnabled)
      return;
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    if (this.mBtnPlay.gameObject.activeSelf)
      UpsightWrapper.ShopScreenBackButton();
    Signal.Send("BackPressed");
  }

  private void OnBackButtonPressed()
  {
    this.OnClickBack();
  }
}
