/*
 * Reply shape for start, stop and ready posts: a success flag and text for the result label.
 */
using UnityEngine;

    [System.Serializable]
    public class mydata
    {
        public bool success;
        public string data = "";
    }
