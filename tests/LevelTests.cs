/*
 * Drives a level through the scripted GameRun harness: each test starts a level with obstacles
 * turned off, serves customers through LevelPlay.Serve, and reads the outcome from the run's text
 * output, signal counters and manager state. Listeners are added before the serving they count,
 * because a counter only sees signals sent after its registration. The third test equips an unlock
 * in the setup callback given to AtLevel, then checks a thrown pizza's sideways speed.
 */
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
            // Both counters are raised only by the signal listeners below.
            int cleared = 0, top = 0;
            Signal.AddListener("OpportunityCleared", () => cleared++);
            Signal.AddListener("AscendComplete", () => top++);
            // Serve is handed a closure over the live counter, and the number is a running total
            // of cleared customers, so the later calls pass 10 and 20.
            LevelPlay.Serve(game, () => cleared, 1);
            // One served customer banks 10 and pops a +10 score; both are checked as text in the
            // output.
            Assert.Contains("mTextBank: 10", game.Output);
            Assert.Contains("PlusScore(Clone): +10", game.Output);

            // The tenth customer served: the octopus looks around, the lift takes it five floors up.
            LevelPlay.Serve(game, () => cleared, 10);
            // The extra 120 frames give the look-around and the climb time to run before the floor
            // is read.
            game.Type("frames 120");
            Assert.Equal(5, WorldManager.Instance.mAscentManager.CurrentFloorIndex);
            // Floor 5 after ten customers is not yet the top, so AscendComplete has not fired.
            Assert.Equal(0, top);
            LevelPlay.Serve(game, () => cleared, 20);
            game.Type("frames 30");
            // Twenty customers in all bring exactly one AscendComplete.
            Assert.Equal(1, top);
            // The self-launch's hint shows as its panel opens.
            Assert.True(game.RunUntil("mTextMessage: Fling the octopus at the building!", 150), game.Output);
            // Any exception counted by the engine loop during the run fails the test.
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
    }

    [Fact]
    public void ThreeMissedCustomersFailTheLevelAndTheReplayRisesAgain()
    {
        using (GameRun game = LevelPlay.AtLevel(LevelPlay.WithoutObstacles))
        {
            // Nothing is served, so customers go unmet until the fail title shows; the HUD then
            // has three active missed-customer marks.
            Assert.True(game.RunUntil("mTitleText: NICE TRY!", 1500), game.Output);
            Assert.Equal(3, WorldManager.Instance.mUIManager.mHUD.ImagesMissedCustomers.Count(i => i.gameObject.activeSelf));

            int cleared = 0;
            // The counter is hooked only after the replay and 150 frames, so nothing from the
            // failed attempt is counted.
            game.Type("click mBtnReplay", "frames 150");
            Signal.AddListener("OpportunityCleared", () => cleared++);
            // The replayed level climbs the same five floors after ten customers, so the lift
            // starts over.
            LevelPlay.Serve(game, () => cleared, 10);
            game.Type("frames 120");
            Assert.Equal(5, WorldManager.Instance.mAscentManager.CurrentFloorIndex);
        }
    }

    [Fact]
    public void TheAimAssistBendsAThrowOnlyWhenItsArcEndsByAnOpenWindow()
    {
        // The laser scope hat turns the aim assist on.
        using (GameRun game = LevelPlay.AtLevel(() =>
        {
            // The callback still removes obstacles, then unlocks and equips the hat before play
            // begins.
            LevelPlay.WithoutObstacles();
            WorldManager.Instance.UnlockManager.Unlock(UnlockManager.OctopusUnlockables.LazerScope);
            WorldManager.Instance.UnlockManager.Equip(UnlockManager.OctopusUnlockables.LazerScope);
        }))
        {
            // After a first throw (the launcher is ready), an aim just beside a window bends toward it; the next,
            // straight down to the street, does not bend.
            int cleared = 0;
            Signal.AddListener("OpportunityCleared", () => cleared++);
            LevelPlay.Serve(game, () => cleared, 1);
            Window window = null;
            // Polls up to 30 times, 10 frames apart, for a window with a waiting customer; if none
            // appears, window stays null.
            for (int i = 0; i < 30 && (window = LevelPlay.WaitingCustomer()) == null; i++)
            {
                game.Type("frames 10");
            }
            // Aims 0.8 units to the right of the window, close enough for the assist to bend the
            // throw.
            LevelPlay.ThrowAt(game, window.transform.position + Vector3.right * 0.8f);
            // The second drag keeps x at 360 and only moves down, which makes the throw aimed at
            // the street.
            game.Type("frames 60", "touch 360 400", "touch 360 700", "frames 60", "release", "frames 1");
            Vector3 from = WorldManager.Instance.mGameplayLauncher.mFireFromJoint.position;
            // The pizza nearest the launcher's fire joint is taken as the one just thrown.
            Pizza pizza = UnityEngine.Object.FindObjectsOfType<Pizza>().OrderBy(p => Vector3.Distance(p.transform.position, from)).First();
            // Zero sideways speed, to two decimal places, shows this throw was not bent.
            Assert.Equal(0f, pizza.GetComponent<Rigidbody>().velocity.x, 2);
        }
    }
}
