/*
 * Builds and manages the challenge-selection list. OpenStartMenu refreshes the data, then creates
 * one entry per challenge. OnStartNewMission maps a clicked entry back to its index to start that
 * mission, and CloseMenu destroys the entries. Update keeps the Open Kali button in step with the
 * server's start flag.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class StartMissions : MonoBehaviour
{
    public float shift = 100;
    public NpcTalk npcTalk;
    public GameConnect gameConnect;
    public GameObject InfoElement;
    public GameObject StartList;
    GameObject[] List;
    public Scrollbar scrollbar;
    public bool StartMission;
    public Transform pos;

    public Button OpenKaliButton;
    public Text OpenKaliText;

    public void OpenStartMenu()
    {
        // StartMission keeps a second open from building a duplicate list until CloseMenu clears
        // it.
        if (StartMission == false)
        { 
            StartCoroutine(OpenStartList()); 
            StartMission = true; 
        }
    }

    void Update()
    {
        if (gameConnect.SuccessStart)
        {
            OpenKaliButton.interactable = true;            
            OpenKaliText.text = "Open Kali";
        }
        else
        {
            OpenKaliButton.interactable = false;
            OpenKaliText.text = "Challenge not ready";
        }
    }

    public void OnOpenkaliClick()
    {
        Game.instance.ShowScreen(GameId.ScreenType.Room);
        Debug.Log("open kali");
    }

    IEnumerator OpenStartList()
    {
        gameConnect.UpdateAllData();
        // The list is built only after this yield, once UpdateAllData has run.
        yield return new WaitForSeconds(0);
        StartList.SetActive(true);

        if (gameConnect.challengesData != null && gameConnect.challengesData.Count > 0)
        {
            List = new GameObject[gameConnect.challengesData.Count];

            for (int i = 0; i < List.Length; i++)
            {
                GameObject go = Instantiate(InfoElement, pos);
                go.SetActive(true);
                // Entries stack downward, shift units apart, starting one step below pos. With
                // shift 100, entry 2 sits at y = -300.
                go.transform.localPosition = new Vector2(0,(1 +  i) * -shift);
                List[i] = go;
                // List index i and challengesData index i refer to the same challenge, which is
                // what OnStartNewMission relies on.
                go.GetComponentInChildren<Text>().text = gameConnect.challengesData[i].name;
            }
        }
    }

    public void OnStartNewMission(GameObject go)
    {               
        // The length check ensures the clicked entry's index still points at the challenge it was
        // built for.
        if (gameConnect.challengesData.Count > 0 && List != null && List.Length == gameConnect.challengesData.Count)
        {
            for (int i = 0; i < List.Length; i++)
            {
                if (List[i] == go)
                {
                    npcTalk.StartMissionDirect(i);
                    return;
                }
            }
        }
    }

    public void OnScrol()
    {
        if (List != null && List.Length > 0)
        {
            // The offset grows by 100 per entry. With 5 entries and the scrollbar at 0.5, pos
            // moves to y = 355 + 250 = 605.
            pos.localPosition = new Vector2(0, 355f + 100 * List.Length * scrollbar.value);
        }
    }

    public void CloseMenu()
    {
        if (StartMission == true)
        {
            StartCoroutine(Close());
            StartMission = false;
        }       
    }

    IEnumerator Close()
    {
        yield return new WaitForSeconds(0);
        
        if (List != null && List.Length > 0)
        {
            for (int i = 0; i < List.Length; i++)
            {
                GameObject go = List[i];
                // Each slot is cleared before destroying its object, so OnStartNewMission finds no
                // stale references.
                List[i] = null;
                Destroy(go);
            }
        }

        List = null;
        StartList.SetActive(false);
    }    
}
