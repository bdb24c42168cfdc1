/*
 * Drives a started Game scene through a Session with key, wait, set and call commands, then reads
 * object state back to check the menus, the settings that survive a restart, the challenge timer,
 * hall visibility by player height, and the moving decor. Each test starts its own game through
 * Harness. The static helpers look objects up through Session.Find and Session.Get, so they only
 * work while a session is running. Tests that restart pass keepSettings: true so that the second
 * session sees what the first one saved, and each test ends by checking Harness.NoScriptErrors.
 */
using System.Linq;
using System.Reflection;
using com.ootii.Cameras;
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;
using UnityEngine.UI;
using Xunit;

public class StartTests
{
    /// <summary>
    /// Runs the commands one after another on the same session, so a wait placed after a key or
    /// call gives that step time to take effect before the next assertion.
    /// </summary>
    static void Do(Session s, params string[] lines) { foreach (var line in lines) s.Do(line); }
    /// <summary>
    /// Reads activeSelf, the object's own flag, so an object under an inactive parent still counts
    /// as active here.
    /// </summary>
    static bool Active(string name) => Session.Find(name).activeSelf;
    static Menu Menu => Session.Get<Menu>();
    /// <summary>
    /// Whether ambient occlusion is on in the profile of the post-processing volume reached through
    /// the menu's rayIdentifier; the quality test expects it on at level 3 and off at level 2.
    /// </summary>
    static bool Occlusion => Menu.rayIdentifier.processVolume.profile.GetSetting<AmbientOcclusion>().enabled.value;
    /// <summary>
    /// Finds the one index from 0 to 3 whose Page and Highlight objects are both active; Single
    /// throws if none or more than one match, so a page left without its highlight, or two pages up
    /// at once, also fails the test.
    /// </summary>
    static int ActivePage() => Enumerable.Range(0, 4).Single(i => Active("Page" + i) && Active("Highlight" + i));
    /// <summary>
    /// Camera rotation speed on the OrbitRig; the default is expected to be 60.
    /// </summary>
    static float Speed => Session.Get<OrbitRig>().RotationSpeed;

