/*
 * Animates a pulsing ring: after a delay of shift seconds, the object scales from 0 up to 3 at one
 * unit per second and then restarts. Its colour fades in during the first unit, holds, then fades
 * out. Alpha is forced to 0 while the menu's ShowMarker is off, but scaling keeps running.
 */
using System.Collections;
using UnityEngine;
using UnityEngine.UI;

public class ResizeCircal : MonoBehaviour
{
    public Menu menu;
    public Image Circal;
    public bool start;
    public float shift;        
    float alfa;
    public float size = 1;


    public void ShowCircals()
    {
        StartCoroutine(StartCircals());
    }

    public void EndCircals()
    {
        start = false;      
    }


    IEnumerator StartCircals()
    {
        // Different shift values on several rings stagger their pulses.
        yield return new WaitForSeconds(shift);
        start = true;
        size = 0;
        transform.localScale = new Vector2(1f, 1f);
    }

    void Update()
    {
        if (start)
        {
            // Reset happens at the start of the frame after size passes 3, so each pulse lasts
            // about three seconds.
            if (size > 3)
            {
                size = 0;
                transform.localScale = new Vector2(1f, 1f);
                return;
            }

            size = size + Time.deltaTime;
            transform.localScale = new Vector2(size, size);

            if (size < 1.5f)
            {
                // Fade in: at size 0.4 the alpha is 0.4, and from 1 up to 1.5 it holds at 1.
                if (size < 1)
                {
                    alfa = size;
                }
                else
                {
                    alfa = 1;
                }
                
                if (menu.ShowMarker)
                {
                    Circal.color = new Color(0,1,1,alfa);
                }
                else
                {
                    Circal.color = new Color(0, 1, 1, 0);
                }
                
            }
            else
            {
                // For every size from 1.5 on, 2 - size is below 1, so the alpha falls linearly. It
                // is 0.5 at size 1.5, 0.2 at 1.8 and 0 at 2.
                if ((2 - size) < 1)
                {
                    alfa = (2 - size);
                }
                else
                {
                    alfa = 1;
                }

                if (menu.ShowMarker)
                {
                    Circal.color = new Color(0, 1, 1, alfa);
                }
                else
                {
                    Circal.color = new Color(0, 1, 1, 0);
                }
            }
        }
    }
}
