// Stand-in for the ootii input asset (com.ootii.Input.UnityInputSource): only the switch the game turns on and off.
namespace com.ootii.Input
{
    public class UnityInputSource : UnityEngine.MonoBehaviour
    {
        public bool _IsEnabled = true;
    }
}
