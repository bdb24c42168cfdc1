/*
 * Casts a ray from the centre of the screen each frame to find what the player aims at, shows its
 * name and icon through the menu, and runs its action when E is pressed. Every handler is called
 * on each usable hit and acts only when SelectType matches its own type. A miss calls ResetId,
 * which clears the selection and the prompt. The actions reach the elevator, camera, inventory,
 * NPC talk, fast travel, locks and screens through the referenced components.
 */
using UnityEngine;
using UnityEngine.Rendering.PostProcessing;

public class RayIdentifier : MonoBehaviour
{
	public Game game;
	public CameraAvoidance cameraAvoidance;
	public Menu menu;
	public WebConection webConnect;
	public GameConnect gameConnect;
    public PostProcessLayer processLayer;
    public PostProcessVolume processVolume;
	public Camera cam;
	public float RayLengh;
	[System.NonSerialized]
	public GameObject Select;
	public GameId.IdType SelectType;
    /// <summary>
    /// Holds the GameId of the current selection. Inventory and ScreenLook read it.
    /// </summary>
    private GameId gameId;
	public GameObject Player;
	public 	Elevator MainElevator;

	void Update()
	{
		RayId();
	}
	void RayId()
	{
		RaycastHit hit = new RaycastHit();

		// The hit must also be closer than 10 units, so the reach is the smaller of RayLengh and
		// 10.
		if (Physics.Raycast(cam.ScreenPointToRay(new Vector3(Screen.width / 2f, Screen.height / 2f, 0)), out hit, RayLengh, 9) && hit.collider.gameObject != gameObject && hit.collider.gameObject != Player)
        {
						if(hit.distance < 0f)
						{
							ResetId();
						}
						else if (hit.distance < 10f)
						{
							Select = hit.collider.gameObject;
							// An object without a GameId hides the prompt and skips all handlers
							// for this frame.
							if (Select.GetComponent<GameId>() == null) { menu.HideIdText(); menu.Icon.enabled = false; return; }
							menu.Icon.enabled = true;
							SelectType = Select.GetComponent<GameId>().GameIdType;
							gameId = Select.GetComponent<GameId>();
							//Targets
							ElevatorDoor();
							ElevatorMove();
							OpenLockedDoor();
							ScreenLook();
							Book();
							Npc();
							FastTravel();
							Inventory();

							if (SelectType == GameId.IdType.None) { menu.HideIdText(); menu.SetIcon(GameId.IdType.None); return; }
						}
					else
					{
						ResetId();
					}
		}
		else
		{
			ResetId();
		}
	}

	/// <summary>
	/// Clears the selection so that a frame with no hit leaves no stale target or prompt.
	/// </summary>
	void ResetId()
	{
		menu.Icon.enabled = false; 
		SelectType = GameId.IdType.None;
		menu.SetIcon(GameId.IdType.None);
		Select = null;
		menu.HideIdText();
	}


	void Inventory()
	{
        if (SelectType == GameId.IdType.Inventory)
		{
			menu.ShowIdName(GameId.IdType.Inventory, false);
			if (Input.GetKeyDown(KeyCode.E))
			{
				if (Select != null)
                {
					if (Select.GetComponent<GameId>() != null)
					{
						game.inventory.AddItems(Select.GetComponent<GameId>().Item);
						Select.SetActive(false);
						// A picked-up object with a RoomLock reports that lock's MissionId as
						// taken.
						if (gameId)
						{
							if (gameId.RoomLock)
							{

							gameConnect.SendRewardTaken(gameId.RoomLock.MissionId);
							}


						}
						game.soundFx.PlaySoundFx(SoundFx.SoundName.Magic);
					}
				}
            }
		}
	}


