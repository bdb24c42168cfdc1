using UnityEngine;

/// <summary>
/// Each frame, shows or hides the hall and bar groups based on the player's height, limiting what
/// is drawn.
/// </summary>
public class CharactersDeactivate : MonoBehaviour
{
    public Transform Player;
    public GameObject Hall_A;
    public GameObject Hall_b;
    public GameObject Bar;

    public bool HideGroupB;
   

   

    // Start is called before the first frame update
    void Start()
    {
        HideGroupB = true;

        
    }

    // Update is called once per frame
    void Update()
    {
        
        // Above y 80 Hall_A is hidden. At or below 80 it is shown.
        if (Hall_A != null && Player.transform.position.y > 80)
        {
            Hall_A.SetActive(false);
        }else if(Hall_A != null)
        {
            Hall_A.SetActive(true);
        }

        // While HideGroupB is true, Hall_b stays hidden at any height. Otherwise it follows the
        // same 80 rule as Hall_A.
        if (Hall_b != null && HideGroupB == false && Player.transform.position.y > 80 )
        {
            Hall_b.SetActive(false);
        }else if(Hall_b != null && HideGroupB == false)
        {
            Hall_b.SetActive(true);
        }else if(Hall_b != null && HideGroupB == true)
        {
            Hall_b.SetActive(false);
           
        }
            //hide bar when going down to library and book room
            if (Bar != null && Player.transform.position.y < 70)
        {
            Bar.SetActive(false);
        }else if(Bar != null)
        {
            Bar.SetActive(true);
        }
    }

    public void HideGroupHall_b()
    {
        // Each call flips the flag, so two calls restore the previous state.
        HideGroupB = !HideGroupB;
    }
}
