// Jobs 2, 3 and 4: player data, system messages and the leaderboard, fed by the stand-in game server.
using System;
using System.Linq;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

public class ServerDataTests
{
    /// <summary>
    /// Reads GameConnect through Game.instance rather than through Session.
    /// </summary>
    static GameConnect Connect => Game.instance.gameConnect;
    /// <summary>
    /// activeSelf checks only the object's own flag, not its parents.
    /// </summary>
    static bool Active(string name) => Session.Find(name).activeSelf;
    static bool DoorLocked(int room) => Session.Get<ElevatorDoor>("Door" + room).IsLocked;

    /// <summary>
    /// Replaces one top-level key of the server's JSON reply with the parsed value; the tests pass
    /// this to Server as its edit callback.
    /// </summary>
    static string Edit(string json, string key, string value)
    {
        var node = System.Text.Json.Nodes.JsonNode.Parse(json);
        node[key] = System.Text.Json.Nodes.JsonNode.Parse(value);
        return node.ToJsonString();
    }

    [Fact]
    public void OnConnectTheMenuConsoleAndRoomsShowThePlayersData()
    {
        using var server = new Server();
        var session = Harness.StartGame();
        // Waits for both the description and the challenge data so every field below is filled.
        Assert.True(session.WaitUntil(() => Connect.ChallengeDescription != "" && Connect.RecivedChallengeData));

        Assert.Equal("Alice", Session.TextOf("UserName"));
        Assert.Equal("150", Session.TextOf("Score"));
        Assert.Equal("Rookie", Session.TextOf("Rank"));
        // Each challenge prints as "index. category - name Value:value id:id", one per line.
        Assert.Equal("0. Web - Intro Value:100 id:1\n1. Web - Cookies Value:150 id:2\n2. Web - Login Value:200 id:3\n",
            Session.TextOf("ChallengeConsole"));
        // Locks 101 to 103 take the three challenges in order. Lock 104 has none, shown as an
        // empty name and a null list entry, though its number label still reads 104.
        Assert.Equal(new[] { "Intro", "Cookies", "Login", "" },
            new[] { 101, 102, 103, 104 }.Select(r => Session.TextOf("Lock" + r + "Mission")));
        Assert.Equal("101", Session.TextOf("Lock101Number"));
        Assert.Equal("104", Session.TextOf("Lock104Number"));
        Assert.Equal(new[] { "101", "102", "103", null }, Game.instance.roomsMission.RoomsMissionList);
        // Lock103 holds the third challenge's id, which is 3.
        Assert.Equal(3, Session.Get<OpenLock>("Lock103").MissionId);
        // Nothing solved: every door stays locked, no reward shows, the first mission is described.
        Assert.True(DoorLocked(101) && DoorLocked(102) && DoorLocked(103));
        Assert.False(Active("Reward101") || Active("Reward102"));
        Assert.Equal("Find the flag in the page source.", Connect.ChallengeDescription);
        Assert.Equal(0, Game.instance.npcTalk.MissionNom);
        Assert.Equal("", Session.TextOf("ErrorMessage"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void SolvesOpenTheirDoorsShowUntakenRewardsAndFailuresShowTheirMessage()
    {
        // The solves list challenge 2 before challenge 1, and each carries reward_is_taken.
        using var server = new Server(json => Edit(json, "solves",
            "[{\"challenge_id\": 2, \"reward_is_taken\": false}, {\"challenge_id\": 1, \"reward_is_taken\": true}]"));
        var session = Harness.StartGame();
        Assert.True(session.WaitUntil(() => Connect.ChallengeDescription != ""));

        // Each solve unlocks its room, and the reward shows only where reward_is_taken is false.
        Assert.False(DoorLocked(101));
        Assert.False(Active("Reward101"));   // reward taken
        Assert.False(DoorLocked(102));
        Assert.True(Active("Reward102"));    // reward still to take
        Assert.True(DoorLocked(103));
        // The complete flags follow challenge ids, not solve order. MissionNom 2 points to the
        // first unsolved mission, Login, whose description is loaded.
        Assert.Equal(new[] { true, true, false, false }, Game.instance.roomsMission.MissionsComplete);
        Assert.Equal(2, Game.instance.npcTalk.MissionNom);
        Assert.Equal("Log in without the password.", Connect.ChallengeDescription);

        // Asking for the unknown id 99 shows the server's error, clears the description flag and
        // writes a failure line to the console.
        session.Do("call GameConnect.EmitDescription 99");
        Assert.True(session.WaitUntil(() => Session.TextOf("ErrorMessage") != ""));
        Assert.Equal("No challenge with id 99", Session.TextOf("ErrorMessage"));
        Assert.False(Connect.SucceseDescription);
        Assert.Equal("Challenge description failed to load", Session.TextOf("Console"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void AllSolvedAsksForNoDescription()
    {
        using var server = new Server(json => Edit(json, "solves",
            "[{\"challenge_id\": 1}, {\"challenge_id\": 2}, {\"challenge_id\": 3, \"reward_is_taken\": true}]"));
        var session = Harness.StartGame();
        // SolvesData holds all three entries.
        Assert.True(session.WaitUntil(() => Connect.SuccessSolves && Connect.SolvesData.Count == 3));
        session.Wait(1);
        // MissionNom 3 is past the last mission, so no description is requested and it stays
        // empty.
        Assert.Equal(3, Game.instance.npcTalk.MissionNom);
        Assert.Equal("", Connect.ChallengeDescription);
        // Solves without reward_is_taken show their reward, and door 104 has no mission and stays
        // locked.
        Assert.True(Active("Reward101") && Active("Reward102") && !Active("Reward103"));
        Assert.True(DoorLocked(104));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void SystemMessagesShowOneAtATimeThenTheWelcome()
    {
        // One message of each type: initial, info and error.
        using var server = new Server(json => Edit(json, "systemMessages",
            "[{\"type\": \"initial\", \"message\": \"Read me.\"}, {\"type\": \"info\", \"message\": \"News.\"}, {\"type\": \"error\", \"message\": \"Down soon.\"}]"));
        var session = Harness.StartGame();
        // The initial message opens the tutorial panel alone and raises ScreenIsUp.
        Assert.True(session.WaitUntil(() => Active("TutorialPanel")));
        Assert.Equal("Read me.", Session.TextOf("TutorialText"));
        Assert.False(Active("SystemPanel") || Active("ErrorPanel") || Active("BottomMessage"));
        Assert.True(Game.instance.ScreenIsUp);

        // Hiding each panel opens the next type in order: tutorial, then system, then error.
        session.Do("call Messages.HideTutorialMessage");
        Assert.False(Active("TutorialPanel"));
        Assert.True(Active("SystemPanel"));
        Assert.Equal("News.", Session.TextOf("SystemText"));

        session.Do("call Messages.HideSystemMessage");
        Assert.True(Active("ErrorPanel") && !Active("SystemPanel"));
        Assert.Equal("Down soon.", Session.TextOf("ErrorText"));
        Assert.False(Active("BottomMessage"));

        // After the last panel, the screen flag drops and the first-session welcome appears at the
        // bottom.
        session.Do("call Messages.HideErrorMessage");
        session.Do("wait 0.1");
        Assert.False(Active("ErrorPanel") || Game.instance.ScreenIsUp);
        Assert.True(Active("BottomMessage"));
        Assert.Equal("Welcome Alice!  Find the Mentor to begin.", Session.TextOf("BottomMessageText"));
        Harness.NoScriptErrors();
    }

    [Fact]
    public void AnEmptyListGoesStraightToTheWelcomeAndAReturningPlayerIsWelcomedAgain()
    {
        using (var server = new Server(json => Edit(json, "systemMessages", "[]")))
        {
            var session = Harness.StartGame();
            // With no messages, the welcome shows straight away and no screen is raised.
            Assert.True(session.WaitUntil(() => Active("BottomMessage")));
            Assert.Equal("Welcome Alice!  Find the Mentor to begin.", Session.TextOf("BottomMessageText"));
            Assert.False(Active("TutorialPanel") || Active("SystemPanel") || Game.instance.ScreenIsUp);
            Harness.NoScriptErrors();
        }
        // The default server messages are kept, and one solve is on record.
        using (var server = new Server(json => Edit(json, "solves", "[{\"challenge_id\": 1}]")))
        {
            var session = Harness.StartGame();
            Assert.True(session.WaitUntil(() => Active("TutorialPanel") && Connect.SolvesData.Count == 1));
            // Resuming and the hide calls clear the menu and message panels so the welcome can
            // show; the recorded solve gives the returning welcome and IsFirstSession false.
            session.Do("call Menu.ResumePlaying");
            session.Do("wait 0.1");
            session.Do("call Messages.HideTutorialMessage");
            session.Do("call Messages.HideSystemMessage");
            session.Do("wait 0.1");
            Assert.Equal("Welcome Again Alice!  Good to see you back.", Session.TextOf("BottomMessageText"));
            Assert.False(Session.Get<Menu>().IsFirstSession);
            Harness.NoScriptErrors();
        }
    }

    [Fact]
    public void LeaderboardShowsStatsHighlightsThePlayerAndCentresTheBottomRows()
    {
        using var server = new Server();
        var session = Harness.StartGame();
        Assert.True(session.WaitUntil(() => Session.TextOf("StatPosition") != ""));
        var main = Session.Get<LeaderBoardMain>();

        // The player's rank, place 3, score and coins, with score and coins both reading 150.
        Assert.Equal(new[] { "Rookie", "3", "150", "150" },
            new[] { "StatRank", "StatPosition", "StatScore", "StatCoin" }.Select(Session.TextOf));
        Assert.Equal("HACKERS BOARD", Session.TextOf("BigScreen1"));
        Assert.Equal("HACKERS BOARD", Session.TextOf("BigScreen2"));
        // Both boards list the top four by score with the player third, tinted MyColor while the
        // others stay white, and number their five rows 1 to 5.
        foreach (var board in new[] { "HallBoard", "MenuBoard" })
        {
            Assert.Equal(new[] { "Bob", "Carol", "Alice", "Dave" }, new[] { 1, 2, 3, 4 }.Select(i => Session.TextOf(board + "Top" + i + "Name")));
            Assert.Equal(main.MyColor, Session.Get<Text>(board + "Top3Score").color);
            Assert.Equal(Color.white, Session.Get<Text>(board + "Top2Name").color);
            Assert.Equal(new[] { "1", "2", "3", "4", "5" }, new[] { 1, 2, 3, 4, 5 }.Select(i => Session.TextOf(board + "Row" + i + "Pos")));
            Assert.Equal("Eve", Session.TextOf(board + "Row5Name"));
        }
        // Hall board lights use the opaque sprites, light for the player's row 3 and dark for the
        // others; the menu board uses the plain light and dark sprites.
        Assert.Same(main.PasWideLightOpaque, Session.Get<Image>("HallBoardLight3").sprite);
        Assert.Same(main.PasWideDarkOpaque, Session.Get<Image>("HallBoardLight1").sprite);
        Assert.Same(main.PasWideLight, Session.Get<Image>("MenuBoardLight3").sprite);
        Assert.Same(main.PasWideDark, Session.Get<Image>("MenuBoardLight4").sprite);
        Harness.NoScriptErrors();
    }

    [Theory]
    [InlineData(1, "Alice,Dave,Eve,", ",,Alice,Dave,Eve")]
    [InlineData(3, "Bob,Carol,Alice,", "Bob,Carol,Alice,,")]
    public void LeaderboardWithThePlayerAmongThree(int position, string top, string rows)
    {
        // Builds one entry of the others list.
        string Other(string name, int score) => "{\"name\": \"" + name + "\", \"score\": " + score + ", \"rank\": \"Rookie\"}";
        // Place 1 gets two lower scores (100 and 50) and place 3 two higher ones (300 and 200),
        // around the player's 150.
        string others = position == 1 ? Other("Dave", 100) + ", " + Other("Eve", 50) : Other("Bob", 300) + ", " + Other("Carol", 200);
        // The others key now holds just these two entries.
        using var server = new Server(json => Edit(json, "others", "[" + others + "]"));
        var session = Harness.StartGame();
        Assert.True(session.WaitUntil(() => Session.TextOf("StatPosition") != ""));

        // StatPosition, the light sprite and MyColor all follow the player's place.
        Assert.Equal(position.ToString(), Session.TextOf("StatPosition"));
        Assert.Same(Session.Get<LeaderBoardMain>().PasWideLight, Session.Get<Image>("MenuBoardLight" + position).sprite);
        Assert.Equal(Session.Get<LeaderBoardMain>().MyColor, Session.Get<Text>("MenuBoardTop" + position + "Name").color);
        // The top list keeps rank order and leaves the fourth name empty.
        Assert.Equal(top.Split(','), new[] { 1, 2, 3, 4 }.Select(i => Session.TextOf("MenuBoardTop" + i + "Name")));
        // With three entries the player stays in the middle of five rows: at place 1 the two empty
        // rows come first, and at place 3 they come last.
        foreach (var board in new[] { "HallBoard", "MenuBoard" })
            Assert.Equal(rows.Split(','), new[] { 1, 2, 3, 4, 5 }.Select(i => Session.TextOf(board + "Row" + i + "Name")));
        Harness.NoScriptErrors();
    }
}