	void Npc()
	{
		if (SelectType == GameId.IdType.Npc)
		{
			menu.ShowIdName(GameId.IdType.Npc, false);
			if (Input.GetKeyDown(KeyCode.E))
			{
				if (Select != null)
				{
					// Pointing the camera at the NPC sets CameraAvoidance.IsLooking, and
					// SourceControl then turns off player input during the talk.
					game.npcTalk.OnStartTalk(Select.GetComponent<GameId>().MyName, Select);

					//If the npc sits, use Sitpoint Instead of CamPoint
					if (Select.GetComponentInChildren<NpcAnim>().IsSiting)
					{
						cameraAvoidance.LookAtPoint(Select.GetComponentInChildren<ScreenControl>().SitPoint);
					}
					else { cameraAvoidance.LookAtPoint(Select.GetComponentInChildren<ScreenControl>().CamPoint); }
				}
			}
		}
	}

	void Book()
	{

		if (SelectType == GameId.IdType.Book)
		{
			menu.ShowIdName(GameId.IdType.Book, false);
			if (Input.GetKeyDown(KeyCode.E))
			{
                if (Select != null)
                {
					if (Select.GetComponent<Book>() != null)
					{
						Select.GetComponent<Book>().OnRead();
					}
				}
			}
		}
	}


	void ElevatorMove()
	{
		if (SelectType == GameId.IdType.ElevatorPannel)
        {
			
				menu.ShowIdName(GameId.IdType.ElevatorPannel, false);
				if (Input.GetKeyDown(KeyCode.E))
				{
					if (Select != null)
					{
						// ElevatorMover must run first. It sets the new target, so the next
						// FixedUpdate sees a far distance and keeps the player parented. Picking
						// the current floor releases the player on that step.
						MainElevator.ElevatorMover(Select.GetComponent<GameId>().FloorNomber);
						MainElevator.LockPlayerInElevator(Select.GetComponent<GameId>());
				}
			    }

        }
	}

	void ElevatorDoor()
	{
		if (SelectType == GameId.IdType.ElevatorDoor)
		{
			if (Select != null && Select.GetComponentInChildren<ElevatorDoor>() != null)
			{
				// The second argument to ShowIdName carries the door's locked state.
				if (Select.GetComponentInChildren<ElevatorDoor>().IsLocked)
				{
					menu.ShowIdName(GameId.IdType.ElevatorDoor, true);
				}

				else
				{
					
					menu.ShowIdName(GameId.IdType.ElevatorDoor, false);
				}
			}
			if (Input.GetKeyDown(KeyCode.E))
			{
					if (Select != null && Select.GetComponentInChildren<ElevatorDoor>() != null)
					{
						// Pressing E calls OnOpenDoor even on a locked door.
						Select.GetComponentInChildren<ElevatorDoor>().OnOpenDoor();
					}
			}
		}
	}

	void FastTravel()
    {
        if (SelectType == GameId.IdType.FastTravelPoint)
        {
			menu.ShowIdName(GameId.IdType.FastTravelPoint, false);
			if (Input.GetKeyDown(KeyCode.E))
			{
				if (Select != null)
				{
					GameId id = Select.GetComponent<GameId>();
					if (id)
					{
						game.fastTravel.OnFastTravel(id.Point);
					}
				}
			}
        }
    }

	void OpenLockedDoor()
    {
        if (SelectType == GameId.IdType.DoorLock)
        {
			menu.ShowIdName(GameId.IdType.DoorLock, false);
			if (Input.GetKeyDown(KeyCode.E))
			{
				if (Select != null)
				{
					if (Select.GetComponentInChildren<OpenLock>() != null)
					{
						// The lock opens only after gameConnect reports a successful start.
						// Otherwise the lock gives its not-ready response.
						if (gameConnect.SuccessStart)
						{
							Select.GetComponentInChildren<OpenLock>().OnOpenLock();
						} else
						{
							Select.GetComponentInChildren<OpenLock>().OnChallengeNotReady();
							}
					}

				}
			}
		}
	}

	void ScreenLook()
	{
		if (SelectType == GameId.IdType.ComputerScreen)
		{
			menu.ShowIdName(GameId.IdType.ComputerScreen, false);
			if (Input.GetKeyDown(KeyCode.E))
			{
				if (Select != null)
				{
					// Opens the screen type stored on the cached gameId, and only when the menu
					// has a ComputerScreen.
					if(menu.ComputerScreen)
					{
						menu.OpenComputerScreen(gameId.screenType);
					}
				}
			}
		}
 
      }

}
