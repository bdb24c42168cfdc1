/*
 * Spins this object about its local Z axis at 50 degrees per second.
 */
using UnityEngine;

public class Rotator : MonoBehaviour
{
    void Update()
    {
        transform.Rotate(0f, 0f, 50f * Time.deltaTime);
    }
}
