using UnityEngine;
using Xunit;

public class ProgressTests
{
    static GameRun AtTitle(string dataPath = null)
    {
        GameRun game = new GameRun(dataPath);
        Assert.True(game.RunUntil("State: Title"), game.Output);
        return game;
    }

    [Fact]
    public void BankLevelPartsAndLessonsAreKeptForTheNextStart()
    {
        using (GameRun first = AtTitle())
        {
            first.Type("click mBtnOptions", "click mBtnCheats", "click mBtnMoney", "click mBtnExp",
                "click mButtonCancel", "click mButtonCancel", "touch 10 10", "release", "click mBtnExit", "frames 30",
                "click mMainMenu/mBtnShop");
            Assert.True(first.RunUntil("State: Garage", 60), first.Output);
            first.Type("back", "click mBtnBody", "click mBtnNext", "click mBtnBuy", "click mPurchaseBox/mButtonOK");
            // Three more levels open the second borough.
            Signal.Send("AddExperience", 150 + 200 + 250);

            using (GameRun second = AtTitle(first.DataPath))
            {
                WorldManager world = WorldManager.Instance;
                Assert.Equal(900, world.mCurrencyManager.Currency);
                Assert.Equal(4, world.mExperienceManager.Level);
                Assert.True(world.UnlockManager.IsEquipped(UnlockManager.TruckUnlockables.Cowboy, UnlockManager.TruckUnlockSlots.Body));
                Assert.True(world.mTutorialManager.HasShownTutorial(GenericTutorialUI.Tutorial.Garage1));

                second.Type("click mMainMenu/mBtnShop");
                Assert.True(second.RunUntil("State: Garage", 60), second.Output);
                Assert.False(world.mUIManager.mTutorial.gameObject.activeSelf);
                second.Type("back");
                Assert.True(second.RunUntil("State: Title", 60), second.Output);

                second.Type("click mMainMenu/mBtnPlay");
                Assert.True(second.RunUntil("State: World", 60), second.Output);
                Assert.True(world.mBoroughManager.BoroughByIndex(1).Unlocked);
                Assert.False(world.mBoroughManager.BoroughByIndex(2).Unlocked);
            }
        }
    }

    [Fact]
    public void ResetShowsTheLessonsAgain()
    {
        using (GameRun game = AtTitle())
        {
            game.Type("click mMainMenu/mBtnShop");
            Assert.True(game.RunUntil("State: Garage", 60), game.Output);
            TutorialManager lessons = WorldManager.Instance.mTutorialManager;
            Assert.True(lessons.HasShownTutorial(GenericTutorialUI.Tutorial.Garage1));
            game.Type("back", "back");
            Assert.True(game.RunUntil("State: Title", 60), game.Output);

            game.Type("click mBtnOptions", "click mBtnCheats", "click mBtnReset");
            Assert.False(lessons.HasShownTutorial(GenericTutorialUI.Tutorial.Garage1));
        }
    }
}
