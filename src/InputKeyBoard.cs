/*
 * Routes keyboard input to the menus each frame. Escape and Tab toggle the menu only while no game
 * screen is up: Escape opens the main page, and Tab opens the settings page as well. X hides the
 * UI, and A/D or the arrow keys switch pages while the menu is up. F1 opens the start-missions
 * menu when neither the menu nor a mission is active.
 */
using UnityEngine;
using UnityEngine.UI;

public class InputKeyBoard : MonoBehaviour
{
    public Menu menu;
    public StartMissions startMissions;
    // Start is called before the first frame update
    void Start()
    {
        startMissions.CloseMenu();
        startMissions.StartList.SetActive(false);
    }

    // Update is called once per frame
    void Update()
    {
        if (Input.GetKeyDown(KeyCode.Escape) && Game.instance.ScreenIsUp == false) {
            if (menu.MenuIsUp == false)
            {
                menu.MainPageDeactive(true);
               
            }else
            {
                menu.MainPageDeactive(false);
                menu.SettingPageDeactive(false);
            }
            // Both toggles set the time scale back to 1, whichever way the menu went.
            Time.timeScale = 1;
        }

        if (Input.GetKeyDown(KeyCode.Tab) && Game.instance.ScreenIsUp == false)
        {
            if (menu.MenuIsUp == false)
            {
                menu.MainPageDeactive(true);
                menu.SettingPageDeactive(true);
            }
            else
            {
                menu.MainPageDeactive(false);
                menu.SettingPageDeactive(false);
            }
            Time.timeScale = 1;
        }

        //hide canvas
        if (Input.GetKeyDown(KeyCode.X))
        {
            menu.HideUI();
        }

        if(menu.MenuIsUp == true)
        {
            if (Input.GetKeyDown(KeyCode.D) || Input.GetKeyDown(KeyCode.RightArrow))
            {
                menu.SwitchPages(1);
            }
            if (Input.GetKeyDown(KeyCode.A) || Input.GetKeyDown(KeyCode.LeftArrow))
            {
                menu.SwitchPages(-1);
            }
        }

        if (Input.GetKeyDown(KeyCode.F1) && menu.MenuIsUp == false && startMissions.StartMission == false)
        {
           startMissions.OpenStartMenu();
             
        }
        
    }
}
