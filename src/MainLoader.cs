/*
 * A loading screen that starts the background music and then loads the MainMenu scene
 * asynchronously in a coroutine. It shows the percentage read when the load starts and "Loading
 * Complete" once the operation reports done.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.Purchasing;
using UnityEngine.SceneManagement;
using UnityEngine.UI;

public class MainLoader : MonoBehaviour {
    public Text Text_Percent;

    private void Start() {
        ManagerSounds.PlayBackground("music");
        StartCoroutine(LoadYourAsyncScene());
    }

    private IEnumerator LoadYourAsyncScene() {
        AsyncOperation async = SceneManager.LoadSceneAsync("MainMenu");
        int scaledPerc = (int) (async.progress * 100);
        Text_Percent.text = scaledPerc + "%";
        // Scene activation is allowed right away, so the new scene switches in as soon as loading
        // finishes.
        async.allowSceneActivation = true;
        while (!async.isDone) {
            yield return null;
        }
        Text_Percent.text = "Loading Complete";
    }
}
