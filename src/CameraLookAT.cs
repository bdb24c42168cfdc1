/*
 * Turns this object each frame to face Target.
 */
using UnityEngine;

public class CameraLookAT : MonoBehaviour
{
    public Transform Target;
    private void Update()
    {
        transform.LookAt(Target);
    }
}
