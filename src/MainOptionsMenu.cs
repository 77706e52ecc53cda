/*
 * Runs the options screen and its sub-panels for the main menu. Initialize caches the audio
 * singletons and the owning MainMenu and wires the buttons and toggles. OnEnter and OnExit show
 * and hide the screen and set every object in mDisableWhenOpen to the opposite state. Sub-panels
 * (options, credits, GameShakers, privacy) are switched by calling ChangeMenu to hide them all and
 * then activating one. The music and SFX toggles mute the audio managers and write the muted state
 * to the save file.
 */
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class MainOptionsMenu : MonoBehaviour
{
  [SerializeField] private Button mBtnExit;
  [SerializeField] private Button mBtnCheats;
  [SerializeField] private Button mBtnSound;
  [SerializeField] private Toggle mToggleMusic;
  [SerializeField] private Toggle mToggleSFX;
  [SerializeField] private Slider mSliderMusic;
  [SerializeField] private Slider mSliderSFX;
  [SerializeField] private Slider mSliderVO;
  [SerializeField] private Slider mSliderAmbient;
  public OptionsMenu mCheatsMenu;
  public GameObject mOptionsMenu;
  public GameObject mCreditsMenu;
  public GameObject mGameShakersMenu;
  public GameObject mPrivacyMenu;
  public GameObject mBackButton;
  public List<GameObject> mDisableWhenOpen;
  public GameObject mBackground;
  private MusicManager mMusicManager;
  private AudioManager mAudioManager;
  private OctopieVOManager mOctopieVOManager;
  private AmbientAudioManager mAmbientAudioManager;
  private MainMenu mMainMenu;
  /// <summary>
  /// SetPrivacy sets this flag and BackButton clears it. While it is true, the back button returns
  /// to the privacy panel instead of the main options panel.
  /// </summary>
  private bool mPrivacyScreen;

  public void Initialize()
  {
    this.mMusicManager = MusicManager.Instance;
    this.mAudioManager = AudioManager.Instance;
    this.mOctopieVOManager = OctopieVOManager.Instance;
    this.mAmbientAudioManager = AmbientAudioManager.Instance;
    this.mMainMenu = WorldManager.Instance.mUIManager.mMainMenu;
    this.mBtnExit.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickExit));
    this.mBtnCheats.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickCheats));
    this.mBtnSound.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickEditSounds));
    this.mToggleMusic.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnToggleChangeMusic));
    this.mToggleSFX.onValueChanged.AddListener(new UnityEngine.Events.UnityAction<bool>(this.OnToggleChangeSFX));
    this.mCheatsMenu.Initialize();
  }

  public void OnEnter()
  {
    this.gameObject.SetActive(true);
    // ChangeMenu hides every sub-panel and shows the back button, so it must run before the
    // options panel is shown and the back button is hidden again.
    this.ChangeMenu();
    this.mOptionsMenu.SetActive(true);
    this.mBackButton.SetActive(false);
    this.mBackground.SetActive(true);
    for (int index = 0; index < this.mDisableWhenOpen.Count; ++index)
      this.mDisableWhenOpen[index].SetActive(false);
  }

  public void OnExit()
  {
    this.mCheatsMenu.OnExit();
    this.gameObject.SetActive(false);
    this.ChangeMenu();
    for (int index = 0; index < this.mDisableWhenOpen.Count; ++index)
      this.mDisableWhenOpen[index].SetActive(true);
    // Any open web content is closed on exit. GameObject.Find only sees an active object named
    // "WebLoader", and if either that object or its loader component is missing, the method simply
    // returns.
    GameObject webLoaderObject = GameObject.Find("WebLoader");
    if (webLoaderObject == null)
      return;
    WebContainerLoader webLoader = webLoaderObject.GetComponent<WebContainerLoader>();
    if (webLoader == null)
      return;
    webLoader.WebContentClosed();
  }

  /// <summary>
  /// Assigning isOn raises onValueChanged only when the value changes, so this also mutes or
  /// unmutes music and rewrites the save file. Assigning the value it already has does nothing.
  /// </summary>
  public void SetToogleMusic(bool i_value)
  {
    this.mToggleMusic.isOn = i_value;
  }

  public void SetToogleSFX(bool i_value)
  {
    this.mToggleSFX.isOn = i_value;
  }

  private void SaveMusicSoundOption(bool i_value)
  {
    SaveLoadManager.SaveLoadFile saveLoadFile = SaveLoadManager.Instance.GetSaveLoadFile();
    SaveLoadManager.SaveLoadRecord saveLoadRecord = saveLoadFile.GetSaveLoadRecord("music", true);
    SaveLoadManager.SaveLoadField saveLoadField = saveLoadRecord.GetSaveLoadField("musicToggle", true);
    saveLoadField.Boolean = i_value;
    SaveLoadManager.Instance.WriteSaveFileToDisk();
  }

  private void SaveSFXSoundOption(bool i_value)
  {
    SaveLoadManager.SaveLoadFile saveLoadFile = SaveLoadManager.Instance.GetSaveLoadFile();
    SaveLoadManager.SaveLoadRecord saveLoadRecord = saveLoadFile.GetSaveLoadRecord("sfx", true);
    SaveLoadManager.SaveLoadField saveLoadField = saveLoadRecord.GetSaveLoadField("sfxToggle", true);
    saveLoadField.Boolean = i_value;
    SaveLoadManager.Instance.WriteSaveFileToDisk();
  }

  private void OnSliderChangeMusic(float i_value)
  {
    this.mMusicManager.Volume = i_value;
  }

  private void OnSliderChangeSFX(float i_value)
  {
  }

  private void OnSliderChangeVO(float i_value)
  {
  }

  private void OnSliderChangeAmbient(float i_value)
  {
    this.mAmbientAudioManager.Volume = i_value;
  }

  private void OnToggleChangeMusic(bool i_value)
  {
    // On the toggle, true means sound on, but the manager and the save file both store the muted
    // state. Turning the toggle off therefore sets Mute to true and saves true.
    this.mMusicManager.Mute = !i_value;
    this.SaveMusicSoundOption(!i_value);
  }

  private void OnToggleChangeSFX(bool i_value)
  {
    // This single toggle mutes or unmutes sound effects, the voice manager and the ambient manager
    // together.
    this.mAudioManager.MuteAll(!i_value);
    this.mOctopieVOManager.Mute = !i_value;
    this.mAmbientAudioManager.Mute = !i_value;
    this.SaveSFXSoundOption(!i_value);
  }

  private void OnClickEditSounds()
  {
    this.mOptionsMenu.SetActive(false);
    // While the sound screen is up, the exit button acts as a back button. RemoveAllListeners
    // clears only listeners added from code, and OnClickBack later puts OnClickExit back.
    this.mBtnExit.onClick.RemoveAllListeners();
    this.mBtnExit.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickBack));
  }

  private void OnClickBack()
  {
    this.mOptionsMenu.SetActive(true);
    this.mBtnExit.onClick.RemoveAllListeners();
    this.mBtnExit.onClick.AddListener(new UnityEngine.Events.UnityAction(this.OnClickExit));
  }

  private void OnClickCheats()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    this.OnExit();
    this.mCheatsMenu.OnEnter();
  }

  private void OnClickExit()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    this.mBackground.SetActive(true);
    // EnableOptions(false) already calls this menu's OnExit and clears the main menu's options
    // flag. The OnExit call that follows repeats the same hiding steps.
    this.mMainMenu.EnableOptions(false);
    this.OnExit();
  }

  public void PopCredits()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    this.ChangeMenu();
    this.mCreditsMenu.SetActive(true);
  }

  public void PopGameShakers()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    this.ChangeMenu();
    this.mGameShakersMenu.SetActive(true);
  }

  public void HowToPlayButton()
  {
    // Before play starts, this clears the borough, sets the path node to 0, resets the map
    // follower and calls ResetTutorials, so the run begins from the start of the world map.
    WorldManager.Instance.mBoroughManager.Borough = null;
    WorldManager.Instance.mWorldMapPathFinder.CurrentNode = 0;
    WorldManager.Instance.mWorldMapNavFollower.Reset(true);
    WorldManager.Instance.mTutorialManager.ResetTutorials();
    this.OnExit();
    Signal.Send("PlayPressed");
  }

  public void PopPrivacy()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    this.ChangeMenu();
    this.mPrivacyMenu.SetActive(true);
  }

  public void BackButton()
  {
    if (!this.mPrivacyScreen)
    {
      AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
      this.ChangeMenu();
      this.mOptionsMenu.SetActive(true);
      this.mBackButton.SetActive(false);
    }
    else
    {
      // In privacy mode, back shows the privacy panel again, clears the flag, restores the
      // background that SetPrivacy hid, and closes any web content.
      this.PopPrivacy();
      this.mPrivacyScreen = false;
      this.mBackground.SetActive(true);
      GameObject.Find("WebLoader")?.GetComponent<WebContainerLoader>()?.WebContentClosed();
    }
  }

  public void SetPrivacy()
  {
    AudioManager.Instance.PlayEffect((int)GameplayFX.UIBUTTON, AudioManager.BUTTONKEY);
    this.mPrivacyScreen = true;
    this.ChangeMenu();
    // Hides every sub-panel and the background, leaving only the back button visible until
    // BackButton runs.
    this.mBackground.SetActive(false);
  }

  private void ChangeMenu()
  {
    this.mOptionsMenu.SetActive(false);
    this.mPrivacyMenu.SetActive(false);
    this.mGameShakersMenu.SetActive(false);
    this.mCreditsMenu.SetActive(false);
    this.mBackButton.SetActive(true);
  }
}
