/*
 * Loading screen that waits a second, loads SceneName asynchronously with activation held back,
 * and then lets it activate.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class LoadPage : MonoBehaviour
{
    public TextScrumble textScrumble;
    public string SceneName;
    public Text m_Text;

    private void Start()
    {
        StartCoroutine(LoadGame());
    }

    IEnumerator LoadGame()
    {                      
        yield return new WaitForSeconds(1.0f);
        yield return null;

        AsyncOperation LoadScene = SceneManager.LoadSceneAsync(SceneName);
        LoadScene.allowSceneActivation = false;

        Debug.Log("Pro :" + LoadScene.progress);
        while (!LoadScene.isDone)
        {
            // Unity holds progress at 0.9 while activation is blocked, so reaching it means
            // loading is done. isDone turns true only after activation is allowed, so the loop
            // keeps yielding until the switch.
            if(LoadScene.progress >= 0.9f)
            {
                textScrumble.Stop = true;
                textScrumble.AnimText.text = "LOADING";
                LoadScene.allowSceneActivation = true;
            }
            yield return null;
        }
    }    
}
