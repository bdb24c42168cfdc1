/*
 * Attaches an NpcAnim animation value to a scene object.
 */
using UnityEngine;


public class PointData : MonoBehaviour
{
    //locations
    public NpcAnim.AnimName animName;
}
