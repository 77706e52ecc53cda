// Tests of jobs 14 and 15: texts in the device's language, and effects that play until muted.
using System;
using UnityEngine;
using Xunit;

public class LanguageSoundTests
{
    static GameRun AtTitle(string language = null)
    {
        Environment.SetEnvironmentVariable("GAME_LANGUAGE", language);
        GameRun game = new GameRun();
        // The translator reads the language when the game scene wakes, after the splash.
        bool atTitle = game.RunUntil("State: Title");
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
            Assert.Equal("#Missing Key#", Translator.Instance.Token("NoSuchKey"));
            game.Type("click mBtnOptions", "click mBtnCheats", "click mBtnExp");
            Assert.Contains("mTitleText: Nouveau chapeau !", game.Output);
            Assert.Equal(0, EngineLoop.ExceptionCount);
        }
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
            int muted = game.Output.Length;
            game.Type("click Credits", "click mBackButton");
            Assert.DoesNotContain("Audio: ButtonPress", game.Output.Substring(muted));
            Assert.DoesNotContain("does not contain key", game.Output);
        }
    }
}
