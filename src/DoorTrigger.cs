/*
 * Opens the linked elevator door when an object whose GameId marks it as the player enters this
 * trigger, then ignores further entries for 2 seconds.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class DoorTrigger : MonoBehaviour
{
    public ElevatorDoor MyEleveatorDoor;
    private bool hit;

    private void OnTriggerEnter(Collider other)
    {
		if (other.gameObject.GetComponent<GameId>() != null && other.gameObject.GetComponent<GameId>().GameIdType == GameId.IdType.Player && !hit)
		{
			MyEleveatorDoor.OnOpenDoor();
			StartCoroutine(CoolDown());

		}



	}
		
IEnumerator CoolDown()
{
    hit = true;
    yield return new WaitForSeconds(2f);
    hit = false;
}
}
