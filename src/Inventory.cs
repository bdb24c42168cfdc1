/*
 * Counts collected items and shows them on screen. AddItems finds the first GameItems entry whose
 * MyItem matches the requested value and increments the count at the same index of MyItems. It
 * then flashes that item's sprite in ItemImage with a menu message and places the sprite in the
 * first free slot. GameItems and MyItems are parallel arrays, so MyItems needs at least as many
 * entries as GameItems.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class Inventory : MonoBehaviour
{
    public Menu menu;

    public Image ItemImage;
    public Image[] Slots;
    public bool[] SlotState;
    /// <summary>
    /// Written only by FindEmptySlot when it returns true, and read straight after that call.
    /// </summary>
    private int EmptySlot;

    public Item[] GameItems;
    public int[] MyItems;
    public enum GameItem
    {
        None,
        Coin
    }

    private void Start()
    {
        ItemImage.gameObject.SetActive(false);
    }
    public void AddItems(GameItem item)
    {
        for (int i = 0; i < GameItems.Length; i++)
        {          
            if (GameItems[i].MyItem == item)
            {
                MyItems[i]++;
                StartCoroutine(ShowPic());
                ItemImage.sprite = GameItems[i].Image;

                if (FindEmptySlot())
                {
                    Slots[EmptySlot].sprite = GameItems[i].Image;
                    SlotState[EmptySlot] = true;
                }
                // Stops after the first match, so a later duplicate entry for the same item is
                // never counted. An item with no entry changes nothing.
                return;
            }
        }        
    }

    IEnumerator ShowPic()
    {
        menu.ShowOpeningMessege(2f, "Reward Collected"); //for [e] problem with the message
        ItemImage.gameObject.SetActive(true);
        // The picture stays for 5 seconds, longer than the 2-second message plus Menu's fades.
        yield return new WaitForSeconds(5.0f);
        ItemImage.gameObject.SetActive(false);
    }

    //for slots
    bool FindEmptySlot()
    {
        bool foundSlot = false;

        // Each pickup takes a new slot, even for an item already held. When every SlotState is
        // true, or the array lengths fail this check, no slot is filled but the count still rises.
        if (Slots.Length > 0 && Slots.Length == SlotState.Length && MyItems.Length <= Slots.Length)
        {
            for (int i = 0; i < Slots.Length; i++)
            { 
                if (SlotState[i] == false)
                {
                    EmptySlot = i;
                    foundSlot = true;
                    return foundSlot;
                }
            }            
        }

        return foundSlot;
    }
}

[System.Serializable]
public class Item
{
    public Inventory.GameItem MyItem;
    public Sprite Image;
    public string Name;
}
