/*
 * Answer reply shape: a success flag plus the nested status message, parsed by JsonUtility.
 */
using UnityEngine;
    [System.Serializable]
    public class SubmitResult
    {
    public bool success;
    public SubmitMessege data;
    }
