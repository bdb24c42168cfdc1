/*
 * Drives the queue of server messages and the mission hint line. Each frame, once GotNewMessages
 * is set, CheckMessage starts a pass over gameConnect.MessagesData if one is not already running.
 * ShowNextMessage opens one panel per message, picked by its Type, and the panel's hide button
 * calls the matching Hide method, which advances to the next message. After the last message
 * EndMessages resets the pass and restores time scale. ShowMenuMassege then fires the menu's first
 * message, only once per component. Separately, Update rewrites the mission hint text every frame
 * from npcTalk's state.
 */
using UnityEngine;
using UnityEngine.UI;

public class Messages : MonoBehaviour
{
    public GameConnect gameConnect;
    public Menu menu;
    public Text Message;
    public NpcTalk npcTalk;

    [Space(10)]
    public GameObject TutorialMessage;
    public bool TutorialOn;
    Text TutorialText;
    public Scrollbar TutorialTextScrolBar;
    public GameObject ScrolBar;

    [Space(10)]
    public GameObject SystemMassege;
    Text SystemText;

    [Space(10)]
    public GameObject ErrorMassege;
    Text ErrorText;

    public int MessageCount;
    public int messageNom;

    public bool GotNewMessages;
    public bool ShowMessages;
    public bool MenuMessage;

    void Start()
    {
        // The Text components are looked up once here, so each panel must have a Text child before
        // Start runs.
        TutorialText = TutorialMessage.GetComponentInChildren<Text>();
        SystemText = SystemMassege.GetComponentInChildren<Text>();
        ErrorText = ErrorMassege.GetComponentInChildren<Text>();
        SystemMassege.SetActive(false);
        TutorialMessage.SetActive(false);
        ErrorMassege.SetActive(false);
    }

    void Update()
    {
        // CheckMessage is polled every frame while the flag is set, but its ShowMessages guard
        // lets only one pass start until EndMessages clears both flags.
        if (GotNewMessages)
        {
            CheckMessage();
        }

        ShowMissionMessage();     
    }

    public void CheckMessage()
    {
        if (ShowMessages == false && gameConnect.SuccessSystemMessege && gameConnect.MessagesData != null && gameConnect.MessagesData.Count > 0)
        {
            // The count is taken once, so the pass covers exactly the messages present when it
            // starts.
            MessageCount = gameConnect.MessagesData.Count;
            messageNom = 0;
            ShowNextMessage();
            ShowMessages = true;
        }
    }

    void ShowNextMessage()
    {
        // The index is advanced after each call. For two messages, the first call shows 0 and the
        // first hide shows 1. The second hide sees 2 >= 2 and ends the pass. EndMessages sets
        // messageNom to 0 and the increment below then leaves it at 1, which CheckMessage resets
        // before the next pass.
        if (messageNom >= MessageCount)
        {
            EndMessages();
            ShowMenuMassege();
        }
        else
        {
            ShowSingleMessage(messageNom);
        }

        messageNom++;
    }

    void EndMessages()
    {
        GotNewMessages = false;
        Game.instance.ScreenIsUp = false;
        // Restores normal game speed when the pass ends.
        Time.timeScale = 1;
        ShowMessages = false;
        messageNom = 0;
        MessageCount = 0;
        TutorialMessage.SetActive(false);
        SystemMassege.SetActive(false);
        ErrorMassege.SetActive(false);
    }

    void ShowSingleMessage(int nom)
    {
        // Types other than "initial", "info" and "error" open no panel.
        if (gameConnect.MessagesData[nom].Type == "initial")
        {
            TutorialMessage.SetActive(true);
            TutorialText.text = gameConnect.MessagesData[nom].Message;
            TutorialOn = true;
            // Each new tutorial text starts with its scrollbar at 0.
            SetTextPositionZero();
            Game.instance.ScreenIsUp = true;
        }

        if (gameConnect.MessagesData[nom].Type == "info")
        {
            SystemMassege.SetActive(true);
            SystemText.text = gameConnect.MessagesData[nom].Message;
            Game.instance.ScreenIsUp = true;
        }

        if (gameConnect.MessagesData[nom].Type == "error")
        {
            ErrorMassege.SetActive(true);
            ErrorText.text = gameConnect.MessagesData[nom].Message;
            Game.instance.ScreenIsUp = true;
        }
    }

    void SetTextPositionZero()
    {
        TutorialTextScrolBar.value = 0;
    }

    void AjustTextPosition()
    {
        if (TutorialText != null)
        {
            TutorialText.transform.localPosition = new Vector2(0, (TutorialTextScrolBar.value + 1) * (TutorialText.text.Length + 10) - 180);
        }
    }

    public void HideTutorialMessage()
    {
        TutorialOn = false;
        TutorialMessage.SetActive(false);

        if (TutorialText != null)
        {
            TutorialText.text = "";
        }

        ShowNextMessage();
    }

    public void HideSystemMessage()
    {
        SystemMassege.SetActive(false);

        if (SystemText != null)
        {
            SystemText.text = "";
        }

        ShowNextMessage();
    }

    public void HideErrorMessage()
    {
        ErrorMassege.SetActive(false);

        if (ErrorText != null)
        {
            ErrorText.text = "";
        }

        ShowNextMessage();
    }

    void ShowMenuMassege()
    {
        // MenuMessage is never cleared in this class, so the menu's first message starts at most
        // once.
        if (MenuMessage == false)
        {
            Time.timeScale = 1;
            menu.StartFirstMessege();
            MenuMessage = true;
        }
    }

    void ShowMissionMessage()
    {
        if (npcTalk.InMission)
        {
            // Succeed is checked first in both branches, so a finished mission always shows
            // "Return to the Mentor".
            if (npcTalk.Succeed)
            {
                Message.text = "Return to the Mentor";
            }
            else
            {
                Message.text = "Find room " + npcTalk.MyCurrentRoom;
            }
        }
        else
        {
            if (npcTalk.Succeed)
            {
                Message.text = "Return to the Mentor";
            }
            else
            {
                Message.text = "Find the Mentor";
            }
        }
    }
}
