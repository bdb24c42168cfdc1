/*
 * Serializable shapes for JsonUtility. DataAction is the action and challenge id body that
 * WebConection posts.
 */
using UnityEngine;

[System.Serializable]
public class DataAction
{
    public string action;
    public int challenge_id;
    
}
[System.Serializable]
public class DataActionList
{
    public DataAction[] data;
}
[System.Serializable]
public class DataItem
{
    public string user;
    public string name;
}
[System.Serializable]
public class DataItemList:MonoBehaviour
{
    public DataItem[] dataItem;
}
