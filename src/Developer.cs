/*
 * Component that runs in edit mode but only holds inspector fields.
 */
using UnityEngine;

[ExecuteInEditMode]
public class Developer : MonoBehaviour
{
    public bool set;
    public GameObject root;
    public GameId[] temp;
    public GameId[] selected;
    public AudioSource[] audios;
}
