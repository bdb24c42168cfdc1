/*
 * Moves an elevator platform up and down toward a chosen floor. ElevatorMover records the target,
 * lights the matching panel and picks a direction, and FixedUpdate then translates the platform
 * each physics step. While the platform travels, DoorBlock is shown. Near the target DoorBlock is
 * hidden and the player is unparented from the platform.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class Elevator : MonoBehaviour
{
    public float ElevatorSpeed = 0.24f;
    public GameObject ElevatorFloor;
    public GameObject DoorBlock;
    public GameObject[] Pannels;
    public Color OnColor;
    public Color OffColor;
    public FloorNomber MoveToNomber;
    public FloorNomber MyLastNumber;
    /// <summary>
    /// Floors and LevelPoints are parallel arrays: the floor at index i stops at LevelPoints[i].
    /// </summary>
    public FloorNomber[] Floors;
    public Transform[] LevelPoints;
    [System.NonSerialized]
    public Transform MyLevel;
    float speed;
    private int direction = 1;
    public enum FloorNomber { None, floor01, floor02, floor03 }
    public GameId[] ElavatorBottons;
    public GameObject Player;

	private void Start()
	{
		StartCoroutine(ChangeColor());
		DoorBlock.SetActive(false);
	}
	private void FixedUpdate()
    {
        MoveToFloors();
    }

	public void LockPlayerInElevator(GameId gameId)
	{
		bool isElevatorButton = false;
		if(ElavatorBottons != null)
		{
			if (ElavatorBottons.Length != 0)
			{
				for (int i = 0; i < ElavatorBottons.Length; i++)
				{
					if (ElavatorBottons[i] == gameId)
					{
						isElevatorButton = true;
					}
				}

			}
		}

		// Parenting makes the player ride along with the platform's Translate. It happens only
		// when gameId is one of this elevator's own buttons.
		if (isElevatorButton) { Player.transform.parent = ElevatorFloor.transform; }
	}

    void FindFloorPoint()
    {
        for (int i = 0; i < Floors.Length; i++)
        {
            // The loop has no break, so a floor listed twice uses its last match. With no match,
            // MyLevel keeps its previous target.
            if (Floors[i] == MoveToNomber)
            {
                MyLevel = LevelPoints[i];
            }
        }
    }
    public void MoveToFloors()
    {
        if (MyLevel != null)
        {
            float distance = Vector3.Distance(ElevatorFloor.transform.position, MyLevel.position);
            // Inside 1 unit the platform creeps at 0.01 per step, and it stops below 0.1. The
            // check uses full 3D distance although only y moves.
            if (distance < 1f)
            {
                if (distance < 0.1f)
                {
                    speed = 0.0f;
                }
                else
                {
                    speed = 0.01f;
                }
                DoorBlock.SetActive(false);
                // This runs on every step while the platform is near the target, so the player
                // stays parented only while a target more than 1 unit away is set.
                Player.transform.parent = null;
                

            }
            else
            {
                speed = ElevatorSpeed;
                DoorBlock.SetActive(true);
                
            }

            ElevatorFloor.transform.Translate(new Vector3(0f, direction * speed, 0f), Space.World);
        }
    }
    public void ElevatorMover(FloorNomber MyNomber)
    {
        MyLastNumber = MoveToNomber;
        MoveToNomber = MyNomber;
        StartCoroutine(ChangeColor());
        FindFloorPoint();
        // Direction follows enum order: floor01 to floor03 gives 1, and the reverse gives -1.
        // Picking the same floor leaves direction unchanged.
        if (MoveToNomber > MyLastNumber)
        {
            direction = 1;
        }
        else if (MoveToNomber < MyLastNumber)
        {
            direction = -1;
        }
    }

    IEnumerator ChangeColor()
    {

        for (int i = 0; i < Pannels.Length; i++)
        {
            if (Pannels[i].GetComponent<GameId>() != null && Pannels[i].GetComponent<GameId>().FloorNomber == MoveToNomber)
            {
                Pannels[i].GetComponentInChildren<Renderer>().material.color = OnColor;
            }
            else
            {
                Pannels[i].GetComponentInChildren<Renderer>().material.color = OffColor;
            }
        }
        // All the work happens before this yield, so the colours are set within the StartCoroutine
        // call.
        yield break;
    }
}
