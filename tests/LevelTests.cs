using System;
using System.Linq;
using UnityEngine;
using Xunit;

public class LevelTests
{
    [Fact]
    public void APizzaInTheWindowPaysTheCustomerAndTenServedRaiseTheLiftToTheTop()
    {
        using (GameRun game = LevelPlay.AtLevel(LevelPlay.WithoutObstacles))
        {
            int cleared = 0, top = 0;
            Signal.AddListener("OpportunityCleared", () => cleared++);
            Signal.AddListener("AscendComplete", () => top++);
            LevelPlay.Serve(game, () => cleared, 1);
            Assert.Contains("mTextBank: 10", game.Output);
            Assert.Contains("PlusScore(Clone): +10", game.Output);

            // The tenth customer served: the octopus looks around, the lift takes it five floors up.
            LevelPlay.Serve(game, () => cleared, 10);
            game.Type("frames 120");
            Assert.Equal(5, WorldManager.Instance.mAscentManager.CurrentFloorIndex);
            Assert.Equal(0, top);
            LevelPlay.Serve(game, () => cleared, 20);
            game.Type("frames 30");
            Assert.Equal(1, top);
            // The self-launch's hint shows as its panel opens.
            Assert.True(game.RunUntil("mTextMessage: Fling the octopus at the building!", 150), game.Output);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }

    [Fact]
    public void ThreeMissedCustomersFailTheLevelAndTheReplayRisesAgain()
    {
        using (GameRun game = LevelPlay.AtLevel(LevelPlay.WithoutObstacles))
        {
            Assert.True(game.RunUntil("mTitleText: NICE TRY!", 1500), game.Output);
            Assert.Equal(3, WorldManager.Instance.mUIManager.mHUD.ImagesMissedCustomers.Count(i => i.gameObject.activeSelf));

            int cleared = 0;
            game.Type("click mBtnReplay", "frames 150");
            Signal.AddListener("OpportunityCleared", () => cleared++);
            LevelPlay.Serve(game, () => cleared, 10);
            game.Type("frames 120");
            Assert.Equal(5, WorldManager.Instance.mAscentManager.CurrentFloorIndex);
        }
    }
}
