/*
 * Drives the in-game interface. It fades timed bottom messages, counts frames per second and pins
 * the marker circles over a world point each frame. It also switches menu pages, writes
 * interaction prompts and icons for a GameId type, opens and closes the computer screen through
 * Game.instance, and applies a quality level saved in PlayerPrefs. SwitchMenuOrOnScreenMenu reads
 * the shared flags MenuIsUp, Hide and Game.instance.ScreenIsUp to decide whether the on-screen
 * menu shows. Welcome text is built once, only after challenge data arrives and the menu is
 * closed.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;
using UnityEngine.Rendering.PostProcessing;

public class Menu : MonoBehaviour
{
    /// <summary>
    /// Filled by SetUserData and shown by StartFirstMessege; it stays empty until SetUserData has
    /// run.
    /// </summary>
    private string UserTempText = "";
    public GameConnect gameConnect;   //to load data form gameConnect script, the login page must be shown!!!!!
    public NpcTalk npcTalk;
    public RoomsMission roomsMission;

    public RayIdentifier rayIdentifier;
    public Messages messages;
    public Text IdetifierName;
    public Image Icon;
    public Sprite[] pics;
    /// <summary>
    /// Parallel to pics: entry i names the GameId type that uses pics[i]. It must be at least as
    /// long as pics.
    /// </summary>
    public GameId.IdType[] IconPics;

    public Text[] screenForUpdate;

    public Transform MentorPoint;               //mentorpoint
    private Transform Point;
    public Camera cam;
    public GameObject Circals;
    public GameObject BottomMessageObject;
    public Image BottomMessege;
    public Text MessegeText;
    public Text TextUserName;
    public Text Score;
    public Text Rank;

    [TextArea]
    public string BottomMessegeText;
    [TextArea]
    public string BottomMessegeAfterSolvesText;

    public GameObject OnScreenMenu;
    public GameObject ComputerScreen;
    /// <summary>
    /// Stored by OpenComputerScreen and passed on by OpenKaliFromScreen.
    /// </summary>
    private GameId.ScreenType MyScreen;

    public GameObject MainPage;
    public GameObject[] MainPages;
    public GameObject[] MainPagesHighlight;
    /// <summary>
    /// Parallel to MainPages: sets whether Hacker is visible on each page.
    /// </summary>
    public bool[] ShowHacker;
    public int PageNom;
    public GameObject Cloths;
    public GameObject Character;
    public GameObject Setting;
    public GameObject[] SettingInsidePages;
    /// <summary>
    /// Starts true, so the welcome data and the on-screen menu wait until MainPageDeactive(false)
    /// closes the menu.
    /// </summary>
    public bool MenuIsUp = true;

    public GameObject HackerStage;
    public GameObject Hacker;
    public GameObject MenuPage;

    public GameObject[] SetActiveOnStart;
    /// <summary>
    /// Parallel to SetActiveOnStart and must be at least as long.
    /// </summary>
    public bool[] active;

    public Slider QualityBar;
    public Text QualityText;    
    public string quality;
    public GameObject QualityButton;
    public string[] QualityNames;
    /// <summary>
    /// Used as-is when no saved value exists, and serves as the index into both QualityNames and
    /// Unity's quality levels.
    /// </summary>
    int QualityNomber = 3;
    /// <summary>
    /// One-shot guard so SetUserData runs from Update only once.
    /// </summary>
    private bool ShowOpenMessege = false;

    //game
    public bool StartMarker = false;        //yes for ray!
    public bool ShowMarker = false;         //in camera!!!!!!!!!!!
    public bool IsFirstSession;
    public ResizeCircal[] resizes;

    //screen FPS
    public GameObject FpsCount;
    private bool ShowFPS;
    public Text Fps;
    /// <summary>
    /// Incremented every frame in Update and reset to zero by FpsCounter every half second.
    /// </summary>
    public int FpsNomber;

    //hide UI
    public GameObject[] HideOnX;
    /// <summary>
    /// Toggled by HideUI. While true it also keeps the on-screen menu hidden.
    /// </summary>
    bool Hide;

    // Start is called before the first frame update
    void Start()
    {
        BottomMessageObject.SetActive(false);
        // Also calls Game.instance.HideScreen, so Game.instance must already exist when Start
        // runs.
        CloseComputerScreen();
        
        // ShowFPS starts false, so this first call hides the counter and flips the flag; the next
        // call shows it.
        ShowHideFPS();
        StartCoroutine(FpsCounter());

        IdetifierName.text = "";
        OnStartActiveDeactive();
        // Points the marker at MentorPoint from the first frame.
        ShowMarkerMentor();        //marker for game flow--------------------------

        //quality setting---------------------
        if (PlayerPrefs.HasKey("QualityNomber"))
        {
            QualityNomber = PlayerPrefs.GetInt("QualityNomber", QualityNomber);
            QualityBar.value = QualityNomber;
            // The saved index is used unchecked against QualityNames.
            quality = QualityNames[QualityNomber];
            StartCoroutine(SetQ());                    //for the postprocess
            Debug.Log("quality = " + QualityNomber);
        }
        else
        {
            // QualityNomber keeps its field default of 3, so the slider and the applied level
            // agree.
            QualityBar.value = 3;
            quality = QualityNames[QualityNomber];
            StartCoroutine(SetQ());                    //for the postprocess
            Debug.Log("quality is 3 = " + QualityNomber);
        }
    }

    // Update is called once per frame
    void Update()
    {
        ++FpsNomber;

        // Waits for challenge data and a closed menu, so the welcome text includes the fetched
        // user details.
        if (Game.instance.gameConnect.RecivedChallengeData && !ShowOpenMessege && !MenuIsUp)
        {
            SetUserData();
            ShowOpenMessege = true;
        }

        SwitchMenuOrOnScreenMenu();
    }

    //on screen menu-----------
    private void SwitchMenuOrOnScreenMenu()
    {
        // An open computer screen forces the on-screen menu on. Otherwise it shows only when the
        // menu is closed and the UI is not hidden.
        if (Game.instance.ScreenIsUp)
        {
            OnScreenMenu.SetActive(true);
        }
        else
        {
            if (!MenuIsUp && !Hide)
            {
                OnScreenMenu.SetActive(true);
            }
            else
            {
                OnScreenMenu.SetActive(false);
            }    
        }
    }

    private void OnStartActiveDeactive()
    {
        for (int i = 0; i < SetActiveOnStart.Length; i++)
        {
            // Entries that are null are skipped whatever their flag.
            if (active[i])
            {
                if (SetActiveOnStart[i] != null)
                {
                    SetActiveOnStart[i].SetActive(true);
                }
            }
            else
            {
                if (SetActiveOnStart[i] != null)
                {
                    SetActiveOnStart[i].SetActive(false);
                }
            }
        }
    }

    public void Resolutions(int res) 
    {
        // Values 1, 2 and 3 select 1080p, 1440p and 2160p fullscreen. Any other value changes
        // nothing but still logs.
        if (res == 1)
        {
            Screen.SetResolution(1920, 1080, true);
            Debug.Log("setting hd");
        }
        if (res == 2)
        {
            Screen.SetResolution(2560, 1440, true);
            Debug.Log("setting qhd");
        }
        if (res == 3)
        {
            Screen.SetResolution(3840, 2160, true);
            Debug.Log("setting 4k");
        } 

        Debug.Log("setting resolution");
    }    

    public void HideUI() //hideMenu with cm 
    {
        // While Hide is false, every listed object is switched off; the flag flips at the end, so
        // the next call switches them back on.
        if (!Hide)
        {
            for (int i = 0; i < HideOnX.Length; i++)
            {
                if (HideOnX[i] != null)
                {
                    HideOnX[i].SetActive(false);
                }
            }
        }
        else
        {
            for (int i = 0; i < HideOnX.Length; i++)
            {
                if (HideOnX[i] != null)
                {
                    HideOnX[i].SetActive(true);
                }
            }
        } 
        
      
        Hide = !Hide;
    }        
    
    //ComputerMessege---------------------------------------------------------
    public void StartFirstMessege()
    {
        // Shows for 10 seconds whatever SetUserData last stored, or empty text if it has not run.
        ShowOpeningMessege(10.0f, UserTempText);
    }

    public void ShowOpeningMessege(float sec , string text)
    {
        // Each call starts its own coroutine on the same message objects.
        StartCoroutine(ShowMessege(sec, text));
    }

    public void SetUserData()
    {
        if (gameConnect.SucceseUserData)
        {
            // A non-empty solves list marks a returning player and picks the after-solves text.
            if (gameConnect.SuccessSolves && gameConnect.SolvesData != null && gameConnect.SolvesData.Count > 0)
            {
                UserTempText = "Welcome Again " + gameConnect.gameData.name + "!  " + BottomMessegeAfterSolvesText;
                IsFirstSession = false;
            }
            else
            {
                UserTempText = "Welcome " + gameConnect.gameData.name + "!  " + BottomMessegeText;
                IsFirstSession = true;
            }

            TextUserName.text = gameConnect.gameData.name;
            Score.text = gameConnect.gameData.score.ToString();
            Rank.text = gameConnect.gameData.rank;
        }
        else
        {
            // Without user data the greeting has no name, and the name, score and rank texts are
            // left as they were.
            UserTempText = "Welcome, " + BottomMessegeText;
            IsFirstSession = true;
        }
    }
    IEnumerator ShowMessege(float sec , string text)
    {
        BottomMessageObject.SetActive(true); 
        MessegeText.text = text;

        // Starts near zero alpha and fades in over 1.5 seconds, ignoring time scale.
        BottomMessege.canvasRenderer.SetAlpha(0.01f);
        BottomMessege.CrossFadeAlpha(1f, 1.5f, true);

        MessegeText.canvasRenderer.SetAlpha(0.01f);
        MessegeText.CrossFadeAlpha(1f, 1.5f, true);
        // The wait covers the fade-in plus sec of full display. For example, sec 10 waits 11.5
        // seconds, fades out over 2 seconds, and hides the object at 13.5 seconds.
        yield return new WaitForSeconds(sec + 1.5f);

        BottomMessege.canvasRenderer.SetAlpha(1f);
        BottomMessege.CrossFadeAlpha(0f, 2f, true);

        MessegeText.canvasRenderer.SetAlpha(1f);
        MessegeText.CrossFadeAlpha(0f, 2f, true);
        yield return new WaitForSeconds(2f);

        BottomMessageObject.SetActive(false);
    }

    //FpsCounter---------------------------
    public void ShowHideFPS() 
    {
        if (ShowFPS) //Show
        {            
            FpsCount.SetActive(true);
        } 
        else     //hide
        {
            FpsCount.SetActive(false);
        }
        
        // The flag flips after use, so each call applies the opposite of the previous call.
        ShowFPS = !ShowFPS;
    }

    IEnumerator FpsCounter()
    {
        while (true)
        {
            yield return new WaitForSeconds(0.5f);
            // Frames counted over half a second, doubled to give a per-second rate. For example,
            // 30 frames gives 60.
            int FPS = FpsNomber * 2;                    //to solve calc error
            Fps.text = FPS.ToString();
            FpsNomber = 0;
        }
    }

    //marker in screen---------------------------------
    public void ShowMarkerMentor()
    {
        StartMarker = true;
        Point = MentorPoint;
        for (int i = 0; i < resizes.Length; i++)
        {
            resizes[i].gameObject.SetActive(true);
            resizes[i].ShowCircals();
        }
    }

    public void ShowMarkerMission()
    {
        StartMarker = true;
        // Targets the lock at npcTalk's mission index in roomsMission.RoomsLocks.
        Point = roomsMission.RoomsLocks[npcTalk.MissionNom].gameObject.transform;
        for (int i = 0; i < resizes.Length; i++)
        {
            resizes[i].gameObject.SetActive(true);
            resizes[i].ShowCircals();
        }
    }

    public void EndCircals()
    {
        StartMarker = false;
        for (int i = 0; i < resizes.Length; i++)
        {
            // Each resize ends its circles before its object is switched off.
            resizes[i].EndCircals();
            resizes[i].gameObject.SetActive(false);
        }
    }

    private void LateUpdate()
    {
        // Runs after every Update in the frame, so the marker uses this frame's positions.
        ShowMarkers();
    }

    void ShowMarkers()
    {        
        if (StartMarker && Point != null)
        {
            // The target is 2.2 units above the point. A z of 0 or less means it is behind the
            // camera, so ShowMarker turns false and Circals keeps its last position.
            Vector3 pos = cam.WorldToScreenPoint(Point.position + new Vector3(0.0f, 2.2f, 0.0f));
            if (pos.z > 0.0f)
            {
                ShowMarker = true;
                Circals.transform.position = new Vector2(pos.x, pos.y);
            }
            else
            {
                ShowMarker = false;
            }
        }
        else
        {
            ShowMarker = false;
            return;
        }
    }

    //UI Screens---------------------------------
    public void UpdateBigScreens()
    {
        for (int i = 0; i < screenForUpdate.Length; i++)
        {
            screenForUpdate[i].text = "HACKERS BOARD";
        }
    }

    public void SetInsideSettingPages(int index)
    {
        for (int i = 0; i < SettingInsidePages.Length; i++)
        {
            if (i == index)
            {
                SettingInsidePages[i].SetActive(true);
            }
            else
            {
                SettingInsidePages[i].SetActive(false);
            }
        }
    }

    //MenuForNewChallengeDesign-----------main page---------------------

    public void SwitchPages(int shift)
    {
        // Clamped to the page range. For example, with 4 pages, page 3 plus 1 stays at 3, and page
        // 0 minus 1 stays at 0.
        PageNom += shift;
        if(PageNom < 0) { PageNom = 0; }
        if(PageNom > MainPages.Length -1) { PageNom = MainPages.Length - 1; } 
        ShowMainPagesByNomber(PageNom);
    }

    public void ShowMainPagesByNomber(int nom)
    {
        // The guard tests the current PageNom, not nom. An out-of-range nom switches every page
        // and highlight off and leaves Hacker unchanged.
        if (PageNom == 0 || PageNom < MainPages.Length)
        {
            for (int i = 0; i < MainPages.Length; i++)
            {
                if (nom == i)
                {
                    MainPages[i].SetActive(true);
                    MainPagesHighlight[i].SetActive(true);
                    Hacker.SetActive(ShowHacker[i]);
                    // Keeps PageNom in step when a page is chosen directly by number.
                    PageNom = i;
                }
                else
                {
                    MainPages[i].SetActive(false);
                    MainPagesHighlight[i].SetActive(false);
                }
            }
        }
    }

    public void MainPageDeactive(bool on)
    {
        // Passing true shows the main page, marks the menu as up and closes any NPC talk through
        // Game.instance. Passing false hides the page and lets Update and the on-screen menu
        // resume.
        MainPage.SetActive(on);
        MenuIsUp = on;
        if (on) //endTalk
        {
            Game.instance.npcTalk.OnEndTalkClose();
        }
    }

    public void ClothsPageDeactive(bool on)
    {
        Cloths.SetActive(on);
    }

    public void CharacterPageDeactive(bool on)
    {
        Character.SetActive(on);
    }

    public void SettingPageDeactive(bool on)
    {
        Setting.SetActive(on);
    }

    public void MenuPagePageDeactive(bool on)
    {
        MenuPage.SetActive(on);
    }

    public void QuitButton()
    {
        Application.Quit();
    }

    //IDNames in Screen--------------------------------------------

    public void HideIdText()
    {
        IdetifierName.text = "";
    }

    public void ShowIdName(GameId.IdType type, bool IsTrue)
    {
        // The checks are independent. A type with no prompt keeps the previous text, but SetIcon
        // still runs.
        if (type == GameId.IdType.ElevatorDoor)
        {
            if (IsTrue)
            {
                IdetifierName.text = "Door Is Locked";
            }
            else
            {
                IdetifierName.text = "Open [e]";
            }
        }
        if (type == GameId.IdType.UpdateData)
        {
            IdetifierName.text = "Activate [E]";
        }
        if (type == GameId.IdType.ElevatorPannel)
        {
            string location = "";
            // Reads the GameId of the object rayIdentifier has selected. An IsCall panel offers to
            // call the elevator; otherwise its floor picks the destination, and an unlisted floor
            // leaves the location blank.
            if (!rayIdentifier.Select.GetComponent<GameId>().IsCall)
            {
                if(rayIdentifier.Select.GetComponent<GameId>().FloorNomber == Elevator.FloorNomber.floor01)
                {
                    location = "Lobby";
                }
                if (rayIdentifier.Select.GetComponent<GameId>().FloorNomber == Elevator.FloorNomber.floor02)
                {
                    location = "Library";
                }
                if (rayIdentifier.Select.GetComponent<GameId>().FloorNomber == Elevator.FloorNomber.floor03)
                {
                    location = "Mission";
                }
                IdetifierName.text = "Go To: " + location + " [E]";
            }
            else
            {
                IdetifierName.text = "Call Elevator [E]";
            }
            
        }
        if (type == GameId.IdType.DoorLock)
        {
            IdetifierName.text = "Open Lock [E]";
        }
        if (type == GameId.IdType.ComputerScreen)
        {
            IdetifierName.text = "Look [E]";
        }
        if (type == GameId.IdType.Npc)
        {
            IdetifierName.text = "Talk [E]";
        }
        if (type == GameId.IdType.Book)
        {
            IdetifierName.text = "Read [E]";
        }
        if (type == GameId.IdType.FastTravelPoint)
        {
            IdetifierName.text = "Fast Travel [E]";
        }
        if (type == GameId.IdType.Inventory)
        {
            IdetifierName.text = "Take [E]";
        }

        SetIcon(type);
    }

    //ComputreScreen--------------------------------
    public void OpenComputerScreen(GameId.ScreenType screen)
    {
        // Unity's object test skips everything when no screen is assigned. ScreenIsUp keeps the
        // on-screen menu visible.
        if (ComputerScreen)
        {
            MyScreen = screen;
            ComputerScreen.SetActive(true);
            Game.instance.ScreenIsUp = true;
        }
    }

    public void CloseComputerScreen()
    {
        if (ComputerScreen)
        {
            Game.instance.HideScreen();
            ComputerScreen.SetActive(false);
        }
    }

    public void OpenKaliFromScreen()
    {
        // Hands the stored screen type to Game.instance and hides only this panel; ScreenIsUp is
        // not changed here.
        Game.instance.ShowScreen(MyScreen);
        if (ComputerScreen)
        {
            ComputerScreen.SetActive(false);
        }
    }

    //Pics in menu --------------------------------------------
    public void SetIcon(GameId.IdType id)
    {
        // Every entry is checked, so the last match wins; with no match, the previous sprite
        // stays.
        for (int i = 0; i < pics.Length; i++)
        {
            if(pics[i] != null && IconPics[i] == id)
            {
                Icon.sprite = pics[i];
            }
        }
    }

    //qulity settings-----------------------------------------
    public void QualityLevel()
    {
        // Only previews the slider value and shows the apply button; SetQuality applies it.
        QualityNomber = (int)QualityBar.value;
        
        // Bounded by Unity's level count, while the name comes from QualityNames.
        if (QualityNomber < QualitySettings.names.Length)
        {
            quality = QualityNames[QualityNomber];  
            QualityText.text = "Quality: " + quality;
            QualityButton.SetActive(true);
        }      
    }

    public void SetQuality()
    {        
        StartCoroutine(SetQ());
    }

    IEnumerator SetQ()
    {
        if (QualityNomber < QualitySettings.names.Length)
        {
            // Levels below 3 switch off ambient occlusion in the post-process profile; levels 3
            // and up switch it on.
            if(QualityNomber < 3) //postProssesing lower3
            {
                rayIdentifier.processVolume.profile.GetSetting<AmbientOcclusion>().enabled.value = false;
            }
            else
            {
                rayIdentifier.processVolume.profile.GetSetting<AmbientOcclusion>().enabled.value = true;
            }
            
            QualityText.text = "Quality: " + quality;
            QualitySettings.SetQualityLevel(QualityNomber);

            // The apply button is disabled while the level is applied and saved for the next
            // Start.
            QualityButton.GetComponentInChildren<Button>(true).interactable = false;
            PlayerPrefs.SetInt("QualityNomber", QualityNomber);
        }

        // Yields once before reading back the active level's name from Unity, which replaces the
        // QualityNames entry.
        yield return new WaitForSeconds(0f);

        quality = QualitySettings.names[QualitySettings.GetQualityLevel()];
        QualityButton.SetActive(false);
        QualityButton.GetComponentInChildren<Button>(true).interactable = true;
    }

    public void ResetQuality()
    {
        QualityBar.value = 3;
        // Sets the slider to 3, lets QualityLevel read it, then applies it, so the apply button
        // shows only briefly.
        QualityLevel();
        StartCoroutine(SetQ());
    }
    
    public void ResumePlaying()
    {
        // Closes both the main page and settings, which also marks the menu as down.
        MainPageDeactive(false);
        SettingPageDeactive(false);
    }
}
