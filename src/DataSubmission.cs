/*
 * Body that WebConection serializes to JSON when posting an answer for a challenge id.
 */
using UnityEngine;
[System.Serializable]
public class DataSubmission
{
    public string submission;
    public int challenge_id;
  
}
