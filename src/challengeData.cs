/*
 * JSON shapes for the challenge list: data holds the name and id pairs shown on rooms and the
 * screen.
 */
using UnityEngine;
[System.Serializable]  
 public class challengeData  
 {  
     public  string name;

    public int id;
 }  
 [System.Serializable]  
 public class challengeList  
 {  
    public  challengeData[]  data;  
 }
