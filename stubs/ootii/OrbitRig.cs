// Stand-in for the ootii camera asset (com.ootii.Cameras.OrbitRig): only the setting the game reads and writes.
namespace com.ootii.Cameras
{
    public class OrbitRig : UnityEngine.MonoBehaviour
    {
        public float RotationSpeed = 120f;
    }
}
