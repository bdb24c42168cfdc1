/*
 * Holds one WebConection action value, set per object in the inspector.
 */
using UnityEngine;

public class ActionButton : MonoBehaviour
{
    public WebConection.Actions myAction;
}
