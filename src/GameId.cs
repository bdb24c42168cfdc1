/*
 * Tag component that marks what a scene object is through IdType. It carries the fields each kind
 * needs: elevator call and floor, NPC name, inventory item and room lock, fast-travel point, or
 * screen type.
 */
using UnityEngine;

public class GameId : MonoBehaviour
{
    public enum IdType
{
    None,
    ElevatorDoor,
    UpdateData,
    ElevatorPannel,
    DoorLock,
    ComputerScreen,
    Player,
    Npc,
    Book,
    FastTravelPoint,
    Inventory
   
}

public enum NpcName
{
    None,
    Mentor,
    BarTender,
    RandomHacker
}

public enum ScreenType
{
    Room,
    Mentor
}

public IdType GameIdType;

    [Header("Elevator")]
    public bool IsCall;
    public Elevator.FloorNomber FloorNomber;

    [Header("Npc")]
    public NpcName MyName;

    [Header("Inventory")]
    public Inventory.GameItem Item;
    public OpenLock RoomLock;

    [Header("FastTravel")]
    public FastTravel.FTPoints Point;

    [Header("Screen")]
    public ScreenType screenType;

}
