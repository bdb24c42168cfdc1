/*
 * Asset, creatable from the Create menu, holding a gradient, a ramp texture size and two flags.
 */
using UnityEngine;
using UnityEngine.Rendering;

[CreateAssetMenu]
public class RampAsset : ScriptableObject
{
    public bool up;
    public Gradient gradient = new Gradient();
    public int size = 16;  // size of ramp texture
    public bool overwriteExisting = true;
}
