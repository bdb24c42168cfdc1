// Jobs 24 (web challenge screen) and 25 (chat), through host's Game scene and the stand-in servers.
using System;
using System.Collections.Concurrent;
using System.IO;
using BestHTTP.SocketIO;
using Xunit;

public class WebTests
{
    static string Text(string name) => Session.TextOf(name);

    /// <summary>
    /// Types the flag into AnswerField, submits it and waits for the reply text; the failure
    /// message names the flag so you can tell which answer failed.
    /// </summary>
    static void Answer(Session s, string flag, string expected)
    {
        s.Do("set AnswerField " + flag);
        s.Do("call WebConection.ConfirmSubmite");
        Assert.True(s.WaitUntil(() => Text("WebResult") == expected), "no \"" + expected + "\" for " + flag);
    }

    [Fact]
    public void TheChallengeScreenStartsWaitsUntilReadyAndJudgesAnswers()
    {
        using var server = new Server();
        var s = Harness.StartGame();
        var web = Session.Get<WebConection>();
        // Waits for both the data URL reply and the three-entry challenge list before anything
        // reads them.
        Assert.True(s.WaitUntil(() => web.dataUrl.success && web.MyChallengeList.data.Length == 3));
        Assert.Equal("http://localhost:8080/kali", web.dataUrl.data);
        // Entry 0 of the list is Intro with id 1; showing it sets ChallengeOnScreen, and
        // StartMission then starts that challenge.
        s.Do("call WebConection.UpdateScreenMissionData 0");
        Assert.Equal("Intro", Text("ChallengeName"));
        Assert.Equal(1, web.ChallengeOnScreen.Id);

        s.Do("call WebConection.ShowChallenegeMessege");
        s.Do("call WebConection.StartMission");
        Assert.True(s.WaitUntil(() => Text("ChallengeReply") == "Challenge Intro started"));
        // While the start is pending, the loading icon is on; closing the message now still leaves
        // it active and the first slider not shown.
        Assert.True(web.LoadingIcon.activeSelf);
        s.Do("call WebConection.CloseMessege");
        Assert.True(web.OpenChallenegeMessege.activeSelf);
        Assert.False(web.Sliders[0].ShowSlide);
        // At 4.8 s the screen still reads LOADING MISSION; the WaitUntil that follows covers the
        // poll that marks the challenge ready.
        s.Wait(4.8f);
        Assert.Equal("LOADING MISSION", Text("ChallengeMessageText"));
        Assert.True(s.WaitUntil(() => web.IsReady));
        Assert.Equal("START MISSION", Text("ChallengeMessageText"));
        Assert.Equal("Challenge Intro is ready", Text("ChallengeReply"));
        Assert.False(web.LoadingIcon.activeSelf);
        // Once the challenge is ready, closing the message hides it within 3 s, and every slider
        // ends within 1 unit of its In position.
        s.Do("call WebConection.CloseMessege");
        s.Wait(3);
        Assert.False(web.OpenChallenegeMessege.activeSelf);
        foreach (var slide in web.Sliders)
            Assert.True(UnityEngine.Vector3.Distance(slide.In.localPosition, slide.SlideObject.transform.localPosition) < 1);

        // A wrong flag gets Try again and the result text clears itself after about 3 s; an empty
        // answer is also refused and leaves mission 0 unsolved.
        Answer(s, "flag{two}", "Try again");
        s.Wait(3.1f);
        Assert.Equal("", Text("WebResult"));
        Answer(s, "", "Try again");
        Assert.False(Game.instance.roomsMission.MissionsComplete[0]);
        // The right flag marks mission 0 complete and npcTalk as succeeded; sending the same flag
        // again gets a separate reply instead of a second solve.
        Answer(s, "flag{one}", "You Solved it!");
        Assert.True(Game.instance.roomsMission.MissionsComplete[0]);
        Assert.True(Game.instance.npcTalk.Succeed);
        Answer(s, "flag{one}", "You already solved it");

        s.Do("call WebConection.StopMission");
        Assert.True(s.WaitUntil(() => Text("ChallengeReply") == "Challenge Intro stopped"));
        Assert.True(web.IsStop);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void ARefusedStartPollsNothingAndAFailedReadyReplyPollsAgain()
    {
        using var server = new Server();
        var s = Harness.StartGame();
        var web = Session.Get<WebConection>();
        Assert.True(s.WaitUntil(() => web.MyChallengeList.data.Length == 3));
        s.Do("call WebConection.ShowChallenegeMessege");

        // No challenge shown yet: id 0 is unknown to the service.
        s.Do("call WebConection.StartMission");
        Assert.True(s.WaitUntil(() => Text("ChallengeReply") == "No challenge with id 0"));
        // After a refused start, 6 s pass with no polling: no loading icon, IsStart stays false,
        // and the text never leaves LOADING MISSION.
        s.Wait(6);
        Assert.False(web.LoadingIcon.activeSelf);
        Assert.False(web.IsStart);
        Assert.Equal("LOADING MISSION", Text("ChallengeMessageText"));

        // Stopped before the first poll: the ready reply fails and polling goes on, so the
        // challenge started again (here by the game server) is reported ready at the next poll.
        s.Do("call WebConection.UpdateScreenMissionData 2");
        s.Do("call WebConection.StartMission");
        Assert.True(s.WaitUntil(() => Text("ChallengeReply") == "Challenge Login started"));
        s.Do("call WebConection.StopMission");
        Assert.True(s.WaitUntil(() => Text("ChallengeReply") == "Challenge Login stopped"));
        // The replies arrive in order: started, stopped, then the poll's No challenge started,
        // which leaves IsReady false.
        Assert.True(s.WaitUntil(() => Text("ChallengeReply") == "No challenge started"));
        Assert.False(web.IsReady);
        s.Do("call WebConection.CloseMessege");
        Assert.True(web.OpenChallenegeMessege.activeSelf);
        // The restart is made through GameConnect, not through the screen; 5.5 s later a poll has
        // reported Login as ready.
        s.Do("call GameConnect.StartChallenge 3");
        Assert.True(s.WaitUntil(() => Game.instance.gameConnect.SuccessStart));
        s.Wait(5.5f);
        Assert.Equal("Challenge Login is ready", Text("ChallengeReply"));
        Assert.Equal("START MISSION", Text("ChallengeMessageText"));
        Assert.True(web.IsReady);
        Harness.NoScriptErrors();
    }

    [Fact]
    public void ChatConnectsSendsAndLogsTheMessageSentBack()
    {
        using var server = new Server();
        // A ConcurrentQueue, so events added from socket callbacks can be read safely by the
        // waiting test.
        var heard = new ConcurrentQueue<string>();
        // A separate Socket.IO client on port 4000 that records the two events the game sends.
        var listener = new SocketManager(new Uri("http://localhost:4000/socket.io/"), new SocketOptions());
        listener.Socket.On("chat message", (socket, packet, args) => heard.Enqueue("chat message " + args[0]));
        listener.Socket.On("timer", (socket, packet, args) => heard.Enqueue("timer " + args[0]));
        var log = new StringWriter();
        var stderr = Console.Error;
        // Captures standard error through a synchronized writer, because the connection and echo
        // lines are read from it; the finally block puts the original writer back and closes the
        // listener even if a wait fails.
        Console.SetError(TextWriter.Synchronized(log));
        try
        {
            var s = Harness.StartGame();
            // Waits for the listener to connect before the game sends anything, so both events can
            // reach it.
            Assert.True(s.WaitUntil(() => listener.IsOpen));
            s.Do("call SimpleChat.ConnectToChat");
            // The leading newline makes Connected match only at the start of a line.
            Assert.True(s.WaitUntil(() => log.ToString().Contains("\nConnected")));
            s.Do("call SimpleChat.SendChatMessage");
            s.Do("call SimpleChat.SendTimerMessage");
            Assert.True(s.WaitUntil(() => heard.Count == 2 && log.ToString().Contains("OnChatMessage : hello!!!")));
        }
        finally
        {
            Console.SetError(stderr);
            listener.Close();
        }
        // The chat message is heard before the timer event, in the order the two were sent.
        Assert.Equal(new[] { "chat message hello!!!", "timer 12321312" }, heard);
        Harness.NoScriptErrors();
    }
}
