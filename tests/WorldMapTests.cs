/*
 * Walks the world map from a new start: the first visit's lesson and tap, the borough panel, back
 * to the title, then driving to the second borough, browsing to a locked one whose Play does
 * nothing, and at last playing the first. Boroughs are picked by screen touches at fixed
 * coordinates, and panel state is read from the UI manager.
 */
using UnityEngine;
using Xunit;

public class WorldMapTests
{
    [Fact]
    public void TapABoroughDriveThereBrowseAndPlayOnlyWhatIsUnlocked()
    {
        using (GameRun game = new GameRun())
        {
            Assert.True(game.RunUntil("State: Title"), game.Output);
            // The first visit shows the map lesson; a tap sends the truck to the first borough, whose panel opens.
            game.Type("click mBtnPlay", "frames 30", "touch 360 640", "release", "frames 10");
            Assert.True(WorldManager.Instance.mUIManager.mWorldBoroughDetails.gameObject.activeSelf);
            game.Type("back");
            Assert.True(game.RunUntil("State: Title", 60));
            // The map header text appeared during that visit.
            Assert.Contains("mTextHeader: City Map", game.Output);

            // A touch further right, at x 700, picks borough index 1, and 60 frames let the truck
            // drive there.
            game.Type("click mMainMenu/mBtnPlay", "frames 40", "touch 700 640", "release", "frames 60");
            BoroughManager boroughs = WorldManager.Instance.mBoroughManager;
            Assert.Equal(1, boroughs.BoroughIndex);
            Assert.True(WorldManager.Instance.mUIManager.mWorldBoroughDetails.gameObject.activeSelf);
            // The nav follower within half a unit of the borough shows the truck arrived.
            Assert.True(Vector3.Distance(boroughs.Borough.transform.position, WorldManager.Instance.mWorldMapNavFollower.transform.position) < 0.5f);

            // Next moves to index 2, Old Town, which is locked.
            game.Type("click mBtnNext", "frames 5");
            Assert.Contains("mTextName: Old Town", game.Output);
            Assert.False(boroughs.Borough.Unlocked);
            game.Type("click mWorldBoroughDetails/mBtnPlay", "frames 5");
            // Play on a locked borough does not start gameplay.
            Assert.DoesNotContain("State: GamePlay", game.Output);

            // Two Prev clicks return to index 0, then back closes the panel.
            game.Type("click mBtnPrev", "click mBtnPrev", "back", "frames 5");
            Assert.Equal(0, boroughs.BoroughIndex);
            Assert.False(WorldManager.Instance.mUIManager.mWorldBoroughDetails.gameObject.activeSelf);
            // Back on a second opened panel closes it too, and stays on the map.
            int mark = game.Output.Length;
            game.Type("touch 360 640", "release", "frames 30", "back", "frames 5");
            Assert.False(WorldManager.Instance.mUIManager.mWorldBoroughDetails.gameObject.activeSelf);
            Assert.DoesNotContain("State: Title", game.Output.Substring(mark));
            // On the unlocked first borough, Play starts the level.
            game.Type("touch 360 640", "release", "frames 30", "click mWorldBoroughDetails/mBtnPlay");
            Assert.True(game.RunUntil("State: GamePlay", 30), game.Output);
        }
    }
}
