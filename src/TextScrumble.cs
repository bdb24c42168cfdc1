/*
 * Cycles a text label through MyText every 0.1 seconds until Game.instance exists, then stops and
 * leaves the last string showing.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class TextScrumble : MonoBehaviour
{
    public bool Stop;
    private int nom;
    public string[] MyText;
    public Text AnimText;

    void Start()
    {
        StartCoroutine(TextRunner());    
    }

    IEnumerator TextRunner()
    {
        while (Game.instance == null)
        {
            yield return new WaitForSeconds(0.1f);
            
            // The index advances before the first display, so MyText[1] is shown first when there
            // is more than one entry.
            nom++;

            if (nom == MyText.Length)
            {
                nom = 0;
            }
            AnimText.text = MyText[nom];                
        }
    }
}
