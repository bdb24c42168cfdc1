/*
 * Runs the conversation panel for three kinds of NPC and starts the numbered missions that the
 * mentor or the room intercom hands out. OnStartTalk opens the panel and runs the first step. Each
 * later button press goes through OnAgree or OnRefuse into the UpdateData coroutine, which
 * refreshes MissionNom and then lets the dialogue method matching NpcName advance its state.
 * StartTalk, StillTalking, SayGoodJob and Step carry the conversation between presses, and
 * OnEndTalkClose resets them. MissionNom indexes gameConnect.challengesData and roomsMission's
 * lists, and SetSucceedTrue marks that index complete so FindNextMission moves on.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class NpcTalk : MonoBehaviour
{
    public Menu menu;
    public CameraAvoidance cameraAvoidance;
    public GameConnect gameConnect;
    public RoomsMission roomsMission;

    public GameObject TalkMenu;
    public GameObject TalkIntercom;
    public Sprite Mentor;
    public Sprite BarTender;
    public Image PicSlot;

    public GameObject ContinueButtonObject;
    public Image ContinueButton;
    public Image CloseButton;
    public Sprite V;
    public Sprite X;

    public Text NpcText;
    public Scrollbar NpcTextScrolBar;
    public Text Continue;
    public Text Close;
    public Text NpcNameUi;
    public Text consol;

    /// <summary>
    /// Index into challengesData, MissionsComplete and RoomsMissionList; it equals
    /// challengesData.Count when no mission is left.
    /// </summary>
    public int MissionNom = 0;                  // step by step missions
    /// <summary>
    /// Room index picked on the intercom; EndTalkToIntercom copies it into MissionNom on agreement.
    /// </summary>
    public int ButtonNom = 0;                   // the Button Press
    public bool IsTalking = false;
    public bool InMission = false;
    public bool FinishAllMissions = false;
    public bool Agree = false;
    public bool Succeed = false;

    public bool StartTalk = false;              // to keep track of the talk process
    public bool SayGoodJob = false;             // if succeed stay talking
    public bool StillTalking = false;           // end talk close

    /// <summary>
    /// Selects which dialogue method acts; it is None after OnEndTalkClose, so presses between
    /// talks change nothing.
    /// </summary>
    public GameId.NpcName NpcName = GameId.NpcName.None;

    public GameObject ITalkTo;                  // call OnStartTalk on npc
    /// <summary>
    /// Counts refusals for Mentor and RandomHacker and is the list position for BarTender; zeroed
    /// at each talk start and close.
    /// </summary>
    int Step;                                   // the text step for mentor

    [TextArea]
    public string MentorStart;                  // first time
    [TextArea]
    public string MentorMiddle;                 // the rest of the time
    [TextArea]
    public string OnSucceed;                    // when mission is successful
    [TextArea]
    public string OnNoData;                     // when Api not working
    [TextArea]
    public string OnMission;                    // while a mission is running
    [TextArea]
    public string Response;
    [TextArea]
    public string OnEndAllMissions;

    [TextArea]
    public string[] OnAgreeToMission;           // send to mission room text list

    [TextArea]
    public string[] MentorTextList;             // the text list as a queue broken when refuses mission

    [TextArea]
    public string[] BarTenderTextList;          // the text list as a que

    [TextArea]
    public string[] RandomHackerTextList;       // the Random Hacker text list as a que

    /// <summary>
    /// Room number last announced by TalkRandomOnRoom.
    /// </summary>
    public string MyCurrentRoom;
    public Text consol1;
    /// <summary>
    /// Both panels start hidden until a talk or intercom call opens them.
    /// </summary>
    void Start()
    {
        TalkMenu.SetActive(false);
        TalkIntercom.SetActive(false);
    }
    /// <summary>
    /// Outside a mission, recomputes the mission index; either way it writes the index to the debug
    /// text.
    /// </summary>
    public void UpdateMissionNomber()
    {
        if (!InMission) MissionNom = FindNextMission();
        consol1.text = "mission nomber: " + MissionNom.ToString();
    }
    #region INTERCOM
    /// <summary>
    /// Opens the intercom for room button nom and raises Game.instance.ScreenIsUp until
    /// EndTalkToIntercom lowers it.
    /// </summary>
    public void TalkToIntercom(int nom)
    {
        TalkIntercom.SetActive(true);
        ButtonNom = nom;
        IsTalking = true;
        Game.instance.ScreenIsUp = true;
    }
    /// <summary>
    /// The parameter hides the Agree field, which stays unchanged here.
    /// </summary>
    public void EndTalkToIntercom(bool Agree)
    {
        if (Agree)
        {
            //---Start mission on that room--
            roomsMission.MissionsComplete[ButtonNom] = false;       // open mission on this room
            // MissionNom must be set before StartMission, which reads it to pick the room text and
            // the challenge id.
            MissionNom = ButtonNom;
            StartMission();
            TalkIntercom.SetActive(false);
            Game.instance.ScreenIsUp = false;
            IsTalking = false;
            // From here, UpdateData and UpdateMissionNomber stop recomputing MissionNom.
            InMission = true;
        }
        else
        {
            TalkIntercom.SetActive(false);
            Game.instance.ScreenIsUp = false;
            IsTalking = false;
        }
    }
    #endregion


    public void StartMissionDirect(int nom)             // start mission without a mentor
    {
        // Reopens the mission even if it was marked complete, then starts it like the intercom
        // path without touching any panel.
        roomsMission.MissionsComplete[nom] = false;
        MissionNom = nom;
        StartMission();
        InMission = true;
    }
    public void OnStartTalk(GameId.NpcName npcName, GameObject Npc)     // on every step it updates with new text
    {
        IsTalking = true;
        StartTalk = false;
        SayGoodJob = false;
        NpcName = npcName;
        SetTextOnButtons(NpcName);              // change text on buttons 
        SetFaceImage(Npc);
        TalkMenu.SetActive(true);
        Step = 0;
        ITalkTo = Npc;                  // sending to npc to start the talk animation
        if (ITalkTo != null)
        {
            if (ITalkTo.GetComponent<NpcAnim>() != null)
                ITalkTo.GetComponent<NpcAnim>().OnStartTalk();
        }
        // StartTalk was just cleared, so this first step only shows the greeting of the matching
        // NPC.
        UpdateDialogue(true);
    }
    #region #Buttons

    public void OnRefuse()
    {
        UpdateDialogue(false);
    }
    public void OnAgree()
    {
        UpdateDialogue(true);
    }
    private void UpdateDialogue(bool Agree)             // every step of the talk go here
    {
        StartCoroutine(UpdateData(Agree));
    }
    /// <summary>
    /// Each zero-second wait still suspends the coroutine until a later frame. After the dialogue
    /// step, the scrollbar goes back to 0 and the text is repositioned.
    /// </summary>
    IEnumerator UpdateData(bool Agree)
    {
        // Recomputed on every step, but kept while a mission runs, so a MissionNom set from the
        // intercom or the start list stays the one that is marked complete.
        if (!InMission) MissionNom = FindNextMission();  // find next mission if exist  
        ConsolTextTesting();
        yield return new WaitForSeconds(0.0f);
        // Only the method whose NpcName matches acts; if it closes the talk, NpcName becomes None
        // and the next two do nothing.
        MentorDialogue(Agree);                          // mentor dialog logic
        BarTenderDialogue(Agree);                       // bartender dialog logic
        RandomHackerDialogue(Agree);                    // random Hacker dialog logic
        yield return new WaitForSeconds(0.0f);
        NpcTextScrolBar.value = 0;
        OnScrolMentorText();
    }

    public void OnScrolMentorText()
    {
        AjustTextPosition();
    }
    void AjustTextPosition()
    {
        // Example: text 400 units tall gets y = -50 at scrollbar 0 and y = 350 at 1, so the full
        // range slides the text by its own height.
        float TextPanleHight = NpcText.GetPixelAdjustedRect().height * NpcText.transform.localScale.y;
        NpcText.transform.localPosition = new Vector2(0f, TextPanleHight * NpcTextScrolBar.value - TextPanleHight / 2 + 150);
    }
    /// <summary>
    /// Debug output of the mission index, the challenge count and the solve count.
    /// </summary>
    private void ConsolTextTesting()
    {
        consol1.text = "mission nomber: " + MissionNom.ToString();
        consol.text = "mission nom = "
      + MissionNom.ToString() + " missions lenght:"
      + gameConnect.challengesData.Count.ToString()
      + " complete:" + gameConnect.SolvesData.Count.ToString();
    }
    #endregion
    /// <summary>
    /// Branches in priority order: no challenge data, no mission left, mission still running, else
    /// the mission offer. The first three go through MentorFirstSay, so they show one line and
    /// close on the next press.
    /// </summary>
    private void MentorDialogue(bool Agree)
    {
        if (NpcName == GameId.NpcName.Mentor)
        {
            if (gameConnect.challengesData.Count == 0)
            {
                //---------------Talk 1---------------------------------
                MentorFirstSay(OnNoData);                           // Api error text
            }
            else if (!IsNextMissionExist())       // is no missions left
            {

                //---------------Talk 1---------------------------------
                MentorFirstSay(OnEndAllMissions);                   // all missions completed
            }
            else if (!Succeed && InMission)                              // not to fast just one mission at a time
            {
                //---------------Talk 1---------------------------------
                MentorFirstSay(OnMission);
            }
            else
            {
                //---------------Talk 2---------------------------------
                if (!StartTalk)
                {
                    if ((MissionNom == 0) && (!Succeed))         // first time to talk with any mission
                    {
                        // The player's name is prefixed only when user data was loaded.
                        if (gameConnect.SucceseUserData)
                            NpcText.text = "Hello " + gameConnect.gameData.name + " " + MentorStart + " " + gameConnect.ChallengeDescription;
                        else
                            NpcText.text = MentorStart + " " + gameConnect.ChallengeDescription;
                    }
                    else                    // not first time use standart text                 
                        NpcText.text = MentorMiddle + " " + gameConnect.ChallengeDescription;
                    // StillTalking stays set until OnEndTalkClose, so later Agree presses in this
                    // talk skip the OnSucceed line below.
                    StartTalk = true;
                    StillTalking = true;
                    return;
                }
                //---------------Talk 2---------------------------------
                if (Agree)
                {
                    //---------------Talk 3---------------------------------

                    if (!SayGoodJob && !StillTalking)
                    {
                        // Reached only when StartTalk is set while StillTalking is clear, which
                        // the greeting step never leaves behind. For example, MentorFirstSay
                        // opened the talk and SetSucceedTrue ended the mission before the next
                        // press.
                        NpcText.text = OnSucceed + " " + MentorMiddle + " " + gameConnect.ChallengeDescription;

                        SayGoodJob = true;
                        return;
                    }
                    //---------------Talk 3---------------------------------
                    {
                        // Agreeing outside a mission starts it and leaves the panel showing the
                        // room text. The next press then meets the running-mission branch above,
                        // which closes the talk.
                        if (!InMission)
                        {
                            StartMission();
                            InMission = true;
                            return;
                        }
                        //------------------End Talk------------------------------
                        OnEndTalkClose();
                    }
                }
                else                    // Refuse the mission
                {
                    // Refusals one to three show a random MentorTextList line while Step is 0, 1
                    // and 2; the fourth refusal closes the talk.
                    if (Step < 3)
                    {
                        TalkRandom(MentorTextList);
                        Step += 1;
                    }
                    else
                        OnEndTalkClose();
                }
            }
            NpcTextScrolBar.value = 0;
            AjustTextPosition();
        }
    }
    #region #BarTenderTalk logic
    /// <summary>
    /// The greeting shows the first BarTenderTextList line, agreeing closes, and each refusal while
    /// Step is below 4 shows the next line. TalkByOrder wraps Step to 0 without new text once the
    /// list runs out, so with two lines Step goes 1, 2, 0, 1 and only agreeing closes the talk.
    /// With four or more lines, the fourth refusal closes it.
    /// </summary>
    private void BarTenderDialogue(bool Agree)
    {
        if (NpcName == GameId.NpcName.BarTender)        // bar tender talk
        {
            if (!StartTalk)
            {
                TalkByOrder(BarTenderTextList);         // Hello
                StartTalk = true;
                return;
            }
            if (Agree)                                  // Agree === press Show ID
            {
                OnEndTalkClose();
                return;
            }
            if (Step < 4)                               // Refuse
            {
                TalkByOrder(BarTenderTextList);
                return;
            }
            OnEndTalkClose();
            return;
        }
    }
    #endregion

    #region #RandomHackerTalk Logic
    /// <summary>
    /// After the greeting, one refusal shows a random line and raises Step to 1; a second refusal
    /// closes the talk, and so does any agree.
    /// </summary>
    private void RandomHackerDialogue(bool Agree)
    {
        if (NpcName == GameId.NpcName.RandomHacker)        // Random Hacker talk
        {
            if (!StartTalk)
            {
                NpcText.text = "Hello";                     // Hello
                StartTalk = true;
                return;
            }
            if (Agree)                                      // Agree === press Hello
            {
                OnEndTalkClose();
                return;
            }
            if (Step < 1)                           // Refuse
            {
                TalkRandom(RandomHackerTextList);
                Step++;                                     // incrase step up to length -1
                return;
            }
            OnEndTalkClose();
            return;
        }
    }
    #endregion

    #region #SetText on Buttons
    /// <summary>
    /// True while MissionNom indexes a real challenge; the Count that FindNextMission returns when
    /// every mission is complete fails this test.
    /// </summary>
    private bool IsNextMissionExist()
    {
        if (gameConnect.challengesData.Count > 0 && MissionNom < gameConnect.challengesData.Count)
        {
            return true;
        }
        return false;
    }
    /// <summary>
    /// Two-press pattern: the first press shows the given line and the next closes the talk.
    /// </summary>
    private void MentorFirstSay(string text)            // middile say
    {
        if (!StartTalk)
        {
            NpcText.text = text;
            StartTalk = true;
            return;
        }
        OnEndTalkClose();
    }

    private void SetTextToMentor()
    {
               // StartMarker stays cleared during the talk until OnEndTalkClose sets it back;
               // inside a mission only the Go button remains.
               menu.StartMarker = false;
        if (InMission)                                  // if in mission the don't show buttons
        {
            ContinueButtonObject.SetActive(false);
            Close.text = "Go";
        }
        else
        {
            ContinueButtonObject.SetActive(true);
            Continue.text = "Decline";
            Close.text = "Accept";
            ContinueButton.sprite = X;
        }
        CloseButton.sprite = V;
    }
    private void SetTextToBarTender()
    {

        ContinueButtonObject.SetActive(true);
        Continue.text = "Show Id";
        Close.text = "Refuse";
        ContinueButton.sprite = V;
        CloseButton.sprite = X;
    }
    private void SetTextToRandomHacker()
    {

        ContinueButtonObject.SetActive(true);
        Continue.text = "Hello";
        Close.text = "Bye";
        ContinueButton.sprite = V;
        CloseButton.sprite = X;
    }
    #endregion


    /// <summary>
    /// Returns the first challenge index whose MissionsComplete entry is false, else Count.
    /// Example: flags [true, false, false] give 1, and three challenges all true give 3.
    /// MissionsComplete needs at least as many entries as challengesData.
    /// </summary>
    private int FindNextMission()
    {
        for (int i = 0; i < gameConnect.challengesData.Count; i++)
        {
            if (!Game.instance.roomsMission.MissionsComplete[i])
                return i;
        }
        return gameConnect.challengesData.Count;
    }
    void StartMission()                                         // start a mission from the api
    {
        // Cleared so the mentor treats the new mission as running until SetSucceedTrue.
        Succeed = false;
        // The room text is written first; when there is no challenge data, the message below
        // replaces it.
        TalkOnRoom(OnAgreeToMission);

        if (gameConnect.challengesData != null && gameConnect.challengesData.Count > 0)
        {
            // The challenge's id, not its list index, goes to gameConnect.
            gameConnect.StartChallenge(gameConnect.challengesData[MissionNom].id);
            menu.ShowMarkerMission();
        }
        else
        {
            NpcText.text = "I have some technical difficulties, please return later";
            gameConnect.ErrorMessage.text = "No Challenges Data Found";
        }
    }


    #region #AllTalkCom

    /// <summary>
    /// Relabels the close button Go after announcing the room.
    /// </summary>
    void TalkOnRoom(string[] talkList)
    {
        TalkRandomOnRoom(talkList);
        Close.text = "Go";
    }


    /// <summary>
    /// Undoes OnStartTalk: it resets the talk state, hides the panel, ends the NPC animation, frees
    /// the camera and restores the menu marker. Clearing NpcName makes later dialogue calls do
    /// nothing until the next OnStartTalk.
    /// </summary>
    public void OnEndTalkClose()
    {
        StillTalking = false;
        Step = 0;
        StartTalk = false;
        TalkMenu.SetActive(false);
        if (ITalkTo != null)
        {
            if (ITalkTo.GetComponent<NpcAnim>() != null)
                ITalkTo.GetComponent<NpcAnim>().OnEndTalk();
        }
        cameraAvoidance.ReleaseLookAtPoint();

        menu.StartMarker = true;
        NpcName = GameId.NpcName.None;
        NpcText.text = "";
        IsTalking = false;
    }
    /// <summary>
    /// Must run while MissionNom still holds the solved mission's index. If Game holds a pending
    /// lock, the lock is opened, recorded in roomsMission and cleared.
    /// </summary>
    public void SetSucceedTrue()
    {
        Game.instance.roomsMission.MissionsComplete[MissionNom] = true;
        Succeed = true;
        InMission = false;
        menu.ShowMarkerMentor();
        if (Game.instance.MyOpenLock != null)
        {
            Game.instance.MyOpenLock.UnlockDoor();
            Game.instance.roomsMission.UnlockInList(Game.instance.MyOpenLock);
            Game.instance.MyOpenLock = null;
        }
    }
    /// <summary>
    /// Without an NpcAnim, the mentor sprite and an empty name are shown.
    /// </summary>
    private void SetFaceImage(GameObject Npc)
    {
        if (Npc.GetComponent<NpcAnim>() != null)
        {
            PicSlot.sprite = Npc.GetComponent<NpcAnim>().MyFace;
            NpcNameUi.text = Npc.GetComponent<NpcAnim>().MyName;
        }
        else
        {
            PicSlot.sprite = Mentor;
            NpcNameUi.text = "";
        }
    }

    private void SetTextOnButtons(GameId.NpcName npcName)
    {
        if (npcName == GameId.NpcName.Mentor)
            SetTextToMentor();
        if (npcName == GameId.NpcName.BarTender)
            SetTextToBarTender();
        if (npcName == GameId.NpcName.RandomHacker)
            SetTextToRandomHacker();
    }

    /// <summary>
    /// Shows the entry at Step and advances it; once Step reaches the list length it returns to 0
    /// and leaves the text as it is. A null or empty list clears the text.
    /// </summary>
    void TalkByOrder(string[] talkList)
    {
        if (talkList != null && talkList.Length > 0)
        {
            if (Step < talkList.Length)
            {
                NpcText.text = talkList[Step];
                Step += 1;
                return;
            }
            Step = 0;
            return;
        }
        NpcText.text = "";
    }
    void TalkRandom(string[] talkList)
    {
        if (talkList.Length > 0)
        {
            // Unity's integer Random.Range excludes the upper bound, so nom runs from 0 to Length
            // - 1.
            int nom = Random.Range(0, talkList.Length);
            NpcText.text = talkList[nom];
        }
    }
    void TalkRandomOnRoom(string[] talkList)
    {
        if (talkList.Length > 0)
        {
            int nom = Random.Range(0, talkList.Length);
            // The room number comes from RoomsMissionList at the same index as the challenge.
            NpcText.text = talkList[nom] + ". Your mission room number is " + roomsMission.RoomsMissionList[MissionNom];
            MyCurrentRoom = roomsMission.RoomsMissionList[MissionNom];
        }
    }
    #endregion
}
