/*
 * Serializable record holding one challenge's id, category, name and value.
 */
using UnityEngine;
using System;

[System.Serializable]
public class ChallengesData
{
    public int id;
    public string category = "";
    public string name = "";
    public int value;
}
