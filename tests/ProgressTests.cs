/*
 * Checks that progress written by one GameRun is read back by a second run started on the same
 * data folder. The first run sets a level's best score, uses the cheat menu for money and
 * experience, buys a truck body and sees the garage lesson. The nested second run, given
 * first.DataPath, asserts each of these came back and that borough unlocks follow the loaded
 * level. A second test checks that the cheat reset clears the lesson flags.
 */
using UnityEngine;
using Xunit;

public class ProgressTests
{
    [Fact]
    public void BankLevelPartsScoresAndLessonsAreKeptForTheNextStart()
    {
        using (GameRun first = GameRun.AtTitle())
        {
            // A level's best score, as the end screen keeps it: it reaches the file with the next save.
            BoroughManager map = WorldManager.Instance.mBoroughManager;
            // Scores are kept on the borough's levels, so the first borough is selected before its
            // first level gets 750.
            map.Borough = map.BoroughByIndex(0);
            map.Borough.Levels[0].UpdateScore(750);
            // Cheat money and experience, closing both boxes, then on to the shop; per the comment
            // above, the score reaches the file only with a later save.
            first.Type("click mBtnOptions", "click mBtnCheats", "click mBtnMoney", "click mBtnExp",
                "click mButtonCancel", "click mButtonCancel", "touch 10 10", "release", "click mBtnExit", "frames 30",
                "click mMainMenu/mBtnShop");
            Assert.True(first.RunUntil("State: Garage", 60), first.Output);
            // The bought body is the Cowboy body that the second run finds equipped.
            first.Type("back", "click mBtnBody", "click mBtnNext", "click mBtnBuy", "click mPurchaseBox/mButtonOK");
            // Three more levels open the second borough.
            Signal.Send("AddExperience", 150 + 200 + 250);

            using (GameRun second = GameRun.AtTitle(first.DataPath))
            {
                WorldManager world = WorldManager.Instance;
                // 900 is the cheat's 1000 less the 100 spent on the body.
                Assert.Equal(900, world.mCurrencyManager.Currency);
                Assert.Equal(4, world.mExperienceManager.Level);
                Assert.True(world.UnlockManager.IsEquipped(UnlockManager.TruckUnlockables.Cowboy, UnlockManager.TruckUnlockSlots.Body));
                Assert.True(world.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Garage1));
                Assert.Equal(750, world.mBoroughManager.BoroughByIndex(0).Levels[0].HighScore);

                second.Type("click mMainMenu/mBtnShop");
                Assert.True(second.RunUntil("State: Garage", 60), second.Output);
                // Garage1 was saved as shown, so the lesson does not open again.
                Assert.False(world.mUIManager.mTutorial.gameObject.activeSelf);
                second.Type("back");
                Assert.True(second.RunUntil("State: Title", 60), second.Output);

                second.Type("frames 20", "click mMainMenu/mBtnPlay");
                Assert.True(second.RunUntil("State: World", 60), second.Output);
                // Level 4 opens the second borough but not the third.
                Assert.True(world.mBoroughManager.BoroughByIndex(1).Unlocked);
                Assert.False(world.mBoroughManager.BoroughByIndex(2).Unlocked);

                // The next level announces only what it opens: the saved level's unlocks were caught up at the start.
                second.Type("back", "frames 10", "back", "frames 30", "click mBtnOptions", "click mBtnCheats", "click mBtnExp");
                // Only the new level's unlock is announced, not the cowboy wearable from an
                // earlier level.
                Assert.Contains("Theme - TimeMachine", second.Output);
                Assert.DoesNotContain("Wearable - Cowboy", second.Output);
            }
        }
    }

    [Fact]
    public void ResetShowsTheLessonsAgain()
    {
        using (GameRun game = GameRun.AtTitle())
        {
            game.Type("click mMainMenu/mBtnShop");
            Assert.True(game.RunUntil("State: Garage", 60), game.Output);
            TutorialManager lessons = WorldManager.Instance.mTutorialManager;
            // Just opening the garage marks Garage1 as shown.
            Assert.True(lessons.HasShownTutorial(GenericTutorialUI.Tutorial.Garage1));
            game.Type("back", "back");
            Assert.True(game.RunUntil("State: Title", 60), game.Output);

            game.Type("frames 20", "click mBtnOptions", "click mBtnCheats", "click mBtnReset");
            // Reset clears the flag at once, with no restart needed.
            Assert.False(lessons.HasShownTutorial(GenericTutorialUI.Tutorial.Garage1));
        }
    }
}
