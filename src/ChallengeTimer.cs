/*
 * ResetTimer stops the timer and zeroes it, StartCountingTime resumes it, and StopCountTime pauses
 * it. Resuming shifts Timer back by the stored LastCount, and Update redraws the elapsed time each
 * frame while running.
 */
using UnityEngine;
using UnityEngine.UI;

/// <summary>
/// Shows the time counted since ResetTimer, less the time it stood stopped, as minutes:seconds.
/// </summary>
public class ChallengeTimer : MonoBehaviour
{
    public Text TimerText;
    public  float  Timer;
    public float TimerCount;
    bool Start;
    public float LastCount;

    public void ResetTimer()
    {
        StopCountTime();
        Timer = Time.time;
        LastCount = 0;
    }

    public void StartCountingTime()
    {
        // A LastCount of 0 means there is nothing to resume, so counting starts from the Timer set
        // by ResetTimer.
        if(LastCount > 0)
        {
            // Example: stopped at 75 s and restarted at Time.time 200 gives Timer 125, so the
            // display carries on from 1:15.
            Timer = Time.time - LastCount;
            LastCount = 0;
        }
        Start = true;
    }
    
    void Update()
    {
        if (Start) {
            TimerCount = Time.time -Timer;

            // Example: 125.7 s gives min 2 and sec 5, shown as "2:5", because seconds are not
            // zero-padded.
            float min = ((int)TimerCount) / 60;
            int sec = (int)TimerCount - (int)(min * 60);
            TimerText.text = ( min+":"+sec);
        }
    }

    public void StopCountTime()
    {
        Start = false;
        LastCount = TimerCount;
    }
}
