// Objects in the world (jobs 11, 12, 13, 14, 15, 19): rewards, elevator, doors, fast travel, books,
// music zones and the sound-effect pool, used as a player would through host's Game scene.
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class WorldTests
{
    /// <summary>The Game scene with the challenge data in and the menu closed.</summary>
    static Session Play()
    {
        // Waits for the challenge data and full listener volume, then presses Escape so the menu
        // is closed before the test walks or presses keys.
        var s = Harness.StartGame();
        Assert.True(s.WaitUntil(() => Game.instance.gameConnect.RecivedChallengeData && AudioListener.volume == 1));
        s.Do("key Escape");
        return s;
    }

    static string Prompt => Session.TextOf("Prompt");
    static Transform T(string name) => Session.Find(name).transform;
    /// <summary>
    /// True when any source in the effects pool is playing the named clip right now.
    /// </summary>
    static bool Playing(string clip) => Game.instance.soundFx.AudioSources.Any(a => a.isPlaying && a.clip.name == clip);
    /// <summary>
    /// Passes when the two points are closer than within, 0.1 by default; the failure message
    /// prints both vectors.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.1f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, got {actual}");

    [Fact]
    public void RewardCoinIsCountedSlottedHiddenAndReported()
    {
        // Rewrites the server's JSON so that challenges 1 and 2 are solved with their rewards not
        // taken and challenge 3 is solved with its reward taken; RewardN01 to N04 follow those
        // ids.
        using var server = new Server(json => json.Replace("\"solves\": []", "\"solves\": [{\"challenge_id\": 1, \"reward_is_taken\": false}, "
            + "{\"challenge_id\": 2, \"reward_is_taken\": false}, {\"challenge_id\": 3, \"reward_is_taken\": true}]"));
        var s = Play();
        var inventory = Game.instance.inventory;
        Assert.True(s.WaitUntil(() => Session.Find("Reward101").activeSelf));
        Assert.False(Session.Find("Reward103").activeSelf); // solved, reward already taken
        Assert.False(Session.Find("Reward104").activeSelf); // no challenge

        // Each interaction aims with look, waits 0.1 s so the Prompt text has updated, and then
        // presses E.
        s.Do("look Reward101");
        s.Do("wait 0.1");
        Assert.Equal("Take [E]", Prompt);
        s.Do("key E");
        s.Do("wait 0.1");
        // MyItems[0] counts coins, 1 after the first and 2 after the second, while each coin fills
        // its own slot image.
        Assert.Equal(1, inventory.MyItems[0]);
        Assert.Equal("CoinIcon", inventory.Slots[0].sprite.name);
        Assert.True(inventory.ItemImage.gameObject.activeSelf);
        Assert.False(Session.Find("Reward101").activeSelf);
        Assert.Equal("Reward Collected", Session.TextOf("BottomMessageText"));
        Assert.True(Playing("Magic"));
        // Taking the coin reports it to the server; once RewardTaken is set, a fresh MySolves
        // shows challenge 1 with RewardIsTaken true.
        Assert.True(s.WaitUntil(() => Game.instance.gameConnect.RewardTaken));
        s.Do("call GameConnect.MySolves");
        Assert.True(s.WaitUntil(() => Game.instance.gameConnect.SolvesData.Single(d => d.id == 1).RewardIsTaken));
        s.Do("call GameConnect.SendRewardTaken 4"); // not solved: the server refuses
        Assert.True(s.WaitUntil(() => Session.TextOf("ErrorMessage") == "Challenge 4 is not solved"));
        // A refused report sets RewardTaken back to false and shows the server's text in
        // ErrorMessage.
        Assert.False(Game.instance.gameConnect.RewardTaken);

        // A second coin goes to the next free slot.
        s.Do("look Reward102");
        s.Do("wait 0.1");
        s.Do("key E");
        Assert.Equal(2, inventory.MyItems[0]);
        Assert.Equal("CoinIcon", inventory.Slots[1].sprite.name);
        Assert.Null(inventory.Slots[2].sprite);
        // 5.5 s after the second coin, the item image is hidden again.
        s.Do("wait 5.5");
        Assert.False(inventory.ItemImage.gameObject.activeSelf);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void ElevatorCarriesThePlayerBetweenFloors()
    {
        using var server = new Server();
        var s = Play();
        var elevator = Session.Get<Elevator>();
        var floor = T("ElevatorFloor");
        var player = T("Player");
        var block = Session.Find("ElevatorDoorBlock");
        // Color of a panel's material, compared with the elevator's OnColor and OffColor.
        Color Lit(string panel) => Session.Get<Renderer>(panel).material.color;

        // Calling from outside lights the call panel but leaves the player be.
        s.Do("look ElevatorCall01");
        s.Do("wait 0.1");
        Assert.Equal("Call Elevator [E]", Prompt);
        s.Do("key E");
        Assert.Null(player.parent);
        Assert.Equal(elevator.OnColor, Lit("ElevatorCall01"));
        Assert.Equal(elevator.OnColor, Lit("ElevatorPanel01"));
        // Only the call panel and the floor-1 panel light up; Panel03 stays off until it is
        // chosen.
        Assert.Equal(elevator.OffColor, Lit("ElevatorPanel03"));

        s.Do("look ElevatorPanel03");
        // Aims at Panel03, walks in for 0.7 s and aims again before reading its prompt.
        s.Do("hold w 0.7");
        s.Do("look ElevatorPanel03");
        s.Do("wait 0.1");
        Assert.Equal("Go To: Mission [E]", Prompt);
        s.Do("key E");
        s.Do("wait 0.5");
        // While the car moves, the player is parented to its floor and the door block is on, so
        // the player rides along; on arrival both are undone, and the floor stops at (0, Floor3,
        // -5).
        Assert.Same(floor, player.parent);
        Assert.True(block.activeSelf);
        Assert.Equal(elevator.OnColor, Lit("ElevatorPanel03"));
        Assert.True(s.WaitUntil(() => floor.position.y > Scenes.Floor3 - 0.1f));
        Assert.Null(player.parent);
        Assert.False(block.activeSelf);
        Near(new Vector3(0, Scenes.Floor3, -5), floor.position);
        Assert.True(player.position.y > Scenes.Floor3 - 0.2f);

        // And back down from inside.
        s.Do("look ElevatorPanel01");
        s.Do("wait 0.1");
        Assert.Equal("Go To: Lobby [E]", Prompt);
        s.Do("key E");
        s.Do("wait 0.5");
        Assert.Same(floor, player.parent);
        // Half a second after the press, the car is already more than 3 units below Floor3, so it
        // is moving down.
        Assert.True(floor.position.y < Scenes.Floor3 - 3);
        Assert.True(s.WaitUntil(() => floor.position.y < Scenes.Floor1 + 0.1f));
        Assert.Null(player.parent);
        Assert.True(player.position.y < Scenes.Floor1 + 0.2f);

        // Up to the Library, out onto its floor, and the lift called back from there.
        s.Do("look ElevatorPanel02");
        s.Do("key E");
        // Waits for arrival at Floor2 and for the player's release together.
        Assert.True(s.WaitUntil(() => floor.position.y > Scenes.Floor2 - 0.1f && player.parent == null));
        s.Do("look ElevatorCall02");
        // Walks out toward ElevatorCall02; after 2 s the player must stand on the Library floor at
        // x below -1.5 and not have fallen.
        s.Do("hold w 0.5");
        s.Do("wait 2");
        Assert.True(player.position.x < -1.5f);
        Assert.True(player.position.y > Scenes.Floor2 - 0.2f, $"fell to {player.position.y}");
        // Sends the empty car down from code; the outside call on Floor2 then brings it back up
        // without the player aboard.
        s.Do("call Elevator.ElevatorMover floor01");
        Assert.True(s.WaitUntil(() => floor.position.y < Scenes.Floor1 + 0.1f));
        s.Do("look ElevatorCall02");
        s.Do("wait 0.1");
        Assert.Equal("Call Elevator [E]", Prompt);
        s.Do("key E");
        Assert.True(s.WaitUntil(() => floor.position.y > Scenes.Floor2 - 0.1f));
        Assert.Null(player.parent);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void ElevatorDoorsSlideOpenWithSoundAndCloseAfterThreeSeconds()
    {
        using var server = new Server();
        var s = Play();
        var door = Session.Get<ElevatorDoor>("ElevatorDoor01");
        // Closed position of the left door, recorded before it opens.
        Vector3 shut = door.DoorLeft.position;
        s.Do("look ElevatorDoor01");
        s.Do("wait 0.1");
        Assert.Equal("Open [e]", Prompt);
        s.Do("key E");
        Assert.True(door.open);
        Assert.Equal("ElevatorDoor", door.MyAudioSource.clip.name);
        Assert.True(door.MyAudioSource.isPlaying);
        // The door is fully open at 2.5 s with its sound finished; by 3.1 s it is closing with the
        // sound playing again, and 3 s later it is back where it started.
        s.Do("wait 2.5");
        Near(door.LeftOpen.position, door.DoorLeft.position);
        Assert.False(door.MyAudioSource.isPlaying);
        s.Do("wait 0.6");
        Assert.False(door.open);
        Assert.True(door.MyAudioSource.isPlaying);
        s.Do("wait 3");
        Near(shut, door.DoorLeft.position);

        // Walking into the trigger opens them too.
        s.Do("look ElevatorPanel02");
        s.Do("hold w 0.7");
        // No key is pressed here: the walk alone sets open.
        Assert.True(door.open);

        // A locked door stays shut.
        var locked = Session.Get<ElevatorDoor>("Door102");
        Vector3 lockedLeft = locked.DoorLeft.position;
        // Steps back out first; the locked door's left panel is then compared exactly and must not
        // have moved at all.
        s.Do("hold s 0.7");
        s.Do("look Door102");
        s.Do("wait 0.1");
        Assert.Equal("Door Is Locked", Prompt);
        s.Do("key E");
        s.Do("wait 1");
        Assert.Equal(lockedLeft, locked.DoorLeft.position);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void FastTravelFadesMovesThePlayerAndSendsTheElevator()
    {
        using var server = new Server();
        var s = Play();
        var music = Game.instance.music;
        s.Do("look MissionZone");
        // Entering MissionZone changes the music choice at once; the test waits 2.5 s before
        // moving on.
        s.Do("hold w 0.4");
        Assert.Equal(Music.MusicNames.Mission, music.IsPlayingNow);
        s.Do("wait 2.5");

        s.Do("look TravelCorridor");
        s.Do("hold w 0.4");
        s.Do("look TravelCorridor");
        s.Do("wait 0.1");
        Assert.Equal("Fast Travel [E]", Prompt);
        // Fast travel puts FadeBlack up at full alpha right away; 2.1 s later the player is at
        // (-8, Floor3, 0) facing 90 degrees, and the fade is back at 0.
        s.Do("key E");
        var black = Session.Get<Image>("FadeBlack");
        Assert.True(black.gameObject.activeSelf);
        Assert.Equal(1, black.canvasRenderer.GetAlpha());
        s.Do("wait 2.1");
        var player = T("Player");
        Near(new Vector3(-8, Scenes.Floor3, 0), player.position);
        Near(new Vector3(0, 90, 0), player.eulerAngles);
        Assert.Equal(Music.MusicNames.MainHall, music.IsPlayingNow);
        Assert.True(Session.Get<ParticleSystem>("CorridorParticles").isPlaying);
        Assert.Equal(Elevator.FloorNomber.floor03, Session.Get<Elevator>().MoveToNomber);
        Assert.Equal(0, black.canvasRenderer.GetAlpha());
        // FadeBlack is switched off after the fade, the elevator reaches Floor3 without a call,
        // and the clip is MainHallTrack by then.
        s.Do("wait 2");
        Assert.False(black.gameObject.activeSelf);
        Assert.True(s.WaitUntil(() => T("ElevatorFloor").position.y > Scenes.Floor3 - 1));
        Assert.Equal("MainHallTrack", music.audioSource.clip.name);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void BookEasesOpenAndClosed()
    {
        using var server = new Server();
        var s = Play();
        // The cover is checked against the Book1Open and Book1Closed marker objects.
        var cover = T("Book1Cover");
        s.Do("look Book1");
        s.Do("wait 0.1");
        Assert.Equal("Read [E]", Prompt);
        // Five seconds is enough for the ease to settle within 0.01; pressing E again moves the
        // cover back.
        s.Do("key E");
        s.Do("wait 5");
        Near(T("Book1Open").position, cover.position, 0.01f);
        s.Do("key E");
        s.Do("wait 5");
        Near(T("Book1Closed").position, cover.position, 0.01f);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void MusicZonesFadeToTheirTrackAndEffectsShareThePool()
    {
        using var server = new Server();
        var s = Play();
        var music = Game.instance.music;
        s.Do("look BarZone");
        // The choice changes the moment the player enters BarZone, but the clip only changes after
        // a fade out: at 0.7 s MainHallTrack still plays at partial volume, then BarTrack starts
        // quiet and rises to 1 within 1.2 s.
        s.Do("hold w 0.3");
        Assert.Equal(Music.MusicNames.Bar, music.IsPlayingNow);
        s.Do("wait 0.4");
        Assert.InRange(AudioListener.volume, 0.1f, 0.9f);
        Assert.Equal("MainHallTrack", music.audioSource.clip.name);
        Assert.True(s.WaitUntil(() => music.audioSource.clip.name == "BarTrack"));
        Assert.True(AudioListener.volume < 0.2f);
        s.Do("wait 1.2");
        Assert.Equal(1, AudioListener.volume);

        // A switch while the next track still fades in fades that one out and plays the new one.
        s.Do("call Music.SwitchToMusic Mission");
        Assert.True(s.WaitUntil(() => music.audioSource.clip.name == "MissionTrack"));
        s.Do("wait 0.4");
        s.Do("call Music.SwitchToMusic Bar");
        Assert.True(s.WaitUntil(() => music.audioSource.clip.name == "BarTrack"));
        s.Do("wait 1.2");
        // The interrupted fade still ends at full volume.
        Assert.Equal(1, AudioListener.volume);

        // Four effects at once: three sources, so the last is dropped.
        foreach (var fx in new[] { "Magic", "Door", "FastTravel", "OpenScreen" }) s.Do("call SoundFx.PlaySoundFx " + fx);
        // Each call takes a free source, so the first three fill the three sources in call order
        // and OpenScreen finds none.
        s.Do("wait 0.1");
        Assert.Equal(new[] { "Magic", "Door", "FastTravel" }, Game.instance.soundFx.AudioSources.Select(a => a.clip.name));
        Assert.False(Playing("OpenScreen"));
        // One second later, the same OpenScreen request plays.
        s.Do("wait 1");
        s.Do("call SoundFx.PlaySoundFx OpenScreen");
        s.Do("wait 0.1");
        Assert.True(Playing("OpenScreen"));
        Harness.NoScriptErrors();
    }
}