    [Fact]
    public void MenuKeysOpenCloseAndPageTheMenu()
    {
        var session = Harness.StartGame();
        Assert.True(Menu.MenuIsUp && Active("MainPage") && !Active("SettingPage"));
        // Escape closes the menu but leaves the on-screen menu visible.
        Do(session, "key Escape", "wait 0.1");
        Assert.False(Menu.MenuIsUp || Active("MainPage"));
        Assert.True(Active("OnScreenMenu"));
        // D is sent while the menu is closed; F1 then still shows page 0 together with StartList.
        Do(session, "key D", "key F1", "wait 0.1");
        Assert.Equal(0, ActivePage());
        Assert.True(Active("StartList"));
        // StartList is closed by calling StartMissions.CloseMenu, not by a key.
        Do(session, "call StartMissions.CloseMenu", "wait 0.1");
        Assert.False(Active("StartList"));

        // Tab opens the menu with the settings page shown over the main page.
        Do(session, "key Tab", "wait 0.1");
        Assert.True(Menu.MenuIsUp && Active("MainPage") && Active("SettingPage"));
        Do(session, "key D", "key D", "key D", "key D", "key D");
        // HackerModel is shown on page 3 and is gone again once LeftArrow moves to page 2.
        Assert.Equal((3, true), (ActivePage(), Active("HackerModel")));
        session.Do("key LeftArrow");
        Assert.Equal((2, false), (ActivePage(), Active("HackerModel")));
        // Paging stops at the ends instead of wrapping: from page 2, four presses of A with
        // wrapping would come back to 2, and RightArrow would then give 3; the expected 1 means A
        // stopped at page 0.
        Do(session, "key A", "key A", "key A", "key A", "key RightArrow");
        Assert.Equal(1, ActivePage());
        // A second Tab closes the menu and the settings page together.
        session.Do("key Tab");
        Assert.False(Menu.MenuIsUp || Active("MainPage") || Active("SettingPage"));

        // X hides the Hud and the OnScreenMenu together, and a second X brings both back.
        Do(session, "key X", "wait 0.1");
        Assert.False(Active("Hud") || Active("OnScreenMenu"));
        Do(session, "key X", "wait 0.1");
        Assert.True(Active("Hud") && Active("OnScreenMenu"));

        // With a computer screen up, Escape and Tab are ignored but X still works; F1 needs the menu closed.
        Do(session, "call Menu.OpenComputerScreen Room", "key Escape", "key Tab");
        Assert.False(Menu.MenuIsUp || Active("MainPage") || Active("SettingPage"));
        session.Do("key X");
        Assert.False(Active("Hud"));
        // X restores the Hud before the screen closes; with the screen gone, Escape opens the menu
        // again, and F1 pressed while the menu is up does not open StartList.
        Do(session, "key X", "call Menu.CloseComputerScreen", "key Escape", "key F1", "wait 0.1");
        Assert.True(Menu.MenuIsUp && Active("Hud"));
        Assert.False(Active("StartList"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void MenuButtonsPagesFpsResolutionsResumeAndQuit()
    {
        // The server is created before the game starts, and using disposes it at the end of the
        // test; the quit check below needs GameConnect's socket to have opened against it.
        using var server = new Server();
        var session = Harness.StartGame();
        // Selects a page directly by its index.
        session.Do("call Menu.ShowMainPagesByNomber 2");
        Assert.Equal(2, ActivePage());
        // SwitchPages moves relative to the current page and clamps at the ends: from page 2, a
        // step of -5 would give -3, and the page stops at 0.
        session.Do("call Menu.SwitchPages -5");
        Assert.Equal(0, ActivePage());
        Do(session, "call Menu.SettingPageDeactive true", "call Menu.SetInsideSettingPages 2");
        Assert.True(Active("SettingQuality") && !Active("SettingGeneral") && !Active("SettingSound"));
        // ResumePlaying closes every menu layer, and the FPS counter is still hidden at this
        // point.
        Do(session, "call Menu.ResumePlaying", "wait 0.1");
        Assert.False(Menu.MenuIsUp || Active("MainPage") || Active("SettingPage") || Active("FpsCount"));
        // Waits just over one second before reading the Fps text, which the test expects to read
        // 60.
        Do(session, "call Menu.ShowHideFPS", "wait 1.1");
        Assert.Equal("60", Session.TextOf("Fps"));
        Assert.True(Active("FpsCount"));
        session.Do("call Menu.ShowHideFPS");
        Assert.False(Active("FpsCount"));

        session.Do("call Menu.Resolutions 3");
        Assert.Equal((3840, 2160), (Screen.width, Screen.height));
        // Index 7 is sent between two other calls; only the last call, index 2, decides the size
        // that is checked, 2560x1440.
        Do(session, "call Menu.Resolutions 7", "call Menu.Resolutions 2");
        Assert.Equal((2560, 1440), (Screen.width, Screen.height));

        // Quitting sends OnApplicationQuit: GameConnect closes its socket.
        var manager = (BestHTTP.SocketIO.SocketManager)typeof(GameConnect)
            .GetField("manager", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Session.Get<GameConnect>());
        // Reads GameConnect's private manager field through reflection and first waits for that
        // socket to open, so IsOpen being false after quitting shows that quitting closed it, not
        // that it never opened.
        Assert.True(session.WaitUntil(() => manager.IsOpen));
        // The checks follow QuitButton without a wait, so the quit flag and the socket close must
        // both happen during the call itself.
        session.Do("call Menu.QuitButton");
        Assert.True(Engine.QuitRequested);
        Assert.False(manager.IsOpen);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void QualityPreviewsAppliesIsRestoredAndResets()
    {
        var session = Harness.StartGame();
        // A fresh game starts at quality level 3 with ambient occlusion on.
        Assert.True(Occlusion && QualitySettings.GetQualityLevel() == 3);
        // Moving the bar and calling QualityLevel only previews the choice: the text reads Medium
        // and the apply button shows, but the engine stays at level 3 until SetQuality is called.
        Do(session, "set QualityBar 2", "call Menu.QualityLevel");
        Assert.Equal("Quality: Medium", Session.TextOf("QualityText"));
        Assert.True(Active("QualityButton"));
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Do(session, "call Menu.SetQuality", "wait 0.1");
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        Assert.False(Occlusion || Active("QualityButton"));
        Assert.True(Session.Get<Button>("QualityApply").interactable);
        // quit ends the session, so the next StartGame with keepSettings: true loads what this one
        // saved.
        session.Do("quit");

        session = Harness.StartGame(keepSettings: true);
        Assert.Equal(2, QualitySettings.GetQualityLevel());
        // After the restart the level, the slider, the label and the occlusion setting all match
        // the saved Medium choice.
        Assert.Equal(2, Session.Get<Slider>("QualityBar").value);
        Assert.Equal("Quality: Medium", Session.TextOf("QualityText"));
        Assert.False(Occlusion);
        // ResetQuality goes back to level 3, High, and turns occlusion on again.
        Do(session, "call Menu.ResetQuality", "wait 0.1");
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Equal("Quality: High", Session.TextOf("QualityText"));
        Assert.True(Occlusion);
        Harness.NoScriptErrors();
    }

    /// <summary>
    /// Reads the exposed mixer parameters master, music and soundFx in that order; a parameter
    /// GetFloat cannot find becomes NaN, which no expected array matches.
    /// </summary>
    static float[] Levels() => new[] { "master", "music", "soundFx" }
        .Select(p => Session.Get<SoundMixer>().soundMixer.GetFloat(p, out float v) ? v : float.NaN).ToArray();

    /// <summary>
    /// Names of the clips on the SoundFx pool's sources that are playing at this moment.
    /// </summary>
    static string[] Playing() => Session.Get<SoundFx>().AudioSources.Where(s => s.isPlaying).Select(s => s.clip.name).ToArray();

    [Fact]
    public void SettingsAreSavedRestoredAndReset()
    {
        var session = Harness.StartGame();
        // Waits 1.5 seconds before the first read of SpeedValue.
        session.Do("wait 1.5");
        Assert.Equal("60", Session.TextOf("SpeedValue"));
        // ChangeSpeed is called after the set, so the slider value reaches both the OrbitRig and
        // the SpeedValue label.
        Do(session, "set CameraSpeedSlider 120", "call GameSettings.ChangeSpeed");
        Assert.Equal((120f, "120"), (Speed, Session.TextOf("SpeedValue")));

        Do(session, "set MasterSlider -20", "call SoundMixer.OnMasterChange", "set MusicSlider -30", "call SoundMixer.OnMusicChange");
        // Changing the master and music levels plays no preview sound.
        Assert.Empty(Playing());
        // The effects slider previews the Magic sound once, not again within a second.
        Do(session, "set SoundFxSlider -10", "call SoundMixer.OnSounfxChange", "set SoundFxSlider -15", "call SoundMixer.OnSounfxChange", "wait 0.1");
        Assert.Equal(new[] { "Magic" }, Playing());
        // The mixer keeps the last value of each slider, so the effects level is -15, not -10.
        Assert.Equal(new[] { -20f, -30f, -15f }, Levels());
        // OnOffMusic mutes through AudioListener.volume and changes its button label to Play
        // Sound.
        session.Do("call Music.OnOffMusic");
        Assert.Equal((0f, "Play Sound"), (AudioListener.volume, Session.TextOf("MusicButtonText")));
        session.Do("quit");

        session = Harness.StartGame(keepSettings: true);
        session.Do("wait 1.5");
        Assert.Equal(120, Speed);
        Assert.Equal(120, Session.Get<Slider>("CameraSpeedSlider").value);
        // After the restart the speed, its slider and all three mixer levels are restored, and
        // restoring the effects level plays no preview.
        Assert.Equal(new[] { -20f, -30f, -15f }, Levels());
        Assert.Empty(Playing());

        // OnOffMusic first toggles the sound back to volume 1 and the Mute label; ResetDefault
        // then sets all three levels to 0, speed to 60 and quality to 3, again without a preview
        // sound.
        Do(session, "call Music.OnOffMusic", "call GameSettings.ResetDefault", "wait 0.1");
        Assert.Equal((1f, "Mute"), (AudioListener.volume, Session.TextOf("MusicButtonText")));
        Assert.Equal(new[] { 0f, 0f, 0f }, Levels());
        Assert.Equal((60f, "60"), (Speed, Session.TextOf("SpeedValue")));
        Assert.Equal(3, QualitySettings.GetQualityLevel());
        Assert.Empty(Playing());
        Harness.NoScriptErrors();
    }

    [Fact]
    public void ChallengeTimerCountsStopsAndResets()
    {
        var session = Harness.StartGame();
        // ResetTimer before the start so counting begins at zero; 62.5 s shows as minutes and
        // whole seconds, 1:2, with no leading zero on the seconds.
        Do(session, "call ChallengeTimer.ResetTimer", "call ChallengeTimer.StartCountingTime", "wait 62.5");
        Assert.Equal("1:2", Session.TextOf("TimerText"));
        // While stopped, the 3 s wait adds nothing to the count.
        Do(session, "call ChallengeTimer.StopCountTime", "wait 3");
        Assert.Equal("1:2", Session.TextOf("TimerText"));
        Do(session, "call ChallengeTimer.StartCountingTime", "wait 2");
        // 62 s kept plus 2 s more gives 64 s, shown as 1:4.
        Assert.Equal("1:4", Session.TextOf("TimerText")); // goes on from where it stopped
        // Reset and start again counts from zero, so 5.5 s shows 0:5.
        Do(session, "call ChallengeTimer.ResetTimer", "call ChallengeTimer.StartCountingTime", "wait 5.5");
        Assert.Equal("0:5", Session.TextOf("TimerText"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void HallsAndBarShowByThePlayersHeight()
    {
        var session = Harness.StartGame();
        // At spawn only HallA is shown.
        Assert.True(Active("HallA") && !Active("HallB") && !Active("BarGroup"));

        // Fast travel to CoridorEntrance lifts the player above y 80; the test waits for that
        // height and then waits a little longer so the visibility can update.
        session.Do("call FastTravel.OnFastTravel CoridorEntrance");
        Assert.True(session.WaitUntil(() => Session.Find("Player").transform.position.y > 80));
        Do(session, "wait 0.1");
        Assert.True(!Active("HallA") && !Active("HallB") && Active("BarGroup"));
        Do(session, "call CharactersDeactivate.HideGroupHall_b", "wait 0.1");
        Assert.False(Active("HallB"));

        // Placing the player directly on Floor2, without travelling, shows all three groups, and
        // HideGroupHall_b then hides HallB while the player stays there.
        Session.Find("Player").transform.position = new Vector3(-10, Scenes.Floor2, 0);
        session.Do("wait 0.1");
        Assert.True(Active("HallA") && Active("HallB") && Active("BarGroup"));
        Do(session, "call CharactersDeactivate.HideGroupHall_b", "wait 0.1");
        Assert.False(Active("HallB"));
        Harness.NoScriptErrors();
    }

    /// <summary>
    /// True when from.forward is within 0.01 of the unit vector pointing from 'from' to 'to'; the
    /// direction is scaled by one over its length, so two equal positions give NaN and the check is
    /// false.
    /// </summary>
    static bool Faces(Transform from, Transform to) => Vector3.Distance(from.forward, (to.position - from.position) * (1 / (to.position - from.position).magnitude)) < 0.01f;

    [Fact]
    public void DecorSpinsFollowsAndSlides()
    {
        var session = Harness.StartGame();
        var player = Session.Find("Player").transform;
        // Puts the player on Floor2, where the fan, the globe and the security camera are checked.
        player.position = new Vector3(-10, Scenes.Floor2, 0);
        session.Do("wait 0.1");
        Transform fan = Session.Find("Fan").transform, globe = Session.Find("Globe").transform, cam = Session.Find("SecurityCam").transform;
        // The start angles are read after a first wait, and rotation is measured from them: one
        // second later the fan has turned 50 degrees around z and the globe 60 degrees around y,
        // taken modulo 360 because Unity reports euler angles from 0 to 360.
        float fanStart = fan.localEulerAngles.z, globeStart = globe.localEulerAngles.y;
        session.Do("wait 1");
        Assert.Equal((fanStart + 50) % 360, fan.localEulerAngles.z, 1);
        Assert.Equal((globeStart + 60) % 360, globe.localEulerAngles.y, 1);
        Assert.True(Faces(cam, player));
        // Moving the player 5 units along x checks that the camera turns to follow within 0.1 s
        // instead of staying on a fixed point.
        player.position += new Vector3(5, 0, 0);
        session.Do("wait 0.1");
        Assert.True(Faces(cam, player));

        var panel = Session.Find("SlideMenuPanel").transform;
        // The slide panel starts out at local x 400.
        Assert.Equal(400, panel.localPosition.x, 1);
        Do(session, "call SlideMenu:SlideInOut.MoveSlideObject", "wait 0.5");
        // Half a second in, the panel is between 50 and 350, so it eases rather than jumping;
        // about 3.5 s in, it is within 1 unit of x 0.
        Assert.InRange(panel.localPosition.x, 50, 350);
        session.Do("wait 3");
        Assert.InRange(panel.localPosition.x, 0, 1);
        // A second call to the same method sends the panel back out to 400 within 4 s.
        Do(session, "call SlideMenu:SlideInOut.MoveSlideObject", "wait 4");
        Assert.InRange(panel.localPosition.x, 399, 400);
        Harness.NoScriptErrors();
    }
}
