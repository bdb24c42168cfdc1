/*
 * Reply shape for the browser address request; WebConection parses into it and SetBrowser tests
 * success.
 */
using UnityEngine;

    [System.Serializable]
    public class DataUrl
    {
        public bool success;
        public string data;
    }
