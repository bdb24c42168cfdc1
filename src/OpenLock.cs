/*
 * Drives a room's lock panel. OnOpenLock admits the player when the NPC's current mission index
 * equals this lock's list index, or when Unlock is set. It then flashes the button and opens the
 * room screen with this lock registered in Game.MyOpenLock. For a different mission whose room is
 * already complete, it redirects to the intercom; otherwise it shows "Access Denied" for 2 s.
 * ShowMission sets the label and remembers it, so ShowText can restore it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using System.Diagnostics;
using Debug = UnityEngine.Debug;

public class OpenLock : MonoBehaviour
{
    public ElevatorDoor myDoor;
    GameObject MyScreen;
    public Transform ScreenPosition;
    public Text Mission;
    public int MyMisstionListNom, MissionId;
    public Text RoomNomber;
    string MyMissionName;
    public GameId Reward;
    [Header("override lock by mission")]
    public bool Unlock;
    



    public void OnOpenLock()
    {
        
        // Because && binds tighter than ||, Unlock alone admits the player whatever the mission
        // state.
        if(Game.instance.npcTalk.MissionNom == MyMisstionListNom && Game.instance.npcTalk.InMission || Unlock)
        {
            StartCoroutine(ChangeColor(this.gameObject));
            GetMyScreen();

        }else if (Game.instance.npcTalk.MissionNom != MyMisstionListNom
            && (Game.instance.npcTalk.InMission)
            && ( Game.instance.roomsMission.MissionsComplete[MyMisstionListNom] ==  true))
        {
            // Reached when another mission is running and this room's mission is already complete.
            // MyMisstionListNom must be a valid MissionsComplete index.
            Game.instance.npcTalk.TalkToIntercom(MyMisstionListNom);
        }
        else
        {
            StartCoroutine(ShowText("Access Denied"));
        }
    }

    public void OnChallengeNotReady()
    {
        StartCoroutine(ShowText("Challenge Not Ready"));
    }


    public void UnlockDoor()
    {
        // Unlocks only once npcTalk reports success; with no door assigned, nothing happens.
        if(myDoor != null && Game.instance.npcTalk.Succeed)
        {
            myDoor.IsLocked = false;
        }
    }

    IEnumerator ShowText(string text)
    {
        Mission.text = text;
        yield return new WaitForSeconds(2);
        Mission.text =MyMissionName;

    }

    public void ShowMission(string mission)
    {
        Mission.text = mission;
        MyMissionName = mission;
    }

    IEnumerator ChangeColor(GameObject Button)
    {



        // Each call looks up the first child Renderer again. The color becomes orange with zero
        // alpha for 1 s, then the saved color is restored.
        var original = Button.GetComponentInChildren<Renderer>().material.color;

        Button.GetComponentInChildren<Renderer>().material.color = new Color32(255, 100, 0, 0);
        yield return new WaitForSeconds(1);
        Button.GetComponentInChildren<Renderer>().material.color = original;

    }

    void GetMyScreen()
    {
        Game.instance.ShowScreen(GameId.ScreenType.Room);
        // Records this lock as the one whose room screen is open.
        Game.instance.MyOpenLock = this;
    }
}
