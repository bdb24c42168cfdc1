using UnityEngine;

/// <summary>
/// Holds only scene points and has no behaviour of its own.
/// </summary>
public class ScreenControl : MonoBehaviour
{
    [Header("MoveCam----")]
    public Transform CamPoint;           //camera position
    public Transform SitPoint;           // fly to seat position
}
