/*
 * Teleports the player to a configured destination behind a fade to black. OnFastTravel finds the
 * FastTravelData whose MyPoint matches and runs Travel. Travel plays a sound and fades the overlay
 * in over 1.5 s, then waits 2 s and switches the music to the main hall. It then moves and turns
 * the player, plays the point's particles and sends the elevator to the point's floor. Finally it
 * fades out over 2 s and hides the overlay.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class FastTravel : MonoBehaviour
{
    public enum FTPoints
{
    None,
    NearMentor,
    CoridorEntrance
}


    public Elevator elevator;
    public GameObject player;
    public Image Black;

    public FastTravelData[] Points;


    public void OnFastTravel(FTPoints point)
    {
        StartCoroutine(Travel(GetPoint(point)));
    }

    /// <summary>
    /// Returns the first entry whose MyPoint matches, so later duplicates are never reached. A null
    /// or empty array, or no match, gives null, and Travel then does nothing.
    /// </summary>
    FastTravelData GetPoint(FTPoints point)
    {
        if(Points != null && Points.Length != 0)
        {
            for(int i = 0; i < Points.Length; i++)
            {
                if (Points[i].MyPoint == point)
                {
                    return Points[i];
                }
            }
        }
        return null;
    }


    IEnumerator Travel(FastTravelData point)
    {
        
        if (point != null )
        {
            // An entry without a target transform is skipped entirely: no sound, fade or move.
            if(point.Point)
            {


                Game.instance.soundFx.PlaySoundFx(SoundFx.SoundName.FastTravel);


                Black.gameObject.SetActive(true);
                // Starts the freshly shown overlay almost transparent and fades it to opaque; the
                // true argument makes the fade ignore the time scale.
                Black.canvasRenderer.SetAlpha(0.01f);
                Black.CrossFadeAlpha(1, 1.5f, true);

                yield return new WaitForSeconds(2);
                //changes music 
                Game.instance.music.SwitchToMusic(Music.MusicNames.MainHall);

                //changes to main hall song
               

                if (player && point.Point)
                {

                    player.transform.position = point.Point.position;
                    // Only the point's yaw is copied, so the player stays upright whatever the
                    // marker's tilt.
                    player.transform.localEulerAngles = new Vector3(0, point.Point.localEulerAngles.y, 0);
                }

                // activates particle system ti appear
                if (point.particle)
                {
                    point.particle.Play();
                }

                elevator.ElevatorMover(point.floor);





                // Forces full opacity before fading out over 2 s. The following 2 s wait lets the
                // fade finish before the overlay is deactivated.
                Black.canvasRenderer.SetAlpha(1);
                Black.CrossFadeAlpha(0, 2, true);

                yield return new WaitForSeconds(2);
                Black.gameObject.SetActive(false);
            }
        }
    }

}
    /// <summary>
    /// One inspector-set destination: the key GetPoint matches, the target transform, the elevator
    /// floor and an optional particle effect.
    /// </summary>
    [System.Serializable]
    public class FastTravelData
    {
    public string MyName;
    public FastTravel.FTPoints MyPoint;
    public Transform Point;
    public Elevator.FloorNomber floor;
    public ParticleSystem particle;
    }
