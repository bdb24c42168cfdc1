/*
 * Draws one leaderboard view from state held by LeaderBoardMain. LeaderBoardMain sets MyPosition,
 * count and Found, then calls UpdateMyBoard here. Four background images light the one matching
 * the player's 1-based position, using the opaque sprite set when IsInHall is true. The top text
 * rows copy the first list entries, with the player's row tinted MyColor. Five bottom rows show a
 * window of two entries above the player's own entry, the entry itself, and two below.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoard : MonoBehaviour
{
    public LeaderBoardMain boardMain;

    /// <summary>
    /// Chooses the opaque variants of both the lit and the dark background sprites.
    /// </summary>
    public bool IsInHall; //in hall light on the darck

    /// <summary>
    /// These sizes come from field initialisers; arrays serialized in the inspector replace them.
    /// </summary>
    public LeaderSlot[] leaderTopSlots = new LeaderSlot[4];
    public LeaderSlot[] leaderBottomSlots = new LeaderSlot[5];

    public Image TopSlots;
    public Image TopSlots1;
    public Image TopSlots2;
    public Image TopSlots3;

    public void UpdateMyBoard()
    {
        //update position light
        UpdateMyTopSlotColor(TopSlots, 1);
        UpdateMyTopSlotColor(TopSlots1, 2);
        UpdateMyTopSlotColor(TopSlots2, 3);
        UpdateMyTopSlotColor(TopSlots3, 4);

        UpdateTopSlotsText();                          //update top texts and colors
        UpdateBottomSlots();
    }

    void UpdateMyTopSlotColor(Image slot, int slotNom)
    {
        if (boardMain.MyPosition == slotNom)
        {
            if (!IsInHall)
            {
                slot.sprite = boardMain.PasWideLight;
            }
            else
            {
                slot.sprite = boardMain.PasWideLightOpaque;
            }
            // Appends to the shared debug text, and only for the lit slot.
            boardMain.consol.text += "set light sprite on: " + slotNom;
        }
        else
        {
            if (!IsInHall)
            {
                slot.sprite = boardMain.PasWideDark;
            }
            else
            {
                slot.sprite = boardMain.PasWideDarkOpaque;
            }
        }
    }

    void UpdateTopSlotsText()
    {
        for (int i = 0; i < leaderTopSlots.Length; i++)
        {
            // Row i shows list entry i, and rows past the list length are blanked. For example,
            // count 2 fills rows 0 and 1 and clears rows 2 and 3.
            if (i < boardMain.count)
            {
                // MyPosition is 1-based, so the player's row index is one less.
                if (i == boardMain.MyPosition - 1)
                {
                    leaderTopSlots[i].MyName.text = boardMain.gameConnect.LeaderBoardData[i].name;
                    leaderTopSlots[i].MyScore.text = boardMain.gameConnect.LeaderBoardData[i].score.ToString();
                    leaderTopSlots[i].MyRank.text = boardMain.gameConnect.LeaderBoardData[i].rank;

                    leaderTopSlots[i].MyName.color = boardMain.MyColor;
                    leaderTopSlots[i].MyScore.color = boardMain.MyColor;
                    leaderTopSlots[i].MyRank.color = boardMain.MyColor;
                }
                else
                {
                    leaderTopSlots[i].MyName.text = boardMain.gameConnect.LeaderBoardData[i].name;
                    leaderTopSlots[i].MyScore.text = boardMain.gameConnect.LeaderBoardData[i].score.ToString();
                    leaderTopSlots[i].MyRank.text = boardMain.gameConnect.LeaderBoardData[i].rank;

                    leaderTopSlots[i].MyName.color = Color.white;
                    leaderTopSlots[i].MyScore.color = Color.white;
                    leaderTopSlots[i].MyRank.color = Color.white;
                }
            }
            else
            {
                leaderTopSlots[i].MyName.text = "";
                leaderTopSlots[i].MyScore.text = "";
                leaderTopSlots[i].MyRank.text = "";

                leaderTopSlots[i].MyName.color = Color.white;
                leaderTopSlots[i].MyScore.color = Color.white;
                leaderTopSlots[i].MyRank.color = Color.white;
            }
        }
    }

    void UpdateBottomSlots()
    {
        // 0-based index of the player's entry. For example, MyPosition 3 with count 4 gives index
        // 2: slots 0 to 3 show entries 0 to 3, and slot 4 is cleared because 4 is not below 4.
        int MyNom = boardMain.MyPosition - 1;

        //slot1
        if (boardMain.Found && (MyNom - 2) >= 0)
        {
            leaderBottomSlots[0].MyName.text = boardMain.gameConnect.LeaderBoardData[MyNom - 2].name;
            leaderBottomSlots[0].MyPos.text = boardMain.gameConnect.LeaderBoardData[MyNom - 2].pos.ToString();
            leaderBottomSlots[0].MyScore.text = boardMain.gameConnect.LeaderBoardData[MyNom - 2].score.ToString();
            leaderBottomSlots[0].MyRank.text = boardMain.gameConnect.LeaderBoardData[MyNom - 2].rank;
        }
        else
        {
            CleanSlot(0);
        }

        //slot2
        if (boardMain.Found && (MyNom - 1) >= 0)
        {
            leaderBottomSlots[1].MyName.text = boardMain.gameConnect.LeaderBoardData[MyNom - 1].name;
            leaderBottomSlots[1].MyPos.text = boardMain.gameConnect.LeaderBoardData[MyNom - 1].pos.ToString();
            leaderBottomSlots[1].MyScore.text = boardMain.gameConnect.LeaderBoardData[MyNom - 1].score.ToString();
            leaderBottomSlots[1].MyRank.text = boardMain.gameConnect.LeaderBoardData[MyNom - 1].rank;
        }
        else
        {
            CleanSlot(1);
        }

        //slot3
        if (boardMain.Found)
        {
            leaderBottomSlots[2].MyName.text = boardMain.gameConnect.LeaderBoardData[MyNom].name;
            leaderBottomSlots[2].MyPos.text = boardMain.gameConnect.LeaderBoardData[MyNom].pos.ToString();
            leaderBottomSlots[2].MyScore.text = boardMain.gameConnect.LeaderBoardData[MyNom].score.ToString();
            leaderBottomSlots[2].MyRank.text = boardMain.gameConnect.LeaderBoardData[MyNom].rank;
        }
        else
        {
            CleanSlot(2);
        }

        //slot4
        if (boardMain.Found && (MyNom + 1) < boardMain.count)
        {
            leaderBottomSlots[3].MyName.text = boardMain.gameConnect.LeaderBoardData[MyNom + 1].name;
            leaderBottomSlots[3].MyPos.text = boardMain.gameConnect.LeaderBoardData[MyNom + 1].pos.ToString();
            leaderBottomSlots[3].MyScore.text = boardMain.gameConnect.LeaderBoardData[MyNom + 1].score.ToString();
            leaderBottomSlots[3].MyRank.text = boardMain.gameConnect.LeaderBoardData[MyNom + 1].rank;
        }
        else
        {
            CleanSlot(3);
        }

        //slot5
        if (boardMain.Found && (MyNom + 2) < boardMain.count)
        {
            leaderBottomSlots[4].MyName.text = boardMain.gameConnect.LeaderBoardData[MyNom + 2].name;
            leaderBottomSlots[4].MyPos.text = boardMain.gameConnect.LeaderBoardData[MyNom + 2].pos.ToString();
            leaderBottomSlots[4].MyScore.text = boardMain.gameConnect.LeaderBoardData[MyNom + 2].score.ToString();
            leaderBottomSlots[4].MyRank.text = boardMain.gameConnect.LeaderBoardData[MyNom + 2].rank;
        }
        else
        {
            CleanSlot(4);
        }
    }

    void CleanSlot(int nom)
    {
        // Skips the clear when the array has no entry at nom or that entry is null.
        if (leaderBottomSlots.Length > nom)
        {
            if (leaderBottomSlots[nom] != null)
            {
                leaderBottomSlots[nom].MyName.text = "";
                leaderBottomSlots[nom].MyPos.text = "";
                leaderBottomSlots[nom].MyScore.text = "";
                leaderBottomSlots[nom].MyRank.text = "";
            }
        }
    }
}
