/*
 * Slides a pair of elevator doors between their starting closed positions and open marker
 * positions. A sound plays on each change, and the doors close again 3 seconds after opening.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ElevatorDoor : MonoBehaviour
{
    public bool IsLocked;
    public Transform DoorLeft;
    public Transform DoorRight;
    public Transform LeftOpen;
    public Transform RightOpen;
	private Vector3 leftClose;
	private Vector3 rightClose;
    public bool open;
    public AudioSource MyAudioSource;

	private void Start()
    {
        // The closed positions are the world positions the doors hold at start.
        leftClose = DoorLeft.position;
        rightClose = DoorRight.position;
        MyAudioSource = GetComponent<AudioSource>();
    }
    
    private void Update()
    {
        // While the door is locked the doors stop sliding, yet OnOpenDoor still flips open and
        // plays the sound.
        if(!IsLocked)
        {
        SlideOpenDoors();
        }
    }

	void SlideOpenDoors()
    {
        if(open)
        {
        DoorLeft.position = Vector3.Lerp(DoorLeft.position, LeftOpen.position, 2f * Time.deltaTime);
        DoorRight.position = Vector3.Lerp(DoorRight.position, RightOpen.position, 2f * Time.deltaTime);
        }
        else
        {
            DoorLeft.position = Vector3.Lerp(DoorLeft.position, leftClose, 2f * Time.deltaTime);
            DoorRight.position = Vector3.Lerp(DoorRight.position, rightClose, 2f * Time.deltaTime);
        }
    }

    public void OnOpenDoor()
    { 
		// Each time the door opens it starts a fresh 3 s auto-close timer; any earlier one ends.
		StopAllCoroutines();
		// This toggles, so a second call before the timer fires closes the doors at once.
		open = !open;
		if (open)
        {
            StartCoroutine(CloseDoors());
        }
        PlaySound();
  }  
    IEnumerator CloseDoors()
    {
        yield return new WaitForSeconds(3f);
        open = false;
        PlaySound();
	}
    void PlaySound()
    {
        // The clip comes from the shared Game instance. If no clip is found, the door stays
        // silent.
        AudioClip clip = Game.instance.soundFx.FindAudioClip(SoundFx.SoundName.ElevatorDoor);
        if (clip != null)
        {
            MyAudioSource.clip = clip;
        MyAudioSource.Play();
        }
    }
}
