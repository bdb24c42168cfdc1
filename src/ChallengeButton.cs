/*
 * Holds the challenge label, id and result text that WebConection fills and reads.
 */
using UnityEngine;
using UnityEngine.UI;

public class ChallengeButton : MonoBehaviour
{
    public Text ChallengeName;
    public  int Id;
    public  Text ResultText;
}
