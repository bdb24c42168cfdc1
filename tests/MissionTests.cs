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
    static Menu Menu => Session.Get<Menu>();
    static bool Shown(string name) => Session.Find(name).activeInHierarchy;

    /// <summary>The stand-in servers without system messages, with the data edited.</summary>
    static Server Serve(Action<JsonNode> edit = null) => new Server(json =>
    {
        var data = JsonNode.Parse(json);
        data["systemMessages"] = new JsonArray();
        edit?.Invoke(data);
        return data.ToJsonString();
    });

    /// <summary>The game once its data has come, with the main menu closed.</summary>
    static Session Ready(Func<GameConnect, bool> loaded)
    {
        var s = Harness.StartGame();
        Assert.True(s.WaitUntil(() => loaded(Connect)));
        s.Do("key Escape");
        s.Do("wait 0.2");
        return s;
    }

    static void Use(Session s, string name)
    {
        s.Do("wait 2.5"); // the camera back from a talk
        s.Do("look " + name);
        s.Do("wait 0.1");
        s.Do("key E");
        s.Do("wait 0.2");
    }

    static void StartFromList(Session s, string row)
    {
        s.Do("key F1");
        s.Do("wait 0.3");
        s.Do("call StartMissions.OnStartNewMission " + row);
        Assert.True(s.WaitUntil(() => Connect.SuccessStart));
        s.Do("call StartMissions.CloseMenu");
        s.Do("wait 0.1");
    }

    static string Kali() => new HttpClient().GetStringAsync("http://127.0.0.1:8080/kali").Result;

    static Transform MarkerPoint() => (Transform)typeof(Menu).GetField("Point", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Menu);

    [Fact]
    public void MentorGivesTheMissionDeclineEndsAfterThreeLines()
    {
        using var server = Serve();
        var s = Ready(c => c.SucceseDescription);
        s.Do("look Mentor");
        s.Do("wait 0.1");
        Assert.Equal("Talk [E]", Session.TextOf("Prompt"));
        s.Do("key E");
        s.Do("wait 1");
        Assert.True(Shown("TalkPanel"));
        Assert.Equal("Mentor", Session.TextOf("NpcName"));
        Assert.Equal("Hello Alice I have a mission for you. Find the flag in the page source.", Session.TextOf("NpcText"));
        var camPoint = Session.Find("MentorCamPoint").transform;
        Assert.Same(camPoint, Session.Get<CameraAvoidance>().LookPoint);
        Assert.True(Vector3.Distance(Session.Find("MainCamera").transform.position, camPoint.position) < 0.5f);

        for (int i = 0; i < 3; i++)
        {
            s.Do("call NpcTalk.OnRefuse");
            s.Do("wait 0.1");
            Assert.Contains(Session.TextOf("NpcText"), Talk.MentorTextList);
        }
        s.Do("call NpcTalk.OnRefuse");
        s.Do("wait 0.1");
        Assert.False(Shown("TalkPanel"));
        Assert.False(Session.Get<CameraAvoidance>().IsLooking);
        Assert.False(Talk.InMission);

        Use(s, "Mentor");
        Assert.StartsWith("Hello Alice", Session.TextOf("NpcText"));
        s.Do("call NpcTalk.OnAgree");
        Assert.True(s.WaitUntil(() => Shown("LoadingIcon")));
        Assert.True(s.WaitUntil(() => Connect.SuccessStart && !Shown("LoadingIcon")));
        Assert.Equal("Good luck. Your mission room number is 101", Session.TextOf("NpcText"));
        Assert.Contains("Challenge: Intro", Kali());
        Assert.Same(Session.Find("Lock101").transform, MarkerPoint());
        Assert.Equal("Find room 101", Session.TextOf("MissionText"));
        s.Do("call NpcTalk.OnAgree");
        s.Do("wait 0.1");
        Assert.False(Shown("TalkPanel"));

        Use(s, "Mentor");
        Assert.Equal("Finish your mission first.", Session.TextOf("NpcText"));
        Assert.False(Shown("ContinueButton"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void MentorSaysSoWhenThereIsNoDataOrNothingLeft()
    {
        void Expect(Session s, string text)
        {
            Use(s, "Mentor");
            Assert.Equal(text, Session.TextOf("NpcText"));
            s.Do("call NpcTalk.OnAgree");
            s.Do("wait 0.1");
            Assert.False(Shown("TalkPanel"));
            Assert.False(Talk.InMission);
            Harness.NoScriptErrors();
        }
        Expect(Ready(c => true), "I have nothing for you now.");
        using (Serve(d => d["challenges"] = new JsonArray()))
            Expect(Ready(c => c.SuccessChallenges), "I have nothing for you now.");
        using (Serve(d => d["solves"] = JsonNode.Parse("[{\"challenge_id\":1},{\"challenge_id\":2},{\"challenge_id\":3}]")))
            Expect(Ready(c => c.SuccessSolves && Session.Get<RoomsMission>().MissionsComplete[2]), "You have done all missions.");
    }

    [Fact]
    public void BarTenderAndRandomHackerFollowTheirButtons()
    {
        using var server = Serve();
        var s = Ready(c => c.SucceseDescription);
        Use(s, "BarTender");
        Assert.Equal("BarTender", Session.TextOf("NpcName"));
        Assert.Equal("Show Id", Session.TextOf("ContinueText"));
        Assert.Equal("Refuse", Session.TextOf("CloseText"));
        Assert.Equal("Hello there.", Session.TextOf("NpcText"));
        foreach (var line in new[] { "Show me your ID.", "Thanks.", "Enjoy.", null })
        {
            s.Do("call NpcTalk.OnRefuse");
            s.Do("wait 0.1");
            if (line != null) Assert.Equal(line, Session.TextOf("NpcText"));
        }
        Assert.False(Shown("TalkPanel"));
        Use(s, "BarTender");
        Assert.Equal("Hello there.", Session.TextOf("NpcText"));
        s.Do("call NpcTalk.OnAgree");
        s.Do("wait 0.1");
        Assert.False(Shown("TalkPanel"));

        Use(s, "RandomHacker");
        Assert.Equal("RandomHacker", Session.TextOf("NpcName"));
        Assert.Equal("Bye", Session.TextOf("CloseText"));
        Assert.Equal("Hello", Session.TextOf("NpcText"));
        s.Do("call NpcTalk.OnRefuse");
        s.Do("wait 0.1");
        Assert.Equal("I am busy.", Session.TextOf("NpcText"));
        s.Do("call NpcTalk.OnRefuse");
        s.Do("wait 0.1");
        Assert.False(Shown("TalkPanel"));
        Assert.False(Talk.IsTalking);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void DoorLockOpensOnlyTheMissionsRoom()
    {
        using var server = Serve();
        var s = Ready(c => c.SucceseDescription);
        Use(s, "Lock101");
        Assert.Equal("Challenge Not Ready", Session.TextOf("Lock101Mission"));
        s.Do("wait 2");
        Assert.Equal("Intro", Session.TextOf("Lock101Mission"));

        StartFromList(s, "Intro");
        Use(s, "Lock102");
        Assert.Equal("Access Denied", Session.TextOf("Lock102Mission"));
        Assert.False(Game.instance.ScreenIsUp);

        Use(s, "Lock101");
        var renderer = Session.Get<Renderer>("Lock101");
        Assert.Equal((Color)new Color32(255, 100, 0, 0), renderer.material.color);
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.True(Game.instance.ScreenIsUp);
        Assert.Same(Session.Get<OpenLock>("Lock101"), Game.instance.MyOpenLock);
        Assert.True(s.WaitUntil(() => Connect.SuccessOpenKali));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void IntercomOfADoneRoomStartsItsMissionOrCloses()
    {
        using var server = Serve(d => d["solves"] = JsonNode.Parse("[{\"challenge_id\":1}]"));
        var s = Ready(c => c.SucceseDescription);
        StartFromList(s, "Cookies");
        Use(s, "Lock101");
        Assert.True(Shown("IntercomPanel"));
        Assert.True(Game.instance.ScreenIsUp);
        s.Do("call NpcTalk.EndTalkToIntercom false");
        Assert.False(Shown("IntercomPanel"));
        Assert.False(Game.instance.ScreenIsUp);
        Assert.Equal(1, Talk.MissionNom);
        Assert.Contains("Challenge: Cookies", Kali());

        Use(s, "Lock101");
        s.Do("call NpcTalk.EndTalkToIntercom true");
        Assert.False(Shown("IntercomPanel"));
        Assert.Equal(0, Talk.MissionNom);
        Assert.Equal("101", Talk.MyCurrentRoom);
        Assert.True(s.WaitUntil(() => Connect.SuccessStart));
        Assert.Contains("Challenge: Intro", Kali());
        Harness.NoScriptErrors();
    }

    [Fact]
    public void ComputerScreensOpenKaliByTheirTypeAndCloseRestoresTime()
    {
        using var server = Serve();
        var s = Ready(c => c.SucceseDescription);
        Use(s, "MentorComputer");
        Assert.Equal("Look [E]", Session.TextOf("Prompt"));
        Assert.True(Shown("ComputerPanel"));
        Assert.True(Game.instance.ScreenIsUp);
        s.Do("call Menu.OpenKaliFromScreen");
        Assert.False(Shown("ComputerPanel"));
        Assert.Equal(0.0001f, Time.timeScale);
        Assert.True(s.WaitUntil(() => Connect.SuccessOpenKali)); // openMentorComputer needs no start
        s.Do("call GameConnect.CloseKali");
        Assert.True(s.WaitUntil(() => Time.timeScale == 1f));
        Assert.False(Game.instance.ScreenIsUp);

        Use(s, "RoomComputer");
        s.Do("call Menu.OpenKaliFromScreen");
        Assert.True(s.WaitUntil(() => Session.TextOf("ErrorMessage") == "No challenge started"));
        Assert.False(Connect.SuccessOpenKali);
        s.Do("call GameConnect.CloseKali");
        Assert.True(s.WaitUntil(() => Time.timeScale == 1f && !Game.instance.ScreenIsUp));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void SolvedMissionSendsThePlayerBackToTheMentor()
    {
        using var server = Serve();
        var s = Ready(c => c.SucceseDescription);
        StartFromList(s, "Intro");
        Use(s, "Lock101");
        s.Do("call GameConnect.CloseKali");
        Assert.True(s.WaitUntil(() => Time.timeScale == 1f));

        var http = new HttpClient();
        void Answer(string flag) => http.PostAsync("http://127.0.0.1:8080/api/attempts",
            new StringContent("{\"submission\":\"" + flag + "\",\"challenge_id\":1}")).Wait();
        Answer("flag{wrong}");
        s.Do("wait 0.5");
        Assert.False(Talk.Succeed);
        Assert.Equal("Find room 101", Session.TextOf("MissionText"));

        Answer("flag{one}");
        Assert.True(s.WaitUntil(() => Talk.Succeed));
        var rooms = Session.Get<RoomsMission>();
        Assert.True(rooms.MissionsComplete[0] && rooms.IsUnlock[0]);
        Assert.False(Talk.InMission);
        Assert.Same(Session.Find("Mentor").transform, MarkerPoint());
        Assert.False(Session.Get<ElevatorDoor>("Door101").IsLocked);
        Assert.True(s.WaitUntil(() => Session.TextOf("Score") == "250" && Shown("Reward101")));
        Assert.True(s.WaitUntil(() => Connect.ChallengeDescription == "Change a cookie to become admin."));
        Assert.Equal("Return to the Mentor", Session.TextOf("MissionText"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void MarkerRingsOverTheGoalAndHideBehindTheCamera()
    {
        using var server = Serve();
        var s = Ready(c => c.SucceseDescription);
        var cam = Session.Get<Camera>("MainCamera");
        var circals = Session.Find("Circals").transform;
        void Over(string target)
        {
            s.Do("look " + target);
            s.Do("wait 1");
            Assert.True(Menu.ShowMarker);
            var p = cam.WorldToScreenPoint(Session.Find(target).transform.position + new Vector3(0, 2.2f, 0));
            Assert.True(Math.Abs(circals.position.x - p.x) < 1 && Math.Abs(circals.position.y - p.y) < 1);
            Assert.True(s.WaitUntil(() => Session.Get<Image>("Ring0").color.a > 0)); // the ring pulses
        }
        Over("Mentor");
        s.Do("look LobbyWall");
        s.Do("wait 0.2");
        Assert.False(Menu.ShowMarker);
        Assert.Equal(0f, Session.Get<Image>("Ring0").color.a);
        Assert.Equal(0f, Session.Get<Image>("Ring1").color.a);

        StartFromList(s, "Cookies");
        Over("Lock102");
        Harness.NoScriptErrors();
    }

    [Fact]
    public void StartListRowsStartTheirMissionScrollAndClose()
    {
        using var server = Serve();
        var s = Ready(c => c.SucceseDescription);
        GameObject[] Rows() => Engine.Objects.Where(o => o && o.name == "StartRow(Clone)").ToArray();
        s.Do("key Escape");
        s.Do("key F1");
        s.Do("wait 0.2");
        Assert.False(Shown("StartList")); // not while the menu is up
        s.Do("key Escape");
        s.Do("key F1");
        s.Do("wait 0.3");
        Assert.True(Shown("StartList"));
        var rows = Rows();
        Assert.Equal(new[] { "Intro", "Cookies", "Login" }, rows.Select(r => r.GetComponent<Text>().text));
        Assert.Equal(-300f, rows[2].transform.localPosition.y);
        Assert.False(Session.Get<Button>("OpenKaliButton").interactable);
        Assert.Equal("Challenge not ready", Session.TextOf("OpenKaliText"));

        s.Do("set StartListScroll 0.5");
        s.Do("call StartMissions.OnScrol");
        Assert.Equal(505f, Session.Find("StartListContent").transform.localPosition.y);

        s.Do("call StartMissions.OnStartNewMission Login");
        Assert.True(s.WaitUntil(() => Connect.SuccessStart));
        Assert.Contains("Challenge: Login", Kali());
        Assert.Equal("103", Talk.MyCurrentRoom);
        s.Do("wait 0.1");
        Assert.True(Session.Get<Button>("OpenKaliButton").interactable);
        Assert.Equal("Open Kali", Session.TextOf("OpenKaliText"));
        s.Do("call StartMissions.OnOpenkaliClick");
        Assert.True(s.WaitUntil(() => Connect.SuccessOpenKali));
        s.Do("call GameConnect.CloseKali");
        Assert.True(s.WaitUntil(() => Time.timeScale == 1f));

        s.Do("call StartMissions.CloseMenu");
        s.Do("wait 0.1");
        Assert.False(Shown("StartList"));
        Assert.Empty(Rows());
        s.Do("key F1");
        s.Do("wait 0.3");
        Assert.Equal(3, Rows().Length);
        Harness.NoScriptErrors();
    }
}
