/*
 * Spins the object about its Y axis by Speed degrees each frame, so the rate follows the frame
 * rate.
 */
using UnityEngine;
using UnityEngine.UI;

public  class RotateObject : MonoBehaviour
{

    public float Speed = 1;
    void Update()

    {
        transform.Rotate(0, Speed, 0);
    }
}
