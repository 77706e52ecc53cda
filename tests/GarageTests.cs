/*
 * These tests play the garage through the game's own input script. GameRun starts a game, RunUntil
 * waits for a logged line, and Type feeds clicks, touches, key presses and frame waits in order.
 * The first test grants money and experience through the cheat buttons and checks that the saved
 * truck parts are worn. It then buys one Cowboy part and finds that the next part neither opens a
 * purchase nor costs anything. The second test skips the money cheat and finds that the same part
 * opens no purchase and stays locked.
 */
using UnityEngine;
using Xunit;

public class GarageTests
{
    [Fact]
    public void BuyAPartTheLevelAllowsButNotOneAboveIt()
    {
        using (GameRun game = new GameRun())
        {
            Assert.True(game.RunUntil("State: Title"), game.Output);
            // The Submarine tires stay on beside a Space roof (a theme after theirs), as the garage puts the saved parts on.
            UnlockManager unlocks = WorldManager.Instance.UnlockManager;
            unlocks.Unlock(UnlockManager.TruckUnlockables.Submarine, UnlockManager.TruckUnlockSlots.Tires);
            unlocks.Equip(UnlockManager.TruckUnlockables.Submarine, UnlockManager.TruckUnlockSlots.Tires);
            unlocks.Unlock(UnlockManager.TruckUnlockables.Space, UnlockManager.TruckUnlockSlots.Roof);
            unlocks.Equip(UnlockManager.TruckUnlockables.Space, UnlockManager.TruckUnlockSlots.Roof);
            // A thousand in the bank and level one, which opens the Cowboy parts; the unlock dialogs and their lesson closed.
            game.Type("click mBtnOptions", "click mBtnCheats", "click mBtnMoney", "click mBtnExp",
                "click mButtonCancel", "click mButtonCancel", "touch 10 10", "release", "click mBtnExit", "frames 30",
                "click mMainMenu/mBtnShop");
            Assert.True(game.RunUntil("State: Garage", 60), game.Output);
            WorldManager world = WorldManager.Instance;
            // The tires unlocked and equipped above are still shown on the lifted truck, even
            // though the roof equipped beside them comes from another theme.
            Assert.True(world.mGarageLift.transform.Find("GarageTruck/mTires/Submarine").gameObject.activeSelf);

            // The garage lesson shows first; back closes it.
            game.Type("back", "click mBtnBody", "click mBtnNext", "click mBtnBuy", "click mPurchaseBox/mButtonOK");
            // 900 is the thousand from the money cheat less the Cowboy body's price of 100, which
            // the output reports below.
            Assert.Equal(900, world.mCurrencyManager.Currency);
            Assert.True(world.UnlockManager.IsEquipped(UnlockManager.TruckUnlockables.Cowboy, UnlockManager.TruckUnlockSlots.Body));
            Assert.Contains("Collect 4 more Cowboy parts", game.Output);
            Assert.Contains("mTextItemName: Cowboy Body", game.Output);
            Assert.Contains("mTextPrice: 100", game.Output);

            // The next part is one the test expects to need a higher level. So Buy must neither
            // open the purchase box nor take money, and the bank stays at 900.
            game.Type("click mBtnNext", "click mBtnBuy");
            Assert.False(world.mUIManager.mPurchaseBox.gameObject.activeSelf);
            Assert.Equal(900, world.mCurrencyManager.Currency);
            // The two backs close the part selection and the details panel, and the twenty frames
            // give them time to finish closing before the check.
            game.Type("back", "back", "frames 20");
            Assert.False(world.mUIManager.mGaragePartSelect.gameObject.activeInHierarchy || world.mUIManager.mGaragePanelDetails.gameObject.activeSelf);
            // The engine loop counted no exceptions during the whole run.
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }

    [Fact]
    public void APartTheBankCannotPayForOpensNoPurchase()
    {
        using (GameRun game = new GameRun())
        {
            Assert.True(game.RunUntil("State: Title"), game.Output);
            // This is the first test's cheat sequence without mBtnMoney, so no cheat money reaches
            // the bank.
            game.Type("click mBtnOptions", "click mBtnCheats", "click mBtnExp",
                "click mButtonCancel", "click mButtonCancel", "touch 10 10", "release", "click mBtnExit", "frames 30",
                "click mMainMenu/mBtnShop");
            Assert.True(game.RunUntil("State: Garage", 60), game.Output);

            // This is the same path to the Cowboy body as in the first test, but with no OK press,
            // since no purchase box is expected to open.
            game.Type("back", "click mBtnBody", "click mBtnNext", "click mBtnBuy");
            Assert.False(WorldManager.Instance.mUIManager.mPurchaseBox.gameObject.activeSelf);
            Assert.False(WorldManager.Instance.UnlockManager.IsUnlocked(UnlockManager.TruckUnlockables.Cowboy, UnlockManager.TruckUnlockSlots.Body));
        }
    }
}
