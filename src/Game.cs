/*
 * Singleton hub that exposes scene-wide components through Game.instance. It also holds the
 * ScreenIsUp flag that keyboard input checks before opening menus. Start forces 1920x1080
 * fullscreen at 60 fps.
 */
using UnityEngine;

public class Game : MonoBehaviour
{
    public GameConnect gameConnect;
    public Menu menu;
    public RayIdentifier rayIdentifier;
    public Music music;
    public Transform PlayerPos;
    public SoundFx soundFx;
    public RoomsMission roomsMission;
    public FastTravel fastTravel;
    public Inventory inventory;
    public static Game instance;
    public NpcTalk npcTalk;
    /// <summary>
    /// Not serialized, so it starts null each play and is set when an OpenLock opens its room
    /// screen.
    /// </summary>
    [System.NonSerialized]
    public OpenLock MyOpenLock;
    public bool ScreenIsUp;
    public float test_time;
    
    private void Awake()
    {

        // A second Game logs an error and leaves instance pointing at the first one.
        if (instance != null)
        {
            Debug.LogError("singelton violation");
            return;
        }
        instance = this;



    }

    // Update is called once per frame
    void Update()
    {
        test_time = Time.timeScale;

      
    }

    private void Start()
    {
        Screen.SetResolution(1920,1080, true);
        Application.targetFrameRate = 60;
        ScreenIsUp = false;
    }

    /// <summary>
    /// Asks gameConnect to open the screen for the given type and marks a screen as up. HideScreen
    /// only clears the flag.
    /// </summary>
    public void ShowScreen(GameId.ScreenType screenType)
    {
        gameConnect.OpenKali(screenType);
        ScreenIsUp = true;
    }

    public void HideScreen()
    {
        ScreenIsUp = false;
    }
}
