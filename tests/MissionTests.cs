/*
 * Plays the mission flow of the running game against a local HTTP server whose JSON reply each
 * test can edit through Serve, then checks NPC dialogue, mission starts, locks, markers and the
 * start list. The helpers drive the game only through Session script lines. Ready starts the game,
 * waits on a GameConnect flag and closes the opening menu with Escape. Use looks at an object and
 * presses E. StartFromList opens the start list with F1, starts a row, waits for SuccessStart and
 * closes the list. Most checks rely on the pauses inside these helpers, so UI text is read only
 * after the matching wait.
 */
using System;
using System.Linq;
using System.Net.Http;
using System.Reflection;
using System.Text.Json.Nodes;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class MissionTests
{
    static GameConnect Connect => Session.Get<GameConnect>();
    static NpcTalk Talk => Session.Get<NpcTalk>();
    static string Text(string name) => Session.TextOf(name);
    /// <summary>
    /// Uses activeInHierarchy, so an object under a hidden parent counts as hidden.
    /// </summary>
    static bool Shown(string name) => Session.Find(name).activeInHierarchy;
    /// <summary>
    /// Lines run in order, and "wait" lines let frames pass between key presses and calls.
    /// </summary>
    static void Run(Session s, params string[] lines) { foreach (var line in lines) s.Do(line); }
    static void Until(Session s, Func<bool> done) => Assert.True(s.WaitUntil(done));
    /// <summary>
    /// The 0.1 s wait lets the called method's UI changes land before the next assertion.
    /// </summary>
    static void Tap(Session s, string method) => Run(s, "call " + method, "wait 0.1");
    /// <summary>
    /// Blocks on the server's kali page; tests search it for "Challenge: &lt;name&gt;" to see which
    /// challenge the game asked the server to start.
    /// </summary>
    static string Kali() => new HttpClient().GetStringAsync("http://127.0.0.1:8080/kali").Result;
    /// <summary>
    /// Reads Menu's non-public instance field Point, the transform the goal marker follows; if the
    /// field is renamed, GetField returns null and this line throws.
    /// </summary>
    static Transform MarkerPoint() => (Transform)typeof(Menu).GetField("Point", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Session.Get<Menu>());

    // The stand-in servers without system messages, one data entry replaced.
    static Server Serve(string key = "solves", string json = "[]") => new Server(text =>
    {
        // The Server passes its JSON reply text here and serves whatever is returned. Clearing
        // systemMessages keeps message panels from opening over the game. With the default
        // arguments, solves becomes an empty list, so nothing is solved.
        var data = JsonNode.Parse(text);
        data["systemMessages"] = new JsonArray();
        data[key] = JsonNode.Parse(json);
        return data.ToJsonString();
    });

    static Session Ready(Func<GameConnect, bool> loaded = null)
    {
        var s = Harness.StartGame();
        // The default flag, SucceseDescription, means the first mission's description has arrived;
        // callers pass a different test when no description will come.
        Until(s, () => (loaded ?? (c => c.SucceseDescription))(Connect));
        // Escape closes the menu that is up when the game starts, so later keys reach the player.
        Run(s, "key Escape", "wait 0.2");
        return s;
    }

    // Looks at the object and presses E, the camera back from any talk first.
    static void Use(Session s, string name) => Run(s, "wait 2.5", "look " + name, "wait 0.1", "key E", "wait 0.2");

    static void StartFromList(Session s, string row)
    {
        // OnStartNewMission takes the row's text as its argument.
        Run(s, "key F1", "wait 0.3", "call StartMissions.OnStartNewMission " + row);
        Until(s, () => Connect.SuccessStart);
        Tap(s, "StartMissions.CloseMenu");
    }

    [Fact]
    public void MentorGivesTheMissionOrDeclines()
    {
        using var server = Serve();
        var s = Ready();
        // Looking at the Mentor sets the prompt; E then opens the talk and points the camera at
        // MentorCamPoint.
        Run(s, "look Mentor", "wait 0.1");
        Assert.Equal("Talk [E]", Text("Prompt"));
        Run(s, "key E", "wait 1");
        Assert.Equal("Hello Alice I have a mission for you. Find the flag in the page source.", Text("NpcText"));
        Assert.Same(Session.Find("MentorCamPoint").transform, Session.Get<CameraAvoidance>().LookPoint);

        // Each of the first three refusals shows a line from MentorTextList; the fourth refusal
        // closes the panel and releases the camera.
        for (int i = 0; i < 3; i++)
        {
            Tap(s, "NpcTalk.OnRefuse");
            Assert.Contains(Text("NpcText"), Talk.MentorTextList);
        }
        Tap(s, "NpcTalk.OnRefuse");
        Assert.False(Shown("TalkPanel"));
        Assert.False(Session.Get<CameraAvoidance>().IsLooking);

        // Use waits 2.5 s first, which lets the camera return before the next look.
        Use(s, "Mentor");
        s.Do("call NpcTalk.OnAgree");
        // The loading icon shows while the start request is pending and hides once SuccessStart is
        // set.
        Until(s, () => Shown("LoadingIcon"));
        Until(s, () => Connect.SuccessStart && !Shown("LoadingIcon"));
        Assert.Equal("Good luck. Your mission room number is 101", Text("NpcText"));
        Assert.Contains("Challenge: Intro", Kali());
        // Room 101 holds the first challenge, so the goal marker moves to its lock.
        Assert.Same(Session.Find("Lock101").transform, MarkerPoint());
        Tap(s, "NpcTalk.OnAgree");
        Assert.False(Shown("TalkPanel"));

        // While the mission runs, the Mentor only repeats this line and the continue button stays
        // hidden.
        Use(s, "Mentor");
        Assert.Equal("Finish your mission first.", Text("NpcText"));
        Assert.False(Shown("ContinueButton"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void MentorWithoutAMissionToGive()
    {
        // Talks to the Mentor, checks the line, then checks that agreeing closes the panel.
        void Expect(Session s, string text)
        {
            Use(s, "Mentor");
            Assert.Equal(text, Text("NpcText"));
            Tap(s, "NpcTalk.OnAgree");
            Assert.False(Shown("TalkPanel"));
            Harness.NoScriptErrors();
        }
        // No server is created for this first case, so Ready returns at once and no mission data
        // arrives.
        Expect(Ready(c => true), "I have nothing for you now.");
        // The default json "[]" empties the challenge list.
        using (Serve("challenges"))
            Expect(Ready(c => c.SuccessChallenges), "I have nothing for you now.");
        // All three challenges are solved; the wait covers MissionsComplete[2], the third entry.
        using (Serve("solves", "[{\"challenge_id\":1},{\"challenge_id\":2},{\"challenge_id\":3}]"))
            Expect(Ready(c => c.SuccessSolves && Session.Get<RoomsMission>().MissionsComplete[2]), "You have done all missions.");
    }

    [Fact]
    public void BarTenderAndRandomHackerTalks()
    {
        using var server = Serve();
        var s = Ready();
        // The BarTender's buttons read Show Id and Refuse. Refuse walks through three lines and
        // the fourth press closes the panel, while Agree closes it at once.
        Use(s, "BarTender");
        Assert.Equal("Show Id Refuse", Text("ContinueText") + " " + Text("CloseText"));
        Assert.Equal("Hello there.", Text("NpcText"));
        foreach (var line in new[] { "Show me your ID.", "Thanks.", "Enjoy." })
        {
            Tap(s, "NpcTalk.OnRefuse");
            Assert.Equal(line, Text("NpcText"));
        }
        Tap(s, "NpcTalk.OnRefuse");
        Assert.False(Shown("TalkPanel"));
        Use(s, "BarTender");
        Tap(s, "NpcTalk.OnAgree");
        Assert.False(Shown("TalkPanel"));

        // The hacker has one line after the greeting, so the second Refuse closes the panel.
        Use(s, "RandomHacker");
        Assert.Equal("Hello Bye", Text("ContinueText") + " " + Text("CloseText"));
        Assert.Equal("Hello", Text("NpcText"));
        Tap(s, "NpcTalk.OnRefuse");
        Assert.Equal("I am busy.", Text("NpcText"));
        Tap(s, "NpcTalk.OnRefuse");
        Assert.False(Shown("TalkPanel"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void DoorLockOpensOnlyTheMissionRoom()
    {
        using var server = Serve();
        var s = Ready();
        Use(s, "Lock101");
        // Before any mission is started, the lock only reports this text.
        Assert.Equal("Challenge Not Ready", Text("Lock101Mission"));

        StartFromList(s, "Intro");
        // With Intro running, another room's lock refuses.
        Use(s, "Lock102");
        Assert.Equal("Access Denied", Text("Lock102Mission"));

        Use(s, "Lock101");
        // The mission's own lock sets its material to 255,100,0 with zero alpha, slows time to
        // 0.0001, registers itself as Game.instance.MyOpenLock and opens Kali.
        Assert.Equal((Color)new Color32(255, 100, 0, 0), Session.Get<Renderer>("Lock101").material.color);
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.Same(Session.Get<OpenLock>("Lock101"), Game.instance.MyOpenLock);
        Until(s, () => Connect.SuccessOpenKali);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void IntercomStartsTheRoomsMissionOrCloses()
    {
        // Challenge 1 is solved, so Cookies can be started while Lock101 still belongs to the
        // solved Intro.
        using var server = Serve("solves", "[{\"challenge_id\":1}]");
        var s = Ready();
        StartFromList(s, "Cookies");
        Use(s, "Lock101");
        // Lock101 then opens the intercom instead of Kali; answering false closes it and leaves
        // Cookies running on the server.
        Assert.True(Shown("IntercomPanel") && Game.instance.ScreenIsUp);
        s.Do("call NpcTalk.EndTalkToIntercom false");
        Assert.False(Shown("IntercomPanel") || Game.instance.ScreenIsUp);
        Assert.Contains("Challenge: Cookies", Kali());

        Use(s, "Lock101");
        // Answering true sets MissionNom back to 0 and starts Intro.
        s.Do("call NpcTalk.EndTalkToIntercom true");
        Assert.False(Shown("IntercomPanel"));
        Assert.Equal(0, Talk.MissionNom);
        Until(s, () => Connect.SuccessStart);
        Assert.Contains("Challenge: Intro", Kali());
        Harness.NoScriptErrors();
    }

    [Fact]
    public void ComputerScreensOpenKaliByType()
    {
        using var server = Serve();
        var s = Ready();
        // The Mentor's computer raises a screen panel first; Kali opens only through
        // OpenKaliFromScreen.
        Use(s, "MentorComputer");
        Assert.True(Shown("ComputerPanel") && Game.instance.ScreenIsUp);
        s.Do("call Menu.OpenKaliFromScreen");
        Assert.False(Shown("ComputerPanel"));
        Assert.Equal(0.0001f, Time.timeScale);
        Until(s, () => Connect.SuccessOpenKali); // openMentorComputer needs no start
        s.Do("call GameConnect.CloseKali");
        // CloseKali restores timeScale to 1 and lowers the screen flag.
        Until(s, () => Time.timeScale == 1f && !Game.instance.ScreenIsUp);

        // The room computer needs a started challenge, and none is running, so an error shows
        // instead.
        Use(s, "RoomComputer");
        s.Do("call Menu.OpenKaliFromScreen");
        Until(s, () => Text("ErrorMessage") == "No challenge started");
        s.Do("call GameConnect.CloseKali");
        Until(s, () => Time.timeScale == 1f && !Game.instance.ScreenIsUp);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void SolvedMissionLeadsBackToTheMentor()
    {
        using var server = Serve();
        var s = Ready();
        StartFromList(s, "Intro");
        Use(s, "Lock101");
        s.Do("call GameConnect.CloseKali");
        Until(s, () => Time.timeScale == 1f);

        var http = new HttpClient();
        // Posts a flag for a challenge id to the attempts endpoint and waits for the reply; the
        // game learns the result from the server.
        void Answer(string flag, int id = 1) => http.PostAsync("http://127.0.0.1:8080/api/attempts",
            new StringContent("{\"submission\":\"" + flag + "\",\"challenge_id\":" + id + "}")).Wait();
        // A wrong flag leaves Succeed false after half a second.
        Answer("flag{wrong}");
        s.Do("wait 0.5");
        Assert.False(Talk.Succeed);

        Answer("flag{one}");
        Until(s, () => Talk.Succeed);
        Assert.True(Session.Get<RoomsMission>().MissionsComplete[0] && !Talk.InMission);
        Assert.Same(Session.Find("Mentor").transform, MarkerPoint());
        Assert.False(Session.Get<ElevatorDoor>("Door101").IsLocked);
        // 250 is the starting score of 150 plus Intro's value of 100, and the room's reward
        // appears.
        Until(s, () => Text("Score") == "250" && Shown("Reward101"));
        Assert.Equal("Return to the Mentor", Text("MissionText"));

        // A mission started from the list ahead of an earlier one stays the one solved, talk or not.
        StartFromList(s, "Login");
        Use(s, "Mentor");
        Assert.Equal("Finish your mission first.", Text("NpcText"));
        Tap(s, "NpcTalk.OnAgree");
        // Challenge 3 is Login, and MissionsComplete[1], for Cookies, stays false.
        Answer("flag{three}", 3);
        Until(s, () => Talk.Succeed);
        Assert.False(Session.Get<RoomsMission>().MissionsComplete[1]);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void MarkerOverTheGoalHiddenBehind()
    {
        using var server = Serve();
        var s = Ready();
        var cam = Session.Get<Camera>("MainCamera");
        var circals = Session.Find("Circals").transform;
        void Over(string target)
        {
            // The one-second wait lets the marker settle over the target.
            Run(s, "look " + target, "wait 1");
            Assert.True(Session.Get<Menu>().ShowMarker);
            // The Circals marker must sit within one pixel of the screen point 2.2 units above the
            // target.
            var p = cam.WorldToScreenPoint(Session.Find(target).transform.position + new Vector3(0, 2.2f, 0));
            Assert.True(Math.Abs(circals.position.x - p.x) < 1 && Math.Abs(circals.position.y - p.y) < 1);
            Until(s, () => Session.Get<Image>("Ring0").color.a > 0); // the ring pulses
        }
        Over("Mentor");
        // Looking away at a wall hides the marker and clears the ring's alpha to 0.
        Run(s, "look LobbyWall", "wait 0.2");
        Assert.False(Session.Get<Menu>().ShowMarker);
        Assert.Equal(0f, Session.Get<Image>("Ring0").color.a);

        StartFromList(s, "Cookies");
        // With Cookies started, the marker moves to room 102's lock.
        Over("Lock102");
        Harness.NoScriptErrors();
    }

    [Fact]
    public void StartListRowStartsItsMission()
    {
        // Three challenges with a gap in their ids (1, 2 and 7) and a name that contains a space.
        using var server = Serve("challenges", """
            [{ "id": 1, "category": "Web", "name": "Intro", "value": 100, "description": "A" },
             { "id": 2, "category": "Web", "name": "Cookies", "value": 150, "description": "B" },
             { "id": 7, "category": "Web", "name": "Zip Bomb", "value": 200, "description": "C" }]
            """);
        var s = Ready();
        GameObject[] Rows() => Engine.Objects.Where(o => o && o.name == "StartRow(Clone)").ToArray();
        // The first Escape reopens the menu, so F1 is ignored; the second Escape closes the menu,
        // and F1 then opens the list.
        Run(s, "key Escape", "key F1", "wait 0.2");
        Assert.False(Shown("StartList")); // not while the menu is up
        Run(s, "key Escape", "key F1", "wait 0.3");
        Assert.True(Shown("StartList"));
        Assert.Equal(new[] { "Intro", "Cookies", "Zip Bomb" }, Rows().Select(r => r.GetComponent<Text>().text));
        // The third row sits 300 units below the content origin.
        Assert.Equal(-300f, Rows()[2].transform.localPosition.y);
        // Kali cannot be opened from the list until a mission starts.
        Assert.False(Session.Get<Button>("OpenKaliButton").interactable);

        // A scrollbar value of 0.5, applied through OnScrol, moves the content to 505.
        Run(s, "set StartListScroll 0.5", "call StartMissions.OnScrol");
        Assert.Equal(505f, Session.Find("StartListContent").transform.localPosition.y);

        s.Do("call StartMissions.OnStartNewMission Zip Bomb"); // a row whose text has a space
        Until(s, () => Connect.SuccessStart);
        Assert.Contains("Challenge: Zip Bomb", Kali());
        s.Do("wait 0.1");
        Assert.True(Session.Get<Button>("OpenKaliButton").interactable);

        Tap(s, "StartMissions.CloseMenu");
        Assert.False(Shown("StartList"));
        // Closing destroys the cloned rows, and Rows drops destroyed objects through Unity's bool
        // check.
        Assert.Empty(Rows());
        Harness.NoScriptErrors();
    }
}
