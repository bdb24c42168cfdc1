/*
 * Finds the local player in gameConnect.LeaderBoardData by comparing each entry's name with
 * gameConnect.gameData.name. It records the 1-based MyPosition, the list count and the Found flag,
 * fills the stat texts, then asks each LeaderBoard to redraw from these shared fields.
 * UpdateBoardTest runs the same search without the success checks or the stat texts.
 */
using UnityEngine;
using UnityEngine.UI;

public class LeaderBoardMain : MonoBehaviour
{
    public GameConnect gameConnect;

    public Color MyColor;

    public LeaderBoard[] leaderBoards;
    public Text StatRank; //stats
    public Text StatPosition;
    public Text StatScore;
    public Text StatCoin;


    /// <summary>
    /// Hidden from the inspector and not saved. Only a name match writes MyPosition, so it keeps
    /// its previous value when nothing matches.
    /// </summary>
    [System.NonSerialized] public int MyPosition;
    [System.NonSerialized] public int count;
    [Space(10)]
    public Sprite PasWideLight;
    public Sprite PasWideDark;

    public Sprite PasWideLightOpaque;
    public Sprite PasWideDarkOpaque;

    public Text consol;
    public bool Found;

    public void UpdateMyPosition()
    {
        Found = false;
        // Both fetches must have succeeded; otherwise nothing else runs and Found stays false.
        if (gameConnect.SucceseUserData && gameConnect.SuccessLeaderBoard)
        {
            count = gameConnect.LeaderBoardData.Count;

            // With an empty list, count becomes 0 but no board is redrawn.
            if (gameConnect.LeaderBoardData.Count > 0)
            {
                for (int i = 0; i < gameConnect.LeaderBoardData.Count; i++)
                {
                    // The !Found test keeps the first matching name when names repeat; the loop
                    // still scans to the end.
                    if (gameConnect.LeaderBoardData[i].name == gameConnect.gameData.name && !Found)
                    {
                        MyPosition = i + 1;
                        StatRank.text = gameConnect.LeaderBoardData[i].rank; //stats
                        StatPosition.text = gameConnect.LeaderBoardData[i].pos.ToString();
                        StatScore.text = gameConnect.LeaderBoardData[i].score.ToString();
                        // The coin text copies the score text.
                        StatCoin.text = StatScore.text;
                        consol.text = "my position list nomber: " + i;
                        Found = true;
                    }
                }

                for (int i = 0; i < leaderBoards.Length; i++)
                {
                    leaderBoards[i].UpdateMyBoard();
                    consol.text += "leader run update";
                }
            }
        }
    }

    public void UpdateBoardTest()
    {
        Found = false;
        count = gameConnect.LeaderBoardData.Count;
        for (int i = 0; i < gameConnect.LeaderBoardData.Count; i++)
        {
            if (gameConnect.LeaderBoardData[i].name == gameConnect.gameData.name && !Found)
            {
                MyPosition = i + 1;
                consol.text = "my position list nomber: " + i;
                Found = true;
            }
        }

        for (int i = 0; i < leaderBoards.Length; i++)
        {
            leaderBoards[i].UpdateMyBoard();
            consol.text += "leader run update";
        }
        Debug.Log("fake list is running");
    }
}

[System.Serializable]
public class LeaderSlot
{
    public Text MyName;
    public Text MyScore;
    public Text MyPos;
    public Text MyRank;
}
