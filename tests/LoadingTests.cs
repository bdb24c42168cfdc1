/*
 * Starts the game harness, checks that the loading text is scrambled while no Game exists, then
 * waits up to 10 seconds for the game scene, which removes that text and sets a 1920 width and 60
 * fps.
 */
using UnityEngine;
using Xunit;

public class LoadingTests
{
    [Fact]
    public void LoadingTextScramblesThenTheGameSceneOpens()
    {
        var session = Harness.Start();
        Screen.SetResolution(800, 600, false);
        session.Wait(0.5f);
        string scrambled = Session.TextOf("LoadingText");
        Assert.NotEqual("LOADING", scrambled);
        Assert.False(Game.instance);

        Assert.True(session.WaitUntil(() => Game.instance != null, 10));
        Assert.Null(Engine.Find("LoadingText"));
        session.Wait(0.1f);
        Assert.Equal(1920, Screen.width);
        Assert.Equal(60, Application.targetFrameRate);
        Harness.NoScriptErrors();
    }
}
