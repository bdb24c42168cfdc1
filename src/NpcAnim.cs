/*
 * Animates and moves NPCs through a NavMeshAgent, Animator and per-point animations, with the
 * logic chosen each frame by the NPC's GameId name. The bartender only turns to face forward while
 * talking. The mentor either talks, stands at TablePoint, or walks in turn from one of its own
 * Points to the next. The random hacker claims a free Local_Point from a shared or private list,
 * walks there, plays that point's animation, and picks a new point after a random delay.
 * MyAnimState selects the behaviour through CharacterAnimStates. FindPoint records whether a
 * target is already chosen, and the Ocupied field on each point keeps two NPCs from claiming the
 * same one.
 */
using UnityEngine;
using UnityEngine.AI;

public class NpcAnim : MonoBehaviour
{
    public enum AnimState
    {
        None,
        StandLook,
        WalkToPoint,
        Talk,
        FindPointAndWalk,
    }

    /// <summary>
    /// Member names are passed to the Animator as bool parameter names through ToString, so
    /// renaming a member also changes the parameter it drives.
    /// </summary>
    public enum AnimName
    {
        None,
        typing,
        typingLow,
        sit,
        StandGlass,
    }

    public Locations locations;
    public GameId MyGameId;
    public NavMeshAgent MyAjent;
    public Animator animator;
    public Transform RightHandBone;
    public GameObject Glass;
    bool LookAtTalk;

    public AnimState MyAnimState;
    public Transform TablePoint;
    Transform WalkToPoint;
    /// <summary>
    /// Points and PointAnimName are read in parallel: PointNomber indexes both, so index i of
    /// PointAnimName names the animation played at Points[i].
    /// </summary>
    public Transform[] Points;
    public string[] PointAnimName;
    public Local_Point[] MyPoints;
    public bool UseMyPoints;

    int PointNomber;
    bool FindPoint;

    /// <summary>
    /// The first re-pick comes once Time.time passes 30, because Timer starts at 0. Later delays
    /// are drawn in RandomHackerLogic.
    /// </summary>
    float Interval = 30;
    float Timer;

    public bool MentorRandomWalk;

    [Header("My Data")]
    public Sprite MyFace;
    public string MyName;

    //for random walk;
    public Local_Point MyLocal_Point;
    public bool IsSiting;
    /// <summary>
    /// The position the NPC stood at before sitting, used by GetUp to step back off the seat.
    /// </summary>
    Vector3 Exit;

    void Update()
    {
        if (MyGameId.MyName == GameId.NpcName.BarTender)
        {
            BarTenderLogic();
        }

        if (MyGameId.MyName == GameId.NpcName.Mentor)
        {
            MentorLogic();
        }

        if (MyGameId.MyName == GameId.NpcName.RandomHacker)
        {
            RandomHackerLogic();
        }
    }

    #region TalkAnim
    public void OnStartTalk()
    {
        animator.SetBool("Talk", true);
        LookAtTalk = true;
    }

    public void OnEndTalk()
    {
        animator.SetBool("Talk", false);
        LookAtTalk = false;
    }
    #endregion

    #region PointAnim
    public void OnPointAnim()
    {
        // PointNomber is set by FindNextPoints or FindRandomPoints, so this plays the animation of
        // the point chosen last.
        animator.SetBool(PointAnimName[PointNomber], true);
    }

    public void OnEndPointAnim()
    {
        animator.SetBool(PointAnimName[PointNomber], false);
    }
    #endregion

