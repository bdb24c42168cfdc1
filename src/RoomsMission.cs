/*
 * Maps challenges to rooms by index: lock i shows challenge i from gameConnect.challengesData and
 * takes list index i and that challenge's id. Start labels the rooms from 101 upward. Per-room
 * unlocked and completed flags live in parallel arrays that need an entry for every lock index
 * used.
 */
using UnityEngine;
using UnityEngine.UI;

public class RoomsMission : MonoBehaviour
{
    public GameConnect gameConnect;
    public OpenLock[] RoomsLocks;
    public bool[] IsUnlock;
    public bool[] MissionsComplete;
    
    public  string[] RoomsMissionList;


    void Start()
    {
        ShowDoorNomber();
    }
    public void WriteMissions()
    {
        for(int i = 0; i < RoomsLocks.Length; i++)
        {
            // The data check sits inside the loop, so with no challenge data no lock is touched,
            // not even cleared.
            if(gameConnect.challengesData != null && gameConnect.challengesData.Count > 0)
            {
                if (i < gameConnect.challengesData.Count && RoomsLocks[i])
                {
                    RoomsLocks[i].ShowMission(gameConnect.challengesData[i].name);
                    RoomsLocks[i].MyMisstionListNom = i;
                    RoomsLocks[i].MissionId = gameConnect.challengesData[i].id;
                    // Copies the room label set at Start, e.g. "103" for index 2.
                    RoomsMissionList[i] = RoomsLocks[i].RoomNomber.text;
                }
                else if (RoomsLocks[i])
                {
                    // Locks beyond the challenge count get an empty mission label.
                    RoomsLocks[i].ShowMission("");
                }
            }
        }
        
    }
         
    /// <summary>
    /// Marks mission ListNom complete and unlocked and opens that lock's door. The reward shown or
    /// hidden belongs to room, which can be a different lock or null.
    /// </summary>
    public void OpenCompleteMissionDoor( int ListNom, bool RewardIsCollected, OpenLock room)
    {
        MissionsComplete[ListNom] = true;
        IsUnlock[ListNom] = true;
        RoomsLocks[ListNom].myDoor.IsLocked = false;
        if (room)
        {
            if (RewardIsCollected)
            {
                room.Reward.gameObject.SetActive(false);
            }
            else
            {
                room.Reward.gameObject.SetActive(true);
            }
        }
    }

    /// <summary>
    /// Linear search of SolvesData by challenge id that skips null entries; a null or empty list
    /// gives false.
    /// </summary>
    bool IsMissionSolved(int id)
    {
        if(Game.instance.gameConnect.SolvesData!=null && Game.instance.gameConnect.SolvesData.Count > 0)
        {
            for(int i = 0; i < Game.instance.gameConnect.SolvesData.Count; i++)
            {
                if (Game.instance.gameConnect.SolvesData[i]!=null && Game.instance.gameConnect.SolvesData[i].id == id)
                {
                    return true;
                }
            }
        }
        return false;
    }

    public void ShowDoorNomber()
    {
        for (int i = 0; i < RoomsLocks.Length; i++)
        {

            // Index 0 becomes 101 and index 4 becomes 105; empty slots are skipped.
            if (RoomsLocks[i]) RoomsLocks[i].RoomNomber.text = "" + (101 + i);
        }
        
    }

    public void UnlockInList(OpenLock myOpenLock)
    {
        for(int i = 0; i < RoomsLocks.Length;i++)
        {
            // Checks every slot, so a lock listed twice is marked at each index, and an unlisted
            // lock changes nothing.
            if (RoomsLocks[i] == myOpenLock)
            {
                IsUnlock[i] = true;
            }
        }
    }
}
