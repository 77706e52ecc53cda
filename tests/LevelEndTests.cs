/*
 * These tests play whole levels through LevelPlay and GameRun and check what a level's end does.
 * Signal listeners count the game's events into local variables, which the tests compare with the
 * end screen and with the saved state. LevelPlay.Serve receives a lambda that reads the cleared
 * count live, so it sees the count as the listeners raise it. A second GameRun on the same
 * DataPath checks that the money, best score and level were saved. The other tests cover aiming
 * the fling, the experience bar opening the next borough, and pausing and resuming.
 */
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class LevelEndTests
{
    [Fact]
    public void TheFlungOctopusFallsThroughThePegsToTheEndScreenWhichBanksTheLevel()
    {
        using (GameRun game = LevelPlay.AtLevel(LevelPlay.WithoutObstacles))
        {
            // Each counter is raised by one listener below. delivered and tips add up the score
            // signals, and their sum is what the end screen must bank.
            int cleared = 0, launch = 0, hit = 0, bottom = 0, delivered = 0, tips = 0;
            Signal.AddListener("OpportunityCleared", () => cleared++);
            Signal.AddListener("LaunchSelf", () => launch++);
            Signal.AddListener<Vector3>("HitBuilding", at => hit++);
            Signal.AddListener("HitBottom", () => bottom++);
            Signal.AddListener<int>("AddScore", n => delivered += n);
            Signal.AddListener<int>("AddTipScore", n => tips += n);
            LevelPlay.Serve(game, () => cleared, 20);
            game.Type("frames 30");
            Assert.Equal(1, launch);

            // Drawn back and let go, the octopus flies into the roof, then falls through the peg board past the floors' tips.
            game.Type("touch 360 400", "touch 360 200", "frames 5", "release");
            Assert.True(game.RunUntil("mTitleText: AWESOME JOB!", 600), game.Output);
            Assert.Contains("New Music Track : Level1", game.Output);
            Assert.Contains("New Music Track : Results", game.Output);
            Assert.Equal(1, hit);
            Assert.True(bottom > 0);
            // For example, 180 delivered plus 40 in tips gives 220. That is under 250, so the
            // expected level below stays 1.
            int earned = delivered + tips;
            Assert.True(game.RunUntil("mTextBest: " + earned, 300), game.Output);
            Assert.Contains("mTextTotalCash: " + earned, game.Output);
            WorldManager world = WorldManager.Instance;
            Assert.Equal(earned, world.mCurrencyManager.Currency);
            Assert.Equal(earned, world.mBoroughManager.Borough.Level.HighScore);
            // 250 is the threshold at which the test expects the first level-up.
            int level = earned >= 250 ? 2 : 1;
            Assert.Equal(level, world.mExperienceManager.Level);

            // What the new level opens, hats first, then the cowboy parts, shown one by one (after the lesson on unlocks).
            Assert.True(game.RunUntil("mTitleText: NEW HAT!", 300), game.Output);
            game.Type("touch 360 640", "release");
            // At most five Cancel presses are made, stopping as soon as the unlock box closes, so
            // the loop ends even if the box stays open.
            for (int i = 0; i < 5 && world.mUIManager.mUnlockBox.gameObject.activeSelf; i++)
            {
                game.Type("click mButtonCancel");
            }
            Assert.Contains("mTitleText: NEW TRUCK PARTS!", game.Output);
            game.Type("frames 5", "back");
            Assert.True(game.RunUntil("State: World", 60), game.Output);

            // The level played again rises after its first section (its slingshot's look-around set anew).
            int mark = game.Output.Length;
            game.Type("frames 40", "touch 360 640", "release", "frames 30", "click mWorldBoroughDetails/mBtnPlay");
            Assert.True(game.RunUntil("mTextCustomers: 10", 300, mark), game.Output.Substring(mark));
            // The listeners from the first play are still attached, so the count is reset before
            // serving again, this time to a target of 10.
            cleared = 0;
            LevelPlay.Serve(game, () => cleared, 10);
            game.Type("frames 120");
            Assert.Equal(5, world.mAscentManager.CurrentFloorIndex);
            Assert.Equal(0, EngineLoop.ExceptionCount);

            // The new run reads the saves left in the first run's DataPath. world is fetched again
            // because Instance now belongs to this run.
            using (GameRun next = new GameRun(game.DataPath))
            {
                Assert.True(next.RunUntil("State: Title"), next.Output);
                world = WorldManager.Instance;
                Assert.Equal(earned, world.mCurrencyManager.Currency);
                Assert.Equal(earned, world.mBoroughManager.BoroughByIndex(0).Levels[0].HighScore);
                Assert.Equal(level, world.mExperienceManager.Level);
            }
        }
    }

    [Fact]
    public void AFlingAimedAsideHitsItsWindowAndABarFilledToItsEndOpensTheNextBoroughWithItsTown()
    {
        // Ten experience short of the first borough's four levels, so the level fills its bar.
        using (GameRun game = LevelPlay.AtLevel(() => { LevelPlay.WithoutObstacles(); WorldManager.Instance.mExperienceManager.SetLevelExperience(3, 240); }))
        {
            WorldManager world = WorldManager.Instance;
            int cleared = 0;
            Vector3 hit = Vector3.zero;
            Signal.AddListener("OpportunityCleared", () => cleared++);
            // Each hit overwrites the value, so after the level this holds the flying octopus's
            // position at its last building hit.
            Signal.AddListener<Vector3>("HitBuilding", at => hit = world.mGameplayOctopus.mOctopusFly.transform.position);
            LevelPlay.Serve(game, () => cleared, 20);
            // Aimed aside, the flung octopus flies at the window that its reticle marks.
            game.Type("frames 30", "touch 360 400", "touch 200 200", "frames 30");
            // The aim is read while the finger is still held, after 30 frames, and before release.
            Vector3 aim = world.mGameplayLauncher.ReticleObject.transform.position;
            game.Type("release");
            Assert.True(game.RunUntil("mTitleText: AWESOME JOB!", 600), game.Output);
            // A distance over 1 in x proves the shot was really aimed aside. Landing within 0.5 of
            // the reticle proves it hit there. The message prints both values to three decimals.
            Assert.True(Mathf.Abs(aim.x) > 1f && Mathf.Abs(hit.x - aim.x) < 0.5f, $"{aim.x:F3} {hit.x:F3}");

            Transform bar = world.mUIManager.mGameplayEndScreen.transform.Find("mProgressbar");
            Assert.True(game.RunUntil("mTitleText: NEW", 600), game.Output);
            // A filler width of 100 is what the test takes as a full bar.
            Assert.Equal(100f, bar.Find("mImageFiller").GetComponent<Image>().rectTransform.sizeDelta.x);
            Assert.True(bar.Find("mMilesStones3").GetComponent<MileStone>().Unlocked);
            game.Type("touch 360 640", "release");
            // Up to eight dialogs are cancelled until the borough's unlock appears. The box then
            // still shows its item image.
            for (int i = 0; i < 8 && !game.Output.Contains("mTitleText: NEW NEIGHBORHOOD!"); i++)
            {
                game.Type("click mButtonCancel");
            }
            // Passing true includes inactive images, so the item image is found even if its object
            // is hidden.
            Image town = world.mUIManager.mUnlockBox.GetComponentsInChildren<Image>(true).First(image => image.name == "mImageItem");
            Assert.Equal("mSpriteTowns1", town.sprite.name);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }

    [Fact]
    public void PauseButtonBackKeyOrAppPauseFreezeTheLevelUntilResumeResetOrQuit()
    {
        using (GameRun game = LevelPlay.AtLevel())
        {
            GameObject menu = WorldManager.Instance.mUIManager.mHUD.PauseScreen.gameObject;
            // A second tap finds the pause button hidden with the gameplay panel.
            game.Type("frames 10", "click mBtnPause", "click mBtnPause");
            Assert.Contains("No active button named mBtnPause", game.Output);
            // Time.time is sampled and must not move over 30 frames, showing that a time scale of
            // 0 froze game time and did not merely slow it.
            float time = Time.time;
            game.Type("frames 30");
            Assert.True(menu.activeInHierarchy && Time.timeScale == 0f && Time.time == time);
            game.Type("click mBtnResume", "frames 1");
            // A single frame after resuming is enough for game time to pass again.
            Assert.True(!menu.activeInHierarchy && Time.timeScale == 1f && Time.time > time);

            // The back key pauses and, again, resumes; the app sent to the background pauses.
            game.Type("back");
            Assert.True(menu.activeInHierarchy && Time.timeScale == 0f);
            game.Type("back");
            Assert.True(!menu.activeInHierarchy && Time.timeScale == 1f);
            // The app is sent to the background for 30 frames and then brought back. The pause
            // menu must be showing on its return.
            game.Type("background", "frames 30", "foreground");
            Assert.True(menu.activeInHierarchy && Time.timeScale == 0f);

            // Reset starts the level again; Quit leaves for the title.
            int mark = game.Output.Length;
            game.Type("click mBtnReset");
            // mark keeps RunUntil from matching the customer line logged when the level first
            // started.
            Assert.True(game.RunUntil("mTextCustomers: 10", 300, mark), game.Output);
            Assert.Equal(1f, Time.timeScale);
            game.Type("click mBtnPause", "click mBtnQuit");
            Assert.True(game.RunUntil("State: Title", 60), game.Output);
            // Both Reset and Quit must restore a time scale of 1, or the frozen time would carry
            // into the restarted level or the title.
            Assert.Equal(1f, Time.timeScale);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }
}
