/*
 * Inner part of an answer reply; WebConection reads status for the label and for CheckResult.
 */
using UnityEngine;

[System.Serializable]
public class SubmitMessege
{
    public string status;
    public string message;
    
   
}
