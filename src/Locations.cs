/*
 * Holds a list of scene points, each with an index, name, transform, NPC animation and occupant
 * object.
 */
using System.Collections.Generic;
using UnityEngine;

public class Locations : MonoBehaviour
{
    public List<Local_Point> Points = new List<Local_Point>();
}
[System.Serializable]
public class Local_Point
{
    public int Index;
    public string PointName;
    public Transform point;
    public NpcAnim.AnimName Anim;
    public GameObject Ocupied;
}
