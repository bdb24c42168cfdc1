/*
 * Decides each frame whether the cursor is shown and free and whether the input source reads
 * input. The decision depends on menus, NPC talk, computer screens, mission start and camera
 * look-at.
 */
using UnityEngine;

public class SourceControl : MonoBehaviour
{
    public StartMissions startMissions;
    public com.ootii.Input.UnityInputSource source;
    public CameraAvoidance cameraAvoidance;
    public Menu menu;
    // Update is called once per frame
    void Update()
    {
        if(menu.MenuIsUp || Game.instance.npcTalk.IsTalking || Game.instance.ScreenIsUp || startMissions.StartMission)
        {
            Cursor.visible = true;
            Cursor.lockState = CursorLockMode.None;
        }

        else 
        {
            Cursor.visible = false;
            // During play the hidden cursor is confined only within 10 pixels of the right or top
            // edge, or within 5 pixels of the left or bottom edge.
            if (Input.mousePosition.x > Screen.width - 10 || Input.mousePosition.x < 5 || Input.mousePosition.y > Screen.height - 10 || Input.mousePosition.y < 5)
            { Cursor.lockState = CursorLockMode.Confined; }
            else
            { Cursor.lockState = CursorLockMode.None; }
        }

        // NPC talk is not checked here, but it blocks input through cameraAvoidance.IsLooking.
        if (cameraAvoidance.IsLooking || Game.instance.ScreenIsUp || menu.MenuIsUp || startMissions.StartMission) 
        { source._IsEnabled = false; }
        else
        { source._IsEnabled = true; }
    }
}
