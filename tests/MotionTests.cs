// Jobs 22 (movement and camera) and 23 (NPCs), through host's Game scene; no server is needed.
using com.ootii.Input;
using UnityEngine;
using Xunit;

public class MotionTests
{
    static Transform T(string name) => Session.Find(name).transform;

    /// <summary>
    /// Passes when the two points are closer than within, which is 0.05 by default, and reports
    /// both points on failure.
    /// </summary>
    static void Near(Vector3 expected, Vector3 actual, float within = 0.05f) =>
        Assert.True(Vector3.Distance(expected, actual) < within, $"expected {expected}, got {actual}");

    /// <summary>
    /// Half a second lets the talk open before anything is checked.
    /// </summary>
    static void Talk(Session s, string npc)
    {
        s.Do("look " + npc);
        s.Do("key E");
        s.Wait(0.5f);
    }

    [Fact]
    public void WasdAndJumpMoveThePlayerAndTheCameraKeepsClearOfTheWallBehind()
    {
        var s = Harness.StartGame();
        var player = T("Player");
        var controller = Session.Get<CharacterController>("Player");
        var character = Session.Find("Character");
        // Escape closes the start menu so the keys move the player.
        s.Do("key Escape");

        // Half a second of W moves the player 3.5 along z from the start at height 60, which is 7
        // units a second; A and D then move him 3.5 along x and back.
        s.Do("hold w 0.5");
        Near(new Vector3(0, 60, 3.5f), player.position);
        s.Do("hold a 0.5");
        Near(new Vector3(-3.5f, 60, 3.5f), player.position);
        s.Do("hold d 0.5");
        Near(new Vector3(0, 60, 3.5f), player.position);

        // In the air only W steers, at two thirds of the speed; gravity brings the player down.
        s.Do("key Space");
        s.Wait(0.3f);
        // 0.3 s after Space the player is in the air and more than 1.5 above the floor.
        Assert.False(controller.isGrounded);
        Assert.True(player.position.y > 61.5f);
        // S and A change nothing in the air: z stays 3.5 and x stays 0.
        s.Do("hold s 0.2");
        s.Do("hold a 0.2");
        Assert.Equal(3.5f, player.position.z, 2);
        Assert.Equal(0f, player.position.x, 2);
        // 0.3 s of W at two thirds of 7 units a second adds 1.4, taking z from 3.5 to 4.9.
        s.Do("hold w 0.3");
        Assert.Equal(4.9f, player.position.z, 2);
        // 1.5 s is enough for the player to land back at height 60.
        s.Wait(1.5f);
        Assert.True(controller.isGrounded);
        Near(new Vector3(0, 60, 4.9f), player.position);

        // LobbyWall's face is at z = -8.5: the camera sits 0.8 in front of it, then on the pivot.
        s.Do("hold s 1.4");
        // 1.4 s of S at 7 units a second takes z from 4.9 to -4.9, and the camera is held at z
        // -7.7, 0.8 in front of the wall at -8.5.
        Near(new Vector3(0, 60, -4.9f), player.position);
        Near(new Vector3(0, 61.6f, -7.7f), T("MainCamera").position);
        Assert.True(character.activeSelf);
        // Backing on, the camera collapses onto the CameraRig pivot and the character model is
        // hidden.
        s.Do("hold s 0.4");
        Near(T("CameraRig").position, T("MainCamera").position);
        Assert.False(character.activeSelf);

        // Moving away shows the character again, and within three seconds the camera is back at
        // MainCamOriginal.
        s.Do("hold w 1");
        Assert.True(character.activeSelf);
        s.Wait(3);
        Near(T("MainCamOriginal").position, T("MainCamera").position);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void TalksMenusScreensAndTheStartListShowTheCursorAndStopTheCameraInput()
    {
        var s = Harness.StartGame();
        var source = Session.Get<UnityInputSource>();
        var character = Session.Find("Character");
        // An overlay shows the cursor and disables the camera input source; these checks expect
        // the two to flip together.
        void Overlay(bool up)
        {
            Assert.Equal(up, Cursor.visible);
            Assert.Equal(!up, source._IsEnabled);
        }
        // The opening menu counts as an overlay, and Escape closes it.
        Overlay(true);
        s.Do("key Escape");
        Overlay(false);

        // The camera flies to the Mentor's look point and the character hides.
        Talk(s, "Mentor");
        // The 1.5 s wait lets the camera finish flying to the look point.
        s.Wait(1.5f);
        Overlay(true);
        // The look point turns with the Mentor, who turns to the player; the camera follows closely.
        Near(T("MentorCamPoint").position, T("MainCamera").position, 0.1f);
        Near(T("MentorCamPoint").forward, T("MainCamera").forward, 0.1f);
        Assert.False(character.activeSelf);
        // Agreeing ends the talk, hides the cursor and shows the character; three more seconds
        // bring the camera home.
        s.Do("call NpcTalk.OnAgree");
        s.Wait(0.1f);
        Overlay(false);
        Assert.True(character.activeSelf);
        s.Wait(3);
        Near(T("MainCamOriginal").position, T("MainCamera").position);

        // The start list, the Tab overlay and a computer screen each show the cursor until closed,
        // and Tab toggles its overlay.
        s.Do("key F1");
        s.Wait(0.1f);
        Overlay(true);
        s.Do("call StartMissions.CloseMenu");
        s.Wait(0.1f);
        Overlay(false);
        s.Do("key Tab");
        Overlay(true);
        s.Do("key Tab");
        Overlay(false);
        s.Do("look MentorComputer");
        s.Do("key E");
        s.Wait(0.1f);
        Overlay(true);
        s.Do("call Menu.CloseComputerScreen");
        s.Wait(0.1f);
        Overlay(false);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void TheMentorWalksHisPointsInTurnDuringAMissionAndWaitsAtHisTableOtherwise()
    {
        var s = Harness.StartGame();
        var mentor = Session.Get<NpcAnim>("Mentor");
        var anim = Session.Get<Animator>("Mentor");
        var talk = Game.instance.npcTalk;
        s.Do("key Escape");
        // Moving the player gives the Mentor time to settle at his table, standing and looking.
        s.Do("hold w 0.3");
        s.Wait(1);
        Assert.Equal(NpcAnim.AnimState.StandLook, mentor.MyAnimState);
        Near(T("MentorTable").position, mentor.transform.position);

        // Each talk during a mission sends him on to his next point, where he types.
        talk.InMission = true;
        Talk(s, "Mentor");
        Assert.Equal(NpcAnim.AnimState.Talk, mentor.MyAnimState);
        Assert.True(anim.GetBool("Talk"));
        s.Do("call NpcTalk.OnAgree");
        s.Wait(0.3f);
        Assert.False(anim.GetBool("Talk"));
        // While he walks, his animator speed is 3.5; after two seconds he is at Patrol0, typing,
        // with speed 0.
        Assert.Equal(3.5f, anim.GetFloat("speed"), 2);
        s.Wait(2);
        Near(T("Patrol0").position, mentor.transform.position);
        Assert.True(anim.GetBool("typing"));
        Assert.Equal(0f, anim.GetFloat("speed"));

        // A new talk stops the typing, and his next point, Patrol1, uses the low typing pose.
        Talk(s, "Mentor");
        Assert.False(anim.GetBool("typing"));
        s.Do("call NpcTalk.OnAgree");
        s.Wait(2);
        Near(T("Patrol1").position, mentor.transform.position);
        Assert.True(anim.GetBool("typingLow"));
        Assert.False(anim.GetBool("typing"));

        // The third talk takes him back to Patrol0.
        Talk(s, "Mentor");
        s.Do("call NpcTalk.OnAgree");
        s.Wait(2);
        Near(T("Patrol0").position, mentor.transform.position);

        // A succeeded mission sends him back to his table.
        talk.Succeed = true;
        s.Wait(3);
        Assert.Equal(NpcAnim.AnimState.StandLook, mentor.MyAnimState);
        Near(T("MentorTable").position, mentor.transform.position);
        Assert.False(anim.GetBool("typing") || anim.GetBool("typingLow"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void TheRandomHackerSitsOnAFreeSeatAndStandsUpBeforeMovingOnAndTheBarTenderTurnsWhileTalking()
    {
        var s = Harness.StartGame();
        var hacker = Session.Get<NpcAnim>("RandomHacker");
        var anim = Session.Get<Animator>("RandomHacker");
        var spots = Session.Get<Locations>().Points;
        var seat = spots.Find(p => p.Anim == NpcAnim.AnimName.sit);
        var barTender = Session.Find("BarTender");
        s.Do("key Escape");
        // At start the hacker holds the spot at his point's Index.
        Assert.Same(hacker.gameObject, spots[hacker.MyLocal_Point.Index].Ocupied);

        // Another NPC holds every other free spot; each talk makes the hacker choose afresh.
        for (int i = 0; i < 30 && !hacker.IsSiting; i++)
        {
            // Before each talk, the BarTender claims every free spot except the seat, so when the
            // hacker next picks a spot only the seat is left; there are up to 30 rounds.
            foreach (var spot in spots)
                if (spot.Ocupied == null && spot != seat) spot.Ocupied = barTender;
            Talk(s, "RandomHacker");
            s.Do("call NpcTalk.OnAgree");
            s.Wait(1.5f);
        }
        s.Wait(1);
        // Sitting, he owns the seat, stands on its point, has sit set, has MyAjent disabled and
        // has his glass hidden.
        Assert.Same(hacker.gameObject, seat.Ocupied);
        Near(seat.point.position, hacker.transform.position);
        Assert.True(anim.GetBool("sit"));
        Assert.False(hacker.MyAjent.enabled);
        Assert.False(Session.Find("RandomHackerGlass").activeSelf);

        // When his time there is up he first stands up, back where he sat down from. Standing, he
        // talks; then he takes the only free spot again.
        foreach (var spot in spots)
            if (spot != seat) spot.Ocupied = barTender;
        // Steps up to 60 × 150 = 9000 frames until he stands.
        for (int i = 0; i < 60 * 150 && hacker.IsSiting; i++) s.Frame();
        Assert.False(anim.GetBool("sit"));
        // Standing up puts him more than 0.5 from the seat point.
        Assert.True(Vector3.Distance(seat.point.position, hacker.transform.position) > 0.5f);
        Talk(s, "RandomHacker");
        Assert.True(anim.GetBool("Talk"));
        s.Do("call NpcTalk.OnAgree");
        s.Wait(1);
        // After the talk the seat is the only free spot, so he sits again within a second.
        Assert.True(hacker.IsSiting && anim.GetBool("sit"));

        // The BarTender turns while talking and stops when the talk ends.
        var bar = barTender.transform;
        Vector3 before = bar.forward;
        Talk(s, "BarTender");
        s.Wait(0.5f);
        Assert.True(Session.Get<Animator>("BarTender").GetBool("Talk"));
        // While he talks, the z of his forward grows by more than 0.1.
        Assert.True(bar.forward.z > before.z + 0.1f);
        s.Do("call NpcTalk.OnAgree");
        s.Wait(0.1f);
        Vector3 after = bar.forward;
        s.Wait(1);
        Assert.False(Session.Get<Animator>("BarTender").GetBool("Talk"));
        // Once the talk ends, his facing stays within 0.001 over a second.
        Near(after, bar.forward, 0.001f);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void ARandomHackerWithHisOwnPointsWalksToTheOneHeClaimsThere()
    {
        var s = Harness.Start();
        // Harness.Start is used here, and up to 20 s is allowed for the hacker to appear.
        Assert.True(s.WaitUntil(() => Engine.Find("RandomHacker") != null, 20));
        var hacker = Session.Get<NpcAnim>("RandomHacker");
        // Three points of his own, 8 units around him; another NPC holds every shared spot.
        var around = new[] { new Vector3(0, 0, 8), new Vector3(-6.93f, 0, -4), new Vector3(6.93f, 0, -4) };
        hacker.MyPoints = new Local_Point[3];
        for (int i = 0; i < 3; i++)
        {
            var point = new GameObject("OwnSpot" + i).transform;
            point.position = hacker.transform.position + around[i];
            hacker.MyPoints[i] = new Local_Point { Index = i, PointName = point.name, point = point };
        }
        hacker.UseMyPoints = true;
        // With every shared spot held by the BarTender, he can only claim one of his own points.
        foreach (var spot in Session.Get<Locations>().Points) spot.Ocupied = Session.Find("BarTender");
        s.Wait(4);
        Assert.Contains(hacker.MyLocal_Point, hacker.MyPoints);
        Assert.Same(hacker.gameObject, hacker.MyLocal_Point.Ocupied);
        // Within 4 s he stands within 1 unit of the point he claimed.
        Near(hacker.MyLocal_Point.point.position, hacker.transform.position, 1);
        Harness.NoScriptErrors();
    }
}