    #region LobyBar 
    void BarTenderLogic()
    {
        if (MyGameId.MyName == GameId.NpcName.BarTender)
        {

            if (LookAtTalk)
            {
                transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 1 * Time.deltaTime);
            }
        }
    }
    #endregion

    #region MentoreAnim
    void MentorLogic()
    {
        // Feeds the agent's current speed to the Animator so it can blend between idle and
        // walking.
        animator.SetFloat("speed", MyAjent.velocity.magnitude);

        if (LookAtTalk)
        {
            MyAnimState = AnimState.Talk;
        }       
        else
        {
            // The mentor waits at its table when no mission is running or once the current mission
            // has succeeded, and walks its points only while a mission is still open.
            if (Game.instance.npcTalk.InMission == false || (Game.instance.npcTalk.InMission == true && Game.instance.npcTalk.Succeed == true))
            {
                MyAnimState = AnimState.StandLook;
            }        
            else
            {
                MyAnimState = AnimState.WalkToPoint;
            }
        }

        CharacterAnimStates();
    }
    #endregion

    #region RandomHacker Logic
    void RandomHackerLogic()
    {
        animator.SetFloat("speed", MyAjent.velocity.magnitude);

        if (LookAtTalk)
        {
            MyAnimState = AnimState.Talk;
        }
        else
        {
            MyAnimState = AnimState.FindPointAndWalk;

            if (FindPoint)
            {
                // Clearing FindPoint after the wait makes FindNextPointAndWalk release the current
                // point and draw a new one. The int Random.Range overload returns 60 to 119, so
                // each later wait lasts one to two minutes.
                if (Time.time - Timer > Interval)
                {
                    Timer = Time.time;
                    Interval = Random.Range(60, 120);
                    FindPoint = false;
                }
            }
        }
        CharacterAnimStates();
    }
    #endregion

    #region AnimStates
    void CharacterAnimStates()
    {
        if (MyAnimState == AnimState.StandLook)
        {
            StandAndLook();
        }

        if (MyAnimState == AnimState.WalkToPoint)
        {
            WalkToNextPoint();
        }

        if (MyAnimState == AnimState.Talk)
        {
            InTalking();
        }

        if (MyAnimState == AnimState.FindPointAndWalk)
        {
            FindNextPointAndWalk();
        }

        // Runs after every state so the glass follows the hand, or is hidden, whatever state was
        // chosen.
        LinkObjectByAnim();
    }

    void FindNextPointAndWalk()
    {
        if (FindPoint == false)
        {
            // A seated NPC first slides back to Exit through GetUp, and only draws a new point on
            // a later frame once IsSiting is cleared.
            if (IsSiting)
            {
                GetUp();
            }
            else
            {
                if (UseMyPoints == false)
                {
                    FindPointFromList();
                }
                else
                {
                    FindPointFromMyList();
                }
            }
        }
        else
        {
            // Arrival is judged within 1 unit of the point. Until then WalkingToPoint keeps the
            // agent on and checks that the claim still holds.
            if (MyLocal_Point.point != null && TargetLessThanDistance(MyLocal_Point.point.position, 1))
            {
                ApplyAnimInPoint();
            }
            else
            {
                WalkingToPoint();
            }
        }
    }

    void WalkToNextPoint()
    {
        if (FindPoint == false)
        {
            if (MentorRandomWalk == false)
            {
            
                // The default walk visits Points in array order, wrapping around. With
                // MentorRandomWalk set, it jumps to a random entry instead.
                WalkToPoint = FindNextPoints();
            }
            else
            {
                WalkToPoint = FindRandomPoints();
            }

                
            // A new destination is set only when a point was found. If none is, FindPoint stays
            // false and the search repeats next frame.
            if (WalkToPoint != null)
            {
                MyAjent.enabled = true;
                MyAjent.destination = WalkToPoint.position;
                FindPoint = true;
            }
        }

        if (WalkToPoint != null && TargetLessThanDistance(WalkToPoint.position, 1))
        {
            OnPointAnim();
            transform.rotation = Quaternion.Lerp(transform.rotation, WalkToPoint.rotation, 1 * Time.deltaTime);
        }
        else
        {
            OnEndPointAnim();
        }
    }

    void StandAndLook()
    {
        MyAjent.enabled = true;
        // The destination is set every frame, so the mentor walks back to TablePoint from wherever
        // it is and then turns to face forward.
        MyAjent.destination = TablePoint.position;
        if (TargetLessThanDistance(TablePoint.position, 1))
        {
            transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.identity, 1 * Time.deltaTime);
        }
        OnEndPointAnim();
        // Setting FindPoint here stops WalkToNextPoint from choosing a new point in the same frame
        // the state switches.
        FindPoint = true;
    }

    void InTalking()
    {
        MyAjent.enabled = true;
        // Setting the destination to its own position stops the agent in place for the
        // conversation.
        MyAjent.destination = transform.position;

        if (IsSiting == false)
        {
            RotateToVector(Game.instance.PlayerPos.position, 1);
            OnEndPointAnim();
            // Clearing FindPoint makes the next walking state choose a new point once the talk
            // ends.
            FindPoint = false;
        }
        SetAnimation(AnimName.StandGlass.ToString(), false);
    }
    #endregion

    #region SetAnimation
    void SetAnimation(string name, bool setBool)
    {
        animator.SetBool(name, setBool);
    }
    #endregion

    #region RandomWalkLogic
    void GetUp()
    {
        if (MyLocal_Point.Anim != AnimName.None)
        { 
            SetAnimation(MyLocal_Point.Anim.ToString(), false); 
        }

        // Lerp moves a share of the remaining distance each frame, so the NPC eases toward Exit,
        // and the 0.2 threshold lets it finish in finite time.
        transform.position = Vector3.Lerp(transform.position, Exit, 3 * Time.deltaTime);

        if (TargetLessThanDistance(Exit, 0.2f))
        {
            IsSiting = false;
        }
    }

    void WalkingToPoint()
    {
        if (MyLocal_Point.Anim != AnimName.None)
        {
            SetAnimation(MyLocal_Point.Anim.ToString(), false);
        }
             
        MyAjent.enabled = true;

        // If another NPC's claim has overwritten this point's Ocupied field, the target is dropped
        // so a new point is drawn.
        if ((UseMyPoints ? MyPoints[MyLocal_Point.Index] : locations.Points[MyLocal_Point.Index]).Ocupied != gameObject)
        {
            FindPoint = false;
        }
    }

    void ApplyAnimInPoint()
    {
        if (MyLocal_Point.Anim == AnimName.sit)
        {
            // Exit is recorded only on the first frame of sitting, so later frames cannot
            // overwrite it with a partly moved position.
            if (IsSiting == false)
            {
                Exit = transform.position;
                IsSiting = true;

            }
            // The agent is turned off here because an enabled NavMeshAgent would keep pulling the
            // transform back while it is moved onto the seat directly.
            MyAjent.enabled = false;
            transform.position = Vector3.Lerp(transform.position, MyLocal_Point.point.position, 3 * Time.deltaTime);
            if (MyLocal_Point.Anim != AnimName.None) { SetAnimation(MyLocal_Point.Anim.ToString(), true); }
            if (Glass != null) { Glass.SetActive(false); }
        }
        else if (MyLocal_Point.Anim == AnimName.StandGlass)
        {
            IsSiting = false;
            MyAjent.enabled = true;
            SetAnimation(MyLocal_Point.Anim.ToString(), true);           
        }
        else
        {
            IsSiting = false;
            MyAjent.enabled = true;

            if (MyLocal_Point.Anim != AnimName.None)
            {
                SetAnimation(MyLocal_Point.Anim.ToString(), true);
            }
        }
        // Every point animation ends by easing the NPC toward the point's own facing.
        transform.rotation = Quaternion.Lerp(transform.rotation, MyLocal_Point.point.rotation, 2 * Time.deltaTime);
    }

    void LinkObjectByAnim()
    {
        if (MyLocal_Point.Anim == AnimName.StandGlass)
        {
            if (Glass != null && RightHandBone != null)
            {
                // The glass is repositioned every frame to the hand bone, so it follows the
                // animation without being parented to it.
                Glass.SetActive(true);
                Glass.transform.position = RightHandBone.transform.position;
                Glass.transform.rotation = RightHandBone.transform.rotation;
            }
            else if (Glass != null)
            {
                Glass.SetActive(false);
            }
        }
        else
        {
            if (Glass != null)
            {
                Glass.SetActive(false);
            }
        }
    }

    void FindPointFromMyList()
    {
        MyAjent.enabled = true;
        // The current claim is released before drawing, unlike FindPointFromList, which releases a
        // claim only if it still belongs to this NPC.
        MyPoints[MyLocal_Point.Index].Ocupied = null;

        if (MyLocal_Point.Anim != AnimName.None) { SetAnimation(MyLocal_Point.Anim.ToString(), false); }

        // A single random index is tried per frame. If it is taken, FindPoint stays false and
        // another index is drawn next frame.
        int p = Random.Range(0, MyPoints.Length);

        if (MyPoints[p].Ocupied == null)
        {
            MyLocal_Point = MyPoints[p];
            MyPoints[MyLocal_Point.Index].Ocupied = gameObject;
            MyAjent.destination = MyLocal_Point.point.position;

            FindPoint = true;
        }
    }

    void FindPointFromList()
    {
        MyAjent.enabled = true;
        // This is the same release-then-draw rule, applied to the shared list in locations. Only
        // this NPC's own claim is released, not one another NPC has made since.
        if (locations.Points[MyLocal_Point.Index].Ocupied == gameObject) locations.Points[MyLocal_Point.Index].Ocupied = null;

        if (MyLocal_Point.Anim != AnimName.None) { SetAnimation(MyLocal_Point.Anim.ToString(), false); }

        // The int overload excludes the upper bound, so p is always a valid index into the list.
        int p = Random.Range(0, locations.Points.Count);

        if (locations.Points[p].Ocupied == null)
        {
            MyLocal_Point = locations.Points[p];
            locations.Points[MyLocal_Point.Index].Ocupied = gameObject;
            MyAjent.destination = MyLocal_Point.point.position;

            FindPoint = true;
        }
    }
    #endregion    

    #region TaveringLogic 
    Transform FindRandomPoints()
    {
        Transform t = null;

        // Each index is compared with its own fresh random draw, so several indices can match, the
        // last match wins, and null is returned if none match.
        for (int i = 0; i < Points.Length; i++)
        {
            if (i == Random.Range(0, Points.Length))
            {
                if (Points[i] != null)
                {
                    t = Points[i];
                    PointNomber = i;
                }
            }
        }
        return t;
    }

    Transform FindNextPoints()
    {
        Transform t = null;

        // With no current target, the walk starts at Points[0]. Otherwise the loop finds the
        // current target and takes the entry after it. With three points, being at Points[2] wraps
        // to Points[0].
        if (WalkToPoint == null && Points[0] != null)
        {
            t = Points[0];
            PointNomber = 0;
        }
        else
        {
            for (int i = 0; i < Points.Length; i++)
            {
                if (WalkToPoint != null && Points[i] == WalkToPoint && Points[i] != null)
                {
                    if (i + 1 == Points.Length)
                    {
                        t = Points[0];
                        PointNomber = 0;
                    }
                    else
                    {
                        t = Points[i + 1];
                        PointNomber = i + 1;
                    }
                }
            }
        }        
        return t;
    }
    #endregion

    #region Math
    void RotateToVector(Vector3 target, float speed)
    {
        // The target is lowered to the NPC's own height, so the turn only changes heading and
        // never tilts the body.
        Vector3 v = new Vector3(target.x, transform.position.y, target.z);

        transform.rotation = Quaternion.Lerp(transform.rotation, Quaternion.LookRotation(v - transform.position), speed * Time.deltaTime);
        
    }

    bool TargetLessThanDistance(Vector3 target, float DistanceFromTarget)
    {
        // Squared lengths avoid a square root. A distance of 1 compares sqrMagnitude with 1, and
        // 0.2 compares it with 0.04.
        if ((target - transform.position).sqrMagnitude < DistanceFromTarget * DistanceFromTarget)
        {
            return true;
        }
        return false;
    }
    #endregion
}
