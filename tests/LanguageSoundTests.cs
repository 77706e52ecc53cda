// Tests of jobs 14 and 15: texts in the device's language, and effects that play until muted.
using System;
using System.IO;
using System.Linq;
using System.Text;
using UnityEngine;
using Xunit;

public class LanguageSoundTests
{
    /// <summary>
    /// AtTitle sets GAME_LANGUAGE before the game starts, because the translator reads it only when
    /// the game scene wakes. A null language removes the variable.
    /// </summary>
    static GameRun AtTitle(string language = null)
    {
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
        GameRun game = new GameRun();
        // The translator reads the language when the game scene wakes, after the splash.
        bool atTitle = game.RunUntil("State: Title");
        // The variable is cleared before the assert, so a run that never reaches the title still
        // leaves no language behind for later tests.
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", null);
        Assert.True(atTitle, game.Output);
        return game;
    }

    [Fact]
    public void FrenchTextsAndMissingKeyAndLanguage()
    {
        using (GameRun game = AtTitle("French"))
        {
            Assert.Equal("Se débloque à", Translator.Instance.Token("UnlockAt"));
            // A key that is absent from a language that exists gives this marker, not an
            // exception.
            Assert.Equal("#Missing Key#", Translator.Instance.Token("NoSuchKey"));
            game.Type("click mBtnOptions", "click mBtnCheats", "click mBtnExp");
            Assert.Contains("mTitleText: Nouveau chapeau !", game.Output);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
        // This run needs only disposing, so no variable is kept. With a language the table lacks,
        // every token, even a known key, gives the missing-language marker.
        using (AtTitle("German"))
        {
            Assert.Equal("#Missing Language#", Translator.Instance.Token("UnlockAt"));
        }
    }

    [Fact]
    public void ButtonsPlayTheirEffectUntilTheSFXToggleMutesIt()
    {
        using (GameRun game = AtTitle())
        {
            game.Type("click mBtnOptions");
            Assert.Contains("Audio: ButtonPress plays on", game.Output);
            game.Type("click mToggleSFX");
            // The output length at the moment of muting marks where the later check starts, so the
            // press sound logged before the toggle does not count.
            int muted = game.Output.Length;
            game.Type("click Credits", "click mBackButton");
            Assert.DoesNotContain("Audio: ButtonPress", game.Output.Substring(muted));
            // This check covers the whole output: no texts on the title or options screens asked
            // for an unknown key.
            Assert.DoesNotContain("does not contain key", game.Output);
        }
    }

    [Fact]
    public void ATableSavedAsJsonReadsBackItsQuotesAndAMissingTableFailsToLoad()
    {
        // The CSV is registered in memory, so LoadCSV reads it without a file. The cell's |qt|
        // markers are expected to come back as double quotes after the round trip through JSON.
        Resources.Register("CSV/QuotedTable", new TextAsset(Encoding.UTF8.GetBytes("Language,English\nSaid,|qt|Hi|qt| she said\n")));
        // The GUID in "N" form gives the JSON file a name that no other run uses. It is saved
        // under dataPath/Resources/Json.
        string json = "QuotedTable" + Guid.NewGuid().ToString("N"), folder = Path.Combine(Application.dataPath, "Resources", "Json");
        try
        {
            DataParser table = new DataParser("QuotedTable", json);
            Assert.True(table.LoadCSV());
            table.SaveToJson();
            // This parser has no CSV name, so only the saved JSON can fill it. Language picks the
            // English column.
            DataParser back = new DataParser(null, json) { Language = "English" };
            Assert.True(back.LoadJson());
            Assert.Equal("\"Hi\" she said", back.TokenFromKey("Said"));
        }
        finally
        {
            // The cleanup runs even if an assert fails. It deletes the folder only when nothing
            // else is left in it.
            File.Delete(Path.Combine(folder, json + ".json"));
            if (Directory.Exists(folder) && !Directory.EnumerateFileSystemEntries(folder).Any())
            {
                Directory.Delete(folder);
            }
        }
        // Both a missing JSON and a missing CSV report failure as false rather than throwing.
        Assert.False(new DataParser(null, "NoSuchTable").LoadJson());
        Assert.False(new DataParser("NoSuchTable", null).LoadCSV());
    }

    [Fact]
    public void MusicAndAmbientFollowTheirVolumeAndComeBackWhenUnmuted()
    {
        using (GameRun game = AtTitle())
        {
            // The title's music takes a new volume as it plays.
            MusicManager.Instance.Volume = 0.2f;
            game.Type("frames 120");
            // The last MusicTrack under the manager must reach 0.2, compared to two decimal
            // places, after 120 frames of play.
            Assert.Equal(0.2f, MusicManager.Instance.GetComponentsInChildren<MusicTrack>().Last().GetComponent<AudioSource>().volume, 2);

            // The map's ambient sound fades out muted and back in unmuted, to the volume set.
            game.Type("click mBtnPlay");
            Assert.True(game.RunUntil("State: World", 60), game.Output);
            AudioSource ambient = AmbientAudioManager.Instance.GetComponentInChildren<AmbientTrack>().source;
            AmbientAudioManager.Instance.Mute = true;
            // The 120 frames give the fade out time to end, after which the source has stopped and
            // not merely turned down.
            game.Type("frames 120");
            Assert.False(ambient.isPlaying);
            AmbientAudioManager.Instance.Mute = false;
            AmbientAudioManager.Instance.Volume = 0.3f;
            game.Type("frames 120");
            Assert.True(ambient.isPlaying);
            Assert.Equal(0.3f, ambient.volume, 2);
        }
    }

    [Fact]
    public void ALoopPlaysOnceAndStopsWhateverElseThePoolPlays()
    {
        using (GameRun game = AtTitle())
        {
            AudioManager audio = AudioManager.Instance;
            AudioClip loop = audio.mTruckLoop[0];
            audio.PlayAudioClip(audio.mSFXClip);
            audio.PlayAudioLoop(loop);
            audio.mAudioSources[0].Stop();
            audio.PlayAudioLoop(loop);
            // Stopping source 0 by hand before asking again checks that a second request still
            // leaves exactly one source playing the loop, not zero and not two.
            Assert.Equal(1, audio.mAudioSources.Count(s => s.isPlaying && s.clip == loop));

            audio.PlayAudioClip(audio.mSFXClip);
            audio.StopAudioLoop(loop);
            // A one-shot effect is started first, so the stop has to pick out the loop's source
            // among busy ones.
            Assert.Equal(0, audio.mAudioSources.Count(s => s.isPlaying && s.clip == loop));
        }
    }
}
