/*
 * Keeps one Socket.IO connection to the game server and turns its replies into game state and UI
 * updates. Start opens the socket. The Connect callback only raises a flag, and Update then sends
 * the first batch of requests exactly once. Each request is an Emit of a named event, and each
 * reply reaches the handler registered under that name, which reads a dictionary with success,
 * data and message keys. Replies chain: the challenge list triggers a solves request, and the
 * solves reply triggers a description request for the next unfinished mission. Parsed results stay
 * in the public lists and flags for other components to read.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

using BestHTTP.SocketIO;
using BestHTTP.SocketIO.Events;
using BestHTTP.SocketIO.JsonEncoders;


public class GameConnect : MonoBehaviour
{
    /// <summary>
    /// Scene references set in the inspector, which the reply handlers call into. GetNextChallenge
    /// and UpdateCompleteRooms go through Game.instance.roomsMission instead of the roomsMission
    /// field.
    /// </summary>
    public Game game;
    public Menu menu;
    public RoomsMission roomsMission;
    public Messages messages;
    public LeaderBoardMain boardMain;

    /// <summary>
    /// Shown while a startChallenge request is pending and hidden again only when its reply reports
    /// success.
    /// </summary>
    public GameObject LoadingIcon;

    /// <summary>
    /// Created in connectToSocket and closed on application quit. Every Emit goes through its
    /// default socket.
    /// </summary>
    private SocketManager manager;

    /// <summary>
    /// Each Success flag holds the success value of the latest reply of its kind. OpenKali,
    /// CloseKali and StartChallenge reset their flag to false when they send their request.
    /// </summary>
    [Space(10)]
    public bool SucceseUserData;

    [Space(10)]
    public bool SucceseDescription;

    [Space(10)]
    public bool SuccessChallenges;

    /// <summary>
    /// Text built from the challenge list for display. NonSerialized keeps Unity from saving it, so
    /// it only ever holds what the server last sent.
    /// </summary>
    [NonSerialized]
    public string ChallengesString;  
    
    /// <summary>
    /// Set true one frame after the challenge list has been parsed and roomsMission has written the
    /// missions. Nothing in this class sets it back to false.
    /// </summary>
    public bool RecivedChallengeData;

    [Space(10)]
    public bool SuccessLeaderBoard;

    [NonSerialized]
    public string LeaderString;

    [Space(10)]
    public bool SuccessSolves;

    [Space(10)]
    public bool SuccessSystemMessege;

    [Space(10)]
    public bool SuccessOpenKali;

    public bool SuccessCloseKali;

    public bool SuccessStart;

    public bool RewardTaken;

    [Space(10)]
    public Text ErrorMessage;

    /// <summary>
    /// Debug text outputs. Most methods overwrite consol with a status line, so it shows only the
    /// latest step.
    /// </summary>
    public Text consol;
    public Text ConsolChallenge;

    /// <summary>
    /// Caches of server data. Each list is cleared and rebuilt on every successful, non-empty reply
    /// of its event.
    /// </summary>
    public GameData gameData = new GameData();
    public string ChallengeDescription="";
    public List<ChallengesData> challengesData = new List<ChallengesData>();
    public List<LeaderBoardData> LeaderBoardData = new List<LeaderBoardData>();
    public List<MySolvesData> SolvesData = new List<MySolvesData>();
    public List<SystemMessagesData> MessagesData = new List<SystemMessagesData>();

    /// <summary>
    /// connected is raised by the Connect callback and consumed by OnConnectedToManager.
    /// GetDataOnStart stays true after the first fetch, so a later reconnect that raises connected
    /// again does not repeat it.
    /// </summary>
    private bool connected;
    private bool GetDataOnStart;
    #region Unity Functions

    void Start()
    {
        connectToSocket();
        ErrorMessage.text = "";
        // The time scale is set to 1 here because OpenKali slows it to near zero and only
        // OnCloseKali restores it.
        Time.timeScale = 1.0f;
    }


    private void Update()
    {
        // Polled every frame, but it acts only on the first frame after the connection is up.
        OnConnectedToManager();
    }

    #endregion

    #region Socket.IO
    public void connectToSocket()
    {
        SocketOptions options = new SocketOptions();
        // AutoConnect is off, so the connection starts only at manager.Open, after every handler
        // below has been registered. The transport is set to WebSocket.
        options.AutoConnect = false;
        options.ConnectWith = BestHTTP.SocketIO.Transports.TransportTypes.WebSocket;

        var uri = new Uri("http://localhost:3001/socket.io/");

        manager = new SocketManager(uri, options);

        // The callback only sets a flag. The requests themselves are sent from Update through
        // OnConnectedToManager.
        manager.Socket.On(SocketIOEventTypes.Connect, (socket, packet, args) =>
        {
            connected = true;
        });
        manager.Socket.On(SocketIOEventTypes.Disconnect, OnServerDisconnect); 
        manager.Socket.On(SocketIOEventTypes.Error, OnError);

        //get all requests data
        manager.Socket.On("me", OnUserData);
        manager.Socket.On("openKali", OnOpenKali);
        // Room and mentor computers share one reply handler, so both replies set SuccessOpenKali.
        manager.Socket.On("openMentorComputer", OnOpenKali);
        manager.Socket.On("closeKali", OnCloseKali);
        manager.Socket.On("challenges", OnChallengeData);
        manager.Socket.On("startChallenge", OnStartChallenge);
        manager.Socket.On("leaderboard", OnLeaderBoard);
        manager.Socket.On("mySolves", OnMySolves);
        manager.Socket.On("challengeResulved", OnResolved);
        manager.Socket.On("challengeDescription", OnDescription);
        manager.Socket.On("rewardTaken", OnRewardTaken);
        manager.Socket.On("systemMessages", OnSystemMessage);

       
        // Start connecting to the server
        manager.Open();
    }
    /// <summary>
    /// Requests user data, the challenge list and the leaderboard. The challenge reply in turn
    /// requests solves, and the solves reply then requests the next mission description.
    /// </summary>
    public void UpdateAllData()
    {
        Debug.Log("########### UpdateAllData ########");
        SendEmitMe();
        SendEmitChallenge();
        LeaderBoard();
    }

    void OnConnectedToManager()
    {
        if(connected && !GetDataOnStart)
        {
            Debug.Log("########### OnConnectedToManager ########");
            consol.text = "Connected! Ready to send messages!";
            UpdateAllData();
            EmitSystemMessage();
            // Clearing connected and setting GetDataOnStart makes this block run once per
            // component lifetime.
            connected = false;
            GetDataOnStart = true;
        }
    }

    /// <summary>
    /// Returns the index of the first challenge whose MissionsComplete entry is false, or
    /// challengesData.Count when all are complete. For example, with three challenges flagged true,
    /// false, false it returns 1.
    /// </summary>
    int GetNextChallenge()
    {
        for(int i=0;i < challengesData.Count; i++)
        {
            if (Game.instance.roomsMission.MissionsComplete[i] == false)
            {
                return i;
            }
        }
        return challengesData.Count;
    }
    public void GetMissionDescription()
    {
        Debug.Log("GetMissionDescription");

        // A result equal to Count means no mission is left, and the check below then sends no
        // request.
        int nom = GetNextChallenge();

        if (challengesData != null && challengesData.Count > 0 && nom < challengesData.Count) {
            EmitDescription(challengesData[nom].id);
        }
        
    }

    public void EmitDescription(int id)
    {
        Debug.Log("emit challengeDescription");
        manager.Socket.Emit("challengeDescription", id);
    }
    void OnDescription(Socket socket, Packet packet, params object[] args)
    {
        // Every reply handler reads args[0] as a dictionary holding a boolean success, a data
        // payload and, on failure, a message string shown in ErrorMessage.
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;
        
        SucceseDescription = Convert.ToBoolean(data["success"]);
        if (SucceseDescription == true)
        {
            ChallengeDescription = Convert.ToString(data["data"]);
            consol.text = "success description: " + ChallengeDescription;
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
            this.consol.text = "Challenge description failed to load";
        }
    }

    private void EmitSystemMessage()
    {
        manager.Socket.Emit("systemMessages");
        consol.text = "emit send System Message";
        Debug.Log("emit send System Message");
    }

    void OnSystemMessage(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;

        SuccessSystemMessege = Convert.ToBoolean(data["success"]);
        if (SuccessSystemMessege == true)
        {
            object array = data["data"];
            if (array != null)
            {
                // An empty or missing list calls menu.StartFirstMessege instead of filling
                // MessagesData.
                int nomRow = (array as IList).Count;
                if (nomRow > 0)
                {
                    StartCoroutine(UpdateSystemMessage(array, nomRow));
                }
                else
                {
                    menu.StartFirstMessege();
                }
            }
            else
            {
                menu.StartFirstMessege();
            }
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
            consol.text = "my system messeges returned false";
            Debug.Log("my system messeges returned false");
        }
    }

    /// <summary>
    /// Fills MessagesData from the reply list with no yield before the loop, so all the work
    /// finishes inside the StartCoroutine call. It then tells messages that new data is ready.
    /// </summary>
    IEnumerator UpdateSystemMessage(object array, int nom)
    {
        MessagesData.Clear();
        // Count is zero after Clear, so Capacity can be set to nom and then bounds the loop to the
        // reply's length.
        MessagesData.Capacity = nom;

        for (int i = 0; i < MessagesData.Capacity; i++)
        {
            object obj = (array as IList)[i];
            if (obj != null)
            {
                // The entry is added before extraction because ExtractMessagesData writes into
                // MessagesData by index.
                MessagesData.Add(new SystemMessagesData());
                ExtractMessagesData(obj as Dictionary<string, object>, i);
            }
        }

        messages.GotNewMessages = true;
        yield break;
    }
    private void ExtractMessagesData(Dictionary<string, object> data, int nom)
    {
        MessagesData[nom].Type = Convert.ToString(data["type"]);
        MessagesData[nom].Message = Convert.ToString(data["message"]);
    }

    /// <summary>
    /// Sends no payload. Any reply runs OnResolved.
    /// </summary>
    public void EmitResolved()
    {
        manager.Socket.Emit("challengeResulved");
        consol.text = "emit send challengeResulved";
        Debug.Log("emit send challengeResulved");

    }

    /// <summary>
    /// Ignores the payload. It marks the NPC dialogue as succeeded and re-requests user data,
    /// challenges and the leaderboard, which runs the solves and description chain again.
    /// </summary>
    public void OnResolved(Socket socket, Packet packet, params object[] args)
    {
        game.npcTalk.SetSucceedTrue();
        UpdateAllData();
        consol.text = "success mission";
        Debug.Log("success mission");
    }

    public void MySolves()
    {
        manager.Socket.Emit("mySolves");
        consol.text = "emit send mySolves";
        Debug.Log("emit send mySolves");
    }

    void OnMySolves(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("emit return mySolves");
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;

        SuccessSolves = Convert.ToBoolean(data["success"]);
        if (SuccessSolves == true)
        {
            object array = data["data"];
            if (array != null)
            {
                int nomRow = (array as IList).Count;
                if (nomRow > 0)
                {
                    // UpdateMySolves runs up to its final yield inside StartCoroutine. So
                    // SolvesData and the room doors are already updated before
                    // GetMissionDescription runs below.
                    StartCoroutine(UpdateMySolves(array, nomRow));
                }
            }

            // Runs on every successful reply, even when the solves list is null or empty.
            GetMissionDescription();
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
            consol.text = "my solves returned false";
           Debug.Log("my solves returned false");
        }
    }

    IEnumerator UpdateMySolves(object array, int nom)
    {
        Debug.Log("UpdateMySolves");

        SolvesData.Clear();
        SolvesData.Capacity = nom;

        for (int i = 0; i < SolvesData.Capacity; i++)
        {
            object obj = (array as IList)[i];
            if (obj != null)
            {
                SolvesData.Add(new MySolvesData());
                ExtractSolvesData(obj as Dictionary<string, object>, i);
            }
        }

        // Needs challengesData already filled. OnChallengeData ensures this by parsing the
        // challenge list before it emits mySolves.
        UpdateCompleteRooms();

        game.npcTalk.UpdateMissionNomber();
        consol.text = buildSolvesTextList();
        yield return new WaitForSeconds(0);
    }
    private void ExtractSolvesData(Dictionary<string, object> data, int nom)
    {
        // challenge_id links a solve to a ChallengesData.id. Convert accepts whichever boxed
        // number type the JSON decoder produced.
        SolvesData[nom].id = Convert.ToInt32(data["challenge_id"]);
        SolvesData[nom].RewardIsTaken = Convert.ToBoolean(data["reward_is_taken"]);
    }

    /// <summary>
    /// Matches solves to challenges by id and opens the door of the room at the challenge's list
    /// index, passing whether its reward was already taken. Challenges past the end of RoomsLocks
    /// are skipped. Example: challenge ids 7, 9 and 12 with one solve of id 9 give i = 1, so room 1
    /// opens with RoomsLocks[1].
    /// </summary>
    void UpdateCompleteRooms()
    {
        if (challengesData.Count > 0 && SolvesData.Count > 0)
        {
            for (int i = 0; i < challengesData.Count; i++)
            {
                for (int j = 0; j < SolvesData.Count; j++)
                {
                    if (challengesData[i].id == SolvesData[j].id)
                    {
                        if (Game.instance.roomsMission.RoomsLocks.Length > i)
                        {
                            Game.instance.roomsMission.OpenCompleteMissionDoor(i, SolvesData[j].RewardIsTaken, Game.instance.roomsMission.RoomsLocks[i]);
                        }
                    }
                }
            }
        }
    }

    /// <summary>
    /// Produces one line per solve, for example Solves: 9, for the debug console.
    /// </summary>
    string buildSolvesTextList()
    {
        string stringOut = "";

        if (SolvesData != null && SolvesData.Count > 0)
        {
            for (int i = 0; i < SolvesData.Count; i++)
            {
                stringOut += "Solves: " + SolvesData[i].id.ToString() + "\n";
                
            }
        }
        return stringOut;
    }


    /// <summary>
    /// Only logs. The error code selects the message, and the User code is reported as an exception
    /// inside an event handler.
    /// </summary>
    void OnError(Socket socket, Packet packet, params object[] args)
    {
        Error error = args[0] as Error;

        switch (error.Code)
        {
            case SocketIOErrors.User:
                Debug.LogWarning("Exception in an event handler!");
                break;
            case SocketIOErrors.Internal:
                Debug.LogWarning("Internal error!");
                break;
            default:
                Debug.LogWarning("server error!");
                break;
        }
    }

    void OnServerDisconnect(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("Server Disconnected");
    }

    /// <summary>
    /// Sends the open request for the given screen and slows game time to 0.0001 so the world
    /// nearly stops while the screen is up. A screen type other than Room or Mentor emits nothing
    /// but still slows time.
    /// </summary>
    public void OpenKali(GameId.ScreenType screenType)
    {
        SuccessOpenKali = false;
        if (screenType == GameId.ScreenType.Room)
        {
            manager.Socket.Emit("openKali");
            Debug.Log("emit send openKali room");
        }
        if (screenType == GameId.ScreenType.Mentor)
        {
            manager.Socket.Emit("openMentorComputer");
            Debug.Log("emit send openKali mentor");
        }

            consol.text = "emit send openKali";
        Time.timeScale = 0.0001f;
    }
    /// <summary>
    /// On failure only ErrorMessage is set, and time stays slowed.
    /// </summary>
    public void OnOpenKali(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;

        SuccessOpenKali = Convert.ToBoolean(data["success"]);
        if (SuccessOpenKali == true)
        {
            consol.text = "recive openKali success";
            Debug.Log("recive openKali succes");
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
        }
    }

    public void CloseKali()
    {
        SuccessCloseKali = false;
        manager.Socket.Emit("closeKali");
        consol.text = "emit send closeKali";
        Debug.Log("emit send closeKali");
    }

    /// <summary>
    /// Any closeKali reply, whatever its content, restores normal time and hides the screen through
    /// game.
    /// </summary>
    public void OnCloseKali(Socket socket, Packet packet, params object[] args)
    {
        Time.timeScale = 1f;
        game.HideScreen();
        consol.text = "recive closeKali"+packet.ToString();
        Debug.Log("recive closeKali");
    }

    /// <summary>
    /// Reports that the reward for challenge id was collected. OnRewardTaken records the answer.
    /// </summary>
    public void SendRewardTaken(int id)
    {

        manager.Socket.Emit("rewardTaken", id);
        consol.text = "emit send rewardTaken";
        Debug.Log("emit send rewardTaken");
    }
    public void OnRewardTaken(Socket socket, Packet packet, params object[] args)
    {
        RewardTaken = false;
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;

        RewardTaken = Convert.ToBoolean(data["success"]);
        if (RewardTaken == true)
        {
            consol.text = "recive reward taken success";
            Debug.Log("recive reward taken succes");
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
        }
    }

    public void LeaderBoard()
    {
        manager.Socket.Emit("leaderboard");
        consol.text = "emit send leaderboard";
        Debug.Log("emit send leaderboard");
    }

    public void OnLeaderBoard(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;
        
        SuccessLeaderBoard = Convert.ToBoolean(data["success"]);
        if (SuccessLeaderBoard == true)
        {
            object array = data["data"];
            if (array != null)
            {
                int nomRow = (array as IList).Count;
                if (nomRow > 0)
                {
                    StartCoroutine(UpdateLeaderBoard(array, nomRow));
                }   
            }
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
            consol.text = "Leader Board success returned false";
            Debug.Log("Leader Board success returned false");
        }
    }

    /// <summary>
    /// Waits one second, then parses, builds the text list and asks menu and boardMain to refresh.
    /// Each WaitForSeconds(0) defers the next step to a later frame.
    /// </summary>
    IEnumerator UpdateLeaderBoard(object array, int nom)
    {
        yield return new WaitForSeconds(1);
        this.LeaderBoardData.Clear();
        this.LeaderBoardData.Capacity = nom;

        for (int i = 0; i < this.LeaderBoardData.Capacity; i++)
        {
            object obj = (array as IList)[i];
            if (obj != null)
            {
                this.LeaderBoardData.Add(new LeaderBoardData());
                ExtractLeaderData(obj as Dictionary<string, object>,i);
            }
        }

        yield return new WaitForSeconds(0);
        LeaderString = buildScreensLeaderTextList();
        consol.text = LeaderString;
        yield return new WaitForSeconds(0);
        menu.UpdateBigScreens();
        boardMain.UpdateMyPosition();
    }
    private void ExtractLeaderData(Dictionary<string, object> data, int nom)
    {
        // as string leaves name or rank null when the value is not a string, while Convert turns
        // pos and score from any boxed number.
        this.LeaderBoardData[nom].name = data["name"] as string;
        this.LeaderBoardData[nom].pos = Convert.ToInt32(data["pos"]);
        this.LeaderBoardData[nom].score = Convert.ToInt32(data["score"]);
        this.LeaderBoardData[nom].rank = data["rank"] as string;

    }
    /// <summary>
    /// Writes one line per row. For example, pos 1, name N and score 50 give 1  N Score: 50.
    /// </summary>
    string buildScreensLeaderTextList()
    {
        string stringOut = ""; 

        if (this.LeaderBoardData != null && this.LeaderBoardData.Count > 0)
        {
            for (int i = 0; i < this.LeaderBoardData.Count; i++)
            {
                stringOut += this.LeaderBoardData[i].pos.ToString()+"  " + this.LeaderBoardData[i].name + " Score: " + this.LeaderBoardData[i].score.ToString() + "\n";
            }
        }
        return stringOut;
    }

    /// <summary>
    /// Shows the loading icon, then emits startChallenge and, right after it, challengeResulved.
    /// Their replies reach OnStartChallenge and OnResolved independently.
    /// </summary>
    public void StartChallenge(int id)
    {
        SuccessStart = false;
        LoadingIcon.SetActive(true);
        manager.Socket.Emit("startChallenge", id);
        EmitResolved();
        consol.text = "emit send startChallenge";
        Debug.Log("emit send startChallenge");
    }

    void OnStartChallenge(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;

        SuccessStart = Convert.ToBoolean(data["success"]);
        if (SuccessStart == true)
        {
            LoadingIcon.SetActive(false);
            consol.text = "recive start success";
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
            consol.text = "Challenge loading fail";
        }
    }

    public void SendEmitMe()
    {
        manager.Socket.Emit("me");
        consol.text = "emit send me";
        Debug.Log("emit send me");
    }

    public void OnUserData(Socket socket, Packet packet, params object[] args)
    {
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;

        SucceseUserData = Convert.ToBoolean(data["success"]); 
        if (SucceseUserData == true)
        {
            // data holds the user profile. ExtractGameData copies it into gameData and then
            // refreshes the menu and console.
            ExtractGameData(data["data"] as Dictionary<string, object>);
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
            consol.text = "challenges success returned false";
            Debug.Log("challenges success returned false");
        }
    }

    private void ExtractGameData(Dictionary<string, object> data)
    {
        this.gameData.id = Convert.ToInt32(data["id"]);
        this.gameData.name = data["name"] as string;
        this.gameData.email = data["email"] as string;
        this.gameData.score = Convert.ToInt32(data["score"]);
        this.gameData.rank = data["rank"] as string;

        UpdateDataOnUI();
    }

    private void UpdateDataOnUI()
    {
        // Called only after every field of gameData has been set.
        menu.SetUserData();
        consol.text = "id:" + gameData.id.ToString() + " name:" + gameData.name + " email:" + gameData.email + " score:" + gameData.score.ToString() + " rank:" + gameData.rank;
    }

    public void SendEmitChallenge()
    {
        manager.Socket.Emit("challenges");
        consol.text = "emit send challenges";
        Debug.Log("emit send challenges");
    }
    /// <summary>
    /// A non-empty list starts UpdateChallengesNew, whose parsing runs to its first yield inside
    /// StartCoroutine. So challengesData is filled before MySolves sends the solves request. An
    /// empty list sends no solves request.
    /// </summary>
    public void OnChallengeData(Socket socket, Packet packet, params object[] args)
    {
        Debug.Log("emit return challenges data");
        Dictionary<string, object> data = args[0] as Dictionary<string, object>;

        SuccessChallenges = Convert.ToBoolean(data["success"]);

        if (SuccessChallenges == true)
        {
            object array = data["data"];
            if (array != null)
            {
                int nomRow = (array as IList).Count;
                if (nomRow > 0)
                {
                    StartCoroutine(UpdateChallengesNew(array, nomRow));
                    MySolves();
                }
            }
        }
        else
        {
            this.ErrorMessage.text = Convert.ToString(data["message"]);
            consol.text = "challenge success returned false";
            Debug.Log("challenge success returned false");
        }
    }

    /// <summary>
    /// Rebuilds challengesData, the console text and the mission list, then raises
    /// RecivedChallengeData one frame later.
    /// </summary>
    IEnumerator UpdateChallengesNew(object array, int nom)
    {
        Debug.Log(" UpdateChallengesNew");
        challengesData.Clear();
        challengesData.Capacity = nom;

        for (int i = 0; i < challengesData.Capacity; i++)
        {
            object obj = (array as IList)[i];
            if (obj != null)
            {
                challengesData.Add(new ChallengesData());
                ExtractChallengeData(obj as Dictionary<string, object>,i);
            }            
        }
        ChallengesString = buildScreensTextList();
        ConsolChallenge.text = ChallengesString;

        roomsMission.WriteMissions();

        yield return new WaitForSeconds(0);
        RecivedChallengeData = true;
    }

    private void ExtractChallengeData(Dictionary<string, object> data, int nom)
    {
        this.challengesData[nom].category = data["category"] as string;
        this.challengesData[nom].name = data["name"] as string;
        this.challengesData[nom].id = Convert.ToInt32(data["id"]);
        this.challengesData[nom].value = Convert.ToInt32(data["value"]);
 
    }


    /// <summary>
    /// Formats each challenge as index, category, name, value and id, for example 0. Web - Login
    /// Value:100 id:7.
    /// </summary>
    string buildScreensTextList()
    {
        string stringOut = "";

        if (challengesData != null && challengesData.Count > 0)
        {
            for (int i = 0; i < challengesData.Count; i++)
            {
                if (challengesData != null && challengesData.Count > 0 && i < challengesData.Count)
                {
                    stringOut += i + ". " + challengesData[i].category + " - " + challengesData[i].name + " Value:" + challengesData[i].value.ToString() + " id:"+ challengesData[i].id.ToString() + "\n";
                  
                }
            }
        }
        return stringOut;
    }

    /// <summary>
    /// Closes the socket connection when the application exits.
    /// </summary>
    void OnApplicationQuit()
    {
        manager.Close();
    }
    #endregion
}

/// <summary>
/// Profile of the current user, filled from the me reply.
/// </summary>
[Serializable]
public class GameData
{
    public int id;
    public string name;
    public string email;
    public int score;
    public string rank;
}

/// <summary>
/// One row of the leaderboard reply.
/// </summary>
[Serializable]
public class LeaderBoardData
{
    public int pos;
    public int score;
    public string name = "";
    public string rank = "";
}

/// <summary>
/// One solved challenge. id matches ChallengesData.id, and RewardIsTaken is passed to the room door
/// when it opens.
/// </summary>
[Serializable]
public class MySolvesData
{
    public int id;
    public bool RewardIsTaken;

}

/// <summary>
/// One entry of the systemMessages reply. The defaults stand until ExtractMessagesData overwrites
/// them.
/// </summary>
[Serializable]
public class SystemMessagesData
{
    public string Type = "None";
    public string Message = "";

}
