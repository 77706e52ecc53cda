/*
 * Drives the title screen by typed clicks and back presses, checking each step by the state
 * reached, by objects found by name, and by the calls recorded by Upsight and WebViewObject. Each
 * run is in its own using block; a nested run on first.DataPath starts from the saved settings.
 */
using System.IO;
using LanvaZa;
using UnityEngine;
using Xunit;

public class TitleTests
{
    /// <summary>
    /// GameObject.Find only returns active objects, so this checks visibility, not existence.
    /// </summary>
    static bool Shown(string name) => GameObject.Find(name) != null;

    [Fact]
    public void PlayAndShopLeaveTheTitleAfterTheMenuCloses()
    {
        using (GameRun game = GameRun.AtTitle())
        {
            game.Type("click mBtnPlay");
            Assert.True(game.RunUntil("State: World", 60), game.Output);
            // Twenty frames after World let the menu finish closing before it is checked.
            game.Type("frames 20");
            Assert.False(Shown("mMainMenu"));
        }
        // A fresh run for the shop, since the first has left the title.
        using (GameRun game = GameRun.AtTitle())
        {
            game.Type("click mBtnShop");
            Assert.True(game.RunUntil("State: Garage", 60), game.Output);
            Assert.Contains("milestone:enter_shop_screen", Upsight.Recorded);
        }
    }

    [Fact]
    public void MoreIsRecordedAndBackTogglesTheQuitPrompt()
    {
        using (GameRun game = GameRun.AtTitle())
        {
            // Back after the More click opens the quit prompt; a second back closes it.
            game.Type("click mBtnMoreNick", "back");
            Assert.Contains("milestone:more_nick_click", Upsight.Recorded);
            Assert.True(Shown("mReallyQuit"));
            game.Type("back");
            Assert.False(Shown("mReallyQuit"));
            // Back opens the prompt again, and Quit asks the application to quit.
            game.Type("back", "click Quit");
            Assert.True(Application.QuitRequested);
        }
    }

    [Fact]
    public void SoundTogglesMuteTheManagersAndAreKeptForTheNextStart()
    {
        using (GameRun first = GameRun.AtTitle())
        {
            // The two toggles between them mute music, voice and ambient sound.
            first.Type("click mBtnOptions", "click mToggleMusic", "click mToggleSFX");
            Assert.True(MusicManager.Instance.Mute);
            Assert.True(OctopieVOManager.Instance.Mute);
            Assert.True(AmbientAudioManager.Instance.Mute);

            // A second run on the same data folder starts with the saved mutes, so the music
            // toggle reads off.
            using (GameRun.AtTitle(first.DataPath))
            {
                Assert.True(MusicManager.Instance.Mute);
                Assert.True(AmbientAudioManager.Instance.Mute);
                first.Type("click mBtnOptions");
                Assert.False(GameObject.Find("mToggleMusic").GetComponent<UnityEngine.UI.Toggle>().isOn);
            }
        }
    }

    [Fact]
    public void HowToPlayResetsTheLessonsAndPlays()
    {
        using (GameRun game = GameRun.AtTitle())
        {
            game.Type("click mBtnOptions", "click HowToPlay");
            // Checked by reaching World with the menu closed, as Play does.
            Assert.True(game.RunUntil("State: World", 60), game.Output);
            game.Type("frames 20");
            Assert.False(Shown("mMainMenu"));
        }
    }

    [Fact]
    public void LegalPagesOpenTheLocalCopyInTheWebViewAndClose()
    {
        using (GameRun game = GameRun.AtTitle())
        {
            game.Type("click mBtnOptions", "click Privacy", "click Eula");
            // Eula loads the eula.htm copy from the data folder as a file URL.
            Assert.Contains("load:file://" + Path.Combine(game.DataPath, "eula.htm"), WebViewObject.Recorded);
            game.Type("click mBackButton");
            // The last recorded web view call is the close.
            Assert.Equal("close", WebViewObject.Recorded[WebViewObject.Recorded.Count - 1]);

            // The back key closes an open page, and only that.
            game.Type("click Privacy", "click Eula", "back");
            Assert.Equal("close", WebViewObject.Recorded[WebViewObject.Recorded.Count - 1]);
            // The options panel still shows, so back did not also leave options.
            Assert.True(WorldManager.Instance.mUIManager.mMainMenu.Options.gameObject.activeInHierarchy);
        }
    }

    [Fact]
    public void DebugMenuGivesMoneyAndALevelThenResets()
    {
        using (GameRun game = GameRun.AtTitle())
        {
            // The money cheat gives 1000, shown in the bank text, and the experience cheat gives
            // level 1 with its unlock box.
            game.Type("click mBtnOptions", "click mBtnCheats", "click mBtnMoney", "click mBtnExp");
            WorldManager world = WorldManager.Instance;
            Assert.Equal(1000, world.mCurrencyManager.Currency);
            Assert.Contains("mTextBank: 1000", game.Output);
            Assert.Equal(1, world.mExperienceManager.Level);
            Assert.True(world.mUIManager.mUnlockBox.gameObject.activeSelf);

            game.Type("click mBtnReset");
            // Reset returns money and level to zero.
            Assert.Equal(0, world.mCurrencyManager.Currency);
            Assert.Equal(0, world.mExperienceManager.Level);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }
}
