/*
 * Talks to a local HTTP service that runs challenge containers and shows the results on the
 * in-game screen. At Start it fetches the browser address into dataUrl and the challenge list into
 * MyChallengeList. UpdateScreenMissionData then puts one challenge on ChallengeOnScreen.
 * StartMission posts a start action; on success, PostReady polls every 5 s until the service
 * reports ready or 420 s pass, and only a ready state lets CloseMessege slide the views.
 * ConfirmSubmite posts the typed answer, and Check turns the returned status into text and NPC
 * success.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.Networking;


public class WebConection : MonoBehaviour
{
    public enum Actions
    {
        None,
        Start,
        Stop,
        Submission,
        Ready
        
    }
    public Menu menu;
    public NpcTalk npcTalk;

    /// <summary>
    /// This request uses its own full address, while the others join BaseUrl with a path.
    /// </summary>
    string GetUrlFrom = "http://localhost:8080/api/docker/kali-url";
    string BaseUrl = "http://localhost:8080/";
    public string AllChallenges;
    public RoomsMission roomsMission;

    

    [Header("windows on browser")]
    public ChallengeButton ChallengeOnScreen;
    public GameObject OpenChallenegeMessege;
    public SlideInOut[] Sliders;

    [Space (5)]
    public Text ResultText;

    [Header("Post States")]
    public Actions MyPosteType;
    public bool IsStart;
    public bool IsReady;
    public bool IsStop;
    public GameObject LoadingIcon;

    [Space (5)]
    public InputField InputSubmission;
    public int TempChallengeId;
    
    [Header("challenges data list")]
    public string challengesFromJson;
    /// <summary>
    /// Filled by GetChalenges; UpdateScreenMissionData and buildTextList read it by zero-based
    /// position.
    /// </summary>
    public challengeList MyChallengeList;

    [Header("url for browser")]
    public string UrlFromJason;
    public DataUrl dataUrl;

    [Header("post to url")]
    public string myPost;
    /// <summary>
    /// Shared by every action post. Each post sets action and id and serializes them in the same
    /// step, so a later post cannot alter a body already built.
    /// </summary>
    public DataAction myDataAction;
    public DataSubmission myDataSubmission;
    /// <summary>
    /// Holds the latest start, stop or ready reply. PostReady's timeout test also reads its success
    /// flag, which every success branch clears.
    /// </summary>
    public mydata myData;
    public SubmitResult submitResult;


    [Space(10)]
    [Header("Urls")]
    public string ChallengesUrl;

    public string StartUrl;
    public string StopUrl;
    public string AttemptsUrl; // puts the dataSubmission in this url
    /// <summary>
    /// Time.time of the last successful start, the base of PostReady's 420 s limit.
    /// </summary>
    public float StartTimer;

    private void Start()
    {
        // StartCoroutine returns at the request's first yield, so the SetBrowser call just below
        // runs before this reply can arrive.
        StartCoroutine(GetUrl(GetUrlFrom));//set url first since getting challenges data 
        //is getting iframe url
        SetBrowser();
        UpdateChallenges();
    }

    public void SetBrowser()
    {
        if(dataUrl.success == true)
        {
            
        }
        else
        {
            Debug.Log("data url not getting url");
        }
    }



    //my challenges for each room
    public void UpdateChallenges()
    {
        StartCoroutine(UpdateAll());
    }

    /// <summary>
    /// Waits a fixed 1 s rather than for the list request, then calls SetBrowser whatever that
    /// request's progress.
    /// </summary>
    IEnumerator UpdateAll()
    {
        StartCoroutine(GetChalenges(BaseUrl + ChallengesUrl));
        yield return new WaitForSeconds(1);
        SetBrowser();
    }


    // gets url from kali and transfer url to computer system
    IEnumerator GetUrl(string url)
    {

        UnityWebRequest www = UnityWebRequest.Get(url);

        yield return www.SendWebRequest();

        // Transport failures and HTTP error codes are only logged, and dataUrl keeps its previous
        // value.
        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            
            UrlFromJason = www.downloadHandler.text;
            dataUrl = JsonUtility.FromJson<DataUrl>(UrlFromJason);
            
        }
    }

    //gets challenges data
    IEnumerator GetChalenges(string url)
    {

        UnityWebRequest www = UnityWebRequest.Get(url);

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            //get responce string from www.downloadHandler.text
            challengesFromJson = www.downloadHandler.text;
            if (challengesFromJson != null)
            {
                // FromJson returns a challengeList for any text it can parse, so this test holds
                // whenever parsing succeeds. Malformed JSON throws and ends the coroutine. The
                // text is parsed a second time for the assignment.
                if (JsonUtility.FromJson<challengeList>(challengesFromJson).GetType() == MyChallengeList.GetType())
                {
                    MyChallengeList = JsonUtility.FromJson<challengeList>(challengesFromJson);
                }
            }
            
        }
    }

    /// <summary>
    /// Builds one line per challenge as name, two spaces, id and a newline: name A with id 3 gives
    /// "A  3". No list or zero entries give an empty string.
    /// </summary>
    string buildTextList()
    {
        string s = "";
        if (MyChallengeList != null && MyChallengeList.data.Length > 0)
        {
            for (int i = 0; i < MyChallengeList.data.Length; i++)
            {
                s = s + MyChallengeList.data[i].name + "  " + MyChallengeList.data[i].id + "\n";

            }
        }
        return s;
    }

    //shows the challenge selected on he screen page in the game
    public void UpdateScreenMissionData(int missionNom)
    {
        // An index at or past the list length leaves the previously shown challenge. The index is
        // a list position, not a challenge id.
        if (MyChallengeList.data.Length > 0 && MyChallengeList.data.Length > missionNom)
        {
            ChallengeOnScreen.ChallengeName.text =   MyChallengeList.data[missionNom].name;
            ChallengeOnScreen.Id = MyChallengeList.data[missionNom].id;
        }

        
    }


    public void StartMission()
    {
        // MyPosteType records the kind of post last started; Check only interprets a result when
        // it is Submission.
        MyPosteType = Actions.Start;
        
        // Start and stop share one endpoint and differ only by the action string in the body.
        StartCoroutine(PostStart(BaseUrl + "api/docker/challenge/action", "start",
            ChallengeOnScreen.Id, ChallengeOnScreen));
       
    }
    public void StopMission()
    {
        MyPosteType = Actions.Stop;

        StartCoroutine(PostStop(BaseUrl + "api/docker/challenge/action", "stop",
          ChallengeOnScreen.Id, ChallengeOnScreen));

    }

    public void ConfirmSubmite()
    {
        MyPosteType = Actions.Submission;
        // The answer is read from the input field at call time and sent with the id currently on
        // screen.
        StartCoroutine(PostSubmit( BaseUrl + AttemptsUrl, InputSubmission.text,
            ChallengeOnScreen.Id, ChallengeOnScreen));
    }

    IEnumerator PostStop(string url, string myAction, int id, ChallengeButton myChallenge)
    {
        
        myDataAction.action = myAction;
        myDataAction.challenge_id = id;


        myPost = JsonUtility.ToJson(myDataAction);

        byte[] data = System.Text.Encoding.UTF8.GetBytes(myPost);

        // The form only gives Post a request object. The raw upload handler set below replaces
        // that body with the JSON bytes.
        WWWForm form = new WWWForm();
        form.AddBinaryData("byte", data, "byte");

        UnityWebRequest www = UnityWebRequest.Post(url, form);
        www.SetRequestHeader("Content-Type", "application/json");

        www.uploadHandler = new UploadHandlerRaw(data);
        www.uploadHandler.contentType = "application / json";
        www.downloadHandler = new DownloadHandlerBuffer();

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            
        }
        else
        {
            

            Debug.Log(www.responseCode);
            Debug.Log(www.downloadHandler.text);
            // The reply text goes to the challenge's label before success is checked.
            myData = JsonUtility.FromJson<mydata>(www.downloadHandler.text);
            myChallenge.ResultText.text = myData.data;

            if (myData.success == true)
            {
                Debug.Log("stop challenge");
                // Clearing myData.success keeps this reply from counting later; PostReady's
                // timeout test depends on a false value.
                IsStop = true;
                myData.success = false;
                IsStart = true;
                IsReady = false;
                myData.data = "";

            }

        }
    }

    IEnumerator PostSubmit(string url, string submission, int id, ChallengeButton myChallenge)
    {
        myDataSubmission.submission = submission;
        myDataSubmission.challenge_id = id;


        myPost = JsonUtility.ToJson(myDataSubmission);

        byte[] data = System.Text.Encoding.UTF8.GetBytes(myPost);

        WWWForm form = new WWWForm();
        form.AddBinaryData("byte", data, "byte");

        UnityWebRequest www = UnityWebRequest.Post(url, form);
        www.SetRequestHeader("Content-Type", "application/json");

        www.uploadHandler = new UploadHandlerRaw(data);
        www.uploadHandler.contentType = "application / json";
        www.downloadHandler = new DownloadHandlerBuffer();

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            
        }
        else
        {
            Debug.Log(www.responseCode);
            Debug.Log(www.downloadHandler.text);
            // The status string goes both to the challenge's label and to CheckResult.
            submitResult = JsonUtility.FromJson<SubmitResult>(www.downloadHandler.text);
            myChallenge.ResultText.text = submitResult.data.status;
            CheckResult(submitResult.data.status);
            Debug.Log("submit");


        }

    }

    IEnumerator PostStart(string url, string myAction, int id, ChallengeButton myChallenge)
    {
        myDataAction.action = myAction;
        myDataAction.challenge_id = id;


        myPost = JsonUtility.ToJson(myDataAction);

        byte[] data = System.Text.Encoding.UTF8.GetBytes(myPost);

        WWWForm form = new WWWForm();
        form.AddBinaryData("byte", data, "byte");

        UnityWebRequest www = UnityWebRequest.Post(url, form);
        www.SetRequestHeader("Content-Type", "application/json");

        www.uploadHandler = new UploadHandlerRaw(data);
        www.uploadHandler.contentType = "application / json";
        www.downloadHandler = new DownloadHandlerBuffer();

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
            
        }
        else
        {
            

            Debug.Log(www.responseCode);
            Debug.Log(www.downloadHandler.text);
            myData = JsonUtility.FromJson<mydata>(www.downloadHandler.text);
            myChallenge.ResultText.text = myData.data ;

            // Only a successful start begins ready polling. Clearing success lets PostReady's
            // timeout condition apply.
            if (myData.success == true)
            {
                IsStart = true;
                IsReady = false;
                IsStop = false;
                myData.success = false;
                myData.data = "";
                PostLoadChallenge();
                Debug.Log("upload start!");
                // Set just after PostLoadChallenge starts, but PostReady first reads it after its
                // initial 5 s wait, so the limit counts from here.
                StartTimer = Time.time;

            }


        }
    }

    public void PostLoadChallenge()
    {
        StartCoroutine(PostReady(BaseUrl + "api/docker/challenge/ready", "start",
                     ChallengeOnScreen.Id, ChallengeOnScreen));
    }
    

    IEnumerator PostReady(string url, string myAction, int id, ChallengeButton myChallenge)
    {
       

       
        // Each pass shows the loading icon, waits 5 s, gives up if past the limit, and otherwise
        // posts a ready check with the same action and id.
        while (IsReady == false)
        {

            LoadingIcon.SetActive(true);
            yield return new WaitForSeconds(5);
            // Example: with StartTimer 100, a check at t=520 still posts, while one at t=525
            // aborts.
            if (Time.time - StartTimer > 420 && myData.success == false)
            {
                IsStart = false;
                LoadingIcon.SetActive(false);
                myData.data = "";
                // The abort leaves IsReady false, so CloseMessege keeps the message open and shows
                // this failure text.
                OpenChallenegeMessege.GetComponentInChildren<Text> ().text = "LOADING FAILED\n"+
               "Check Internet Connections, Operation Aborted";

                Debug.Log("load fail, start did not get success");
                yield break;

            }


            myDataAction.action = myAction;
            myDataAction.challenge_id = id;


            myPost = JsonUtility.ToJson(myDataAction);

            byte[] data = System.Text.Encoding.UTF8.GetBytes(myPost);

            WWWForm form = new WWWForm();
            form.AddBinaryData("byte", data, "byte");

            UnityWebRequest www = UnityWebRequest.Post(url, form);
            www.SetRequestHeader("Content-Type", "application/json");

            www.uploadHandler = new UploadHandlerRaw(data);
            www.uploadHandler.contentType = "application / json";
            www.downloadHandler = new DownloadHandlerBuffer();

            yield return www.SendWebRequest();

            if (www.isNetworkError || www.isHttpError)
            {
                Debug.Log(www.error);
            }
            else
            {

                Debug.Log("Status: " + www.responseCode + "  " + www.downloadHandler.text);
                myData = JsonUtility.FromJson<mydata>(www.downloadHandler.text);
                // A not-ready reply's text is shown too, and polling continues.
                myChallenge.ResultText.text = myData.data;

                if (myData.success == true)
                {
                    LoadingIcon.SetActive(false);
                    IsReady = true;
                    IsStart = false;

                    myData.success = false;
                    myData.data = "";
                    OpenChallenegeMessege.GetComponentInChildren<Text>().text = "START MISSION";
                }

                Debug.Log("upload start ready!");
                // Only a ready reply ends polling. A not-ready reply or a request error leads to
                // another poll 5 s later.
                if (IsReady) yield break;
            }


        }
      
    }
    
    void CheckResult(string result)
    {
        StartCoroutine(Check(result));
    }

    /// <summary>
    /// Only "correct", "incorrect" and "already_solved" set text; any other status still clears
    /// ResultText after 3 s. Each call runs its own 3 s clear, so a second result within 3 s is
    /// wiped when the first timer ends.
    /// </summary>
    IEnumerator Check(string result)
    {
        if (MyPosteType == Actions.Submission)
        {
            if (result == "correct")
            {
                ResultText.text = "You Solved it!";
                npcTalk.SetSucceedTrue();
            }
            else if (result == "incorrect")
            {
                ResultText.text = "Try again";
            }
            else if (result == "already_solved")
            {
                ResultText.text = "You already solved it";
                npcTalk.SetSucceedTrue();
            }
        }
        yield return new WaitForSeconds(3);
        ResultText.text = "";
    }





    /// <summary>
    /// Ignored until PostReady has reported ready; then it hides the message and moves every
    /// slider.
    /// </summary>
    public void CloseMessege()
    {
        if (IsReady == true)
        {
            OpenChallenegeMessege.SetActive(false);
            MoveSliders();
        }
        
    }

    public void ShowChallenegeMessege()
    {
        OpenChallenegeMessege.SetActive(true);
        // PostReady later replaces this text with "START MISSION" or the failure notice.
        OpenChallenegeMessege.GetComponentInChildren<Text>().text = "LOADING MISSION";
    }

    void MoveSliders()
    {
        for (int i = 0; i < Sliders.Length; i++)
        {
            Sliders[i].MoveSlideObject();
        }
    }

    

    /// <summary>
    /// Sends the action JSON with PUT and the default upload handler, and only logs the outcome.
    /// </summary>
    IEnumerator Put(string url, string myAction, int id)
    {
        myDataAction.action = myAction;
        myDataAction.challenge_id = id;

        

        myPost = JsonUtility.ToJson(myDataAction);

        UnityWebRequest www = UnityWebRequest.Put(url, myPost);
        www.SetRequestHeader("Content-Type", "application/json");

        yield return www.SendWebRequest();

        if (www.isNetworkError || www.isHttpError)
        {
            Debug.Log(www.error);
        }
        else
        {
            Debug.Log("All OK");
            Debug.Log("Status: " + www.responseCode + "  " + www.downloadHandler.text);
        }
    }

}
