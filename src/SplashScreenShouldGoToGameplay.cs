/*
 * Integration test that loads the listed scenes and checks their order like
 * ScenesShouldLoadInOrder. In addition, it presses the BTN_GoToBattle button whenever MainMenu
 * loads.
 */
using System;
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.SceneManagement;

public class SplashScreenShouldGoToGameplay : MonoBehaviour {
    
    public string[] scenesToLoad;

    private int count = 0;

    private void Start() {
        SceneManager.LoadScene(scenesToLoad[count]);
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    
    private void OnDisable() {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
        Debug.LogFormat("Scene \"{0}\" loaded; mode = {1}", scene.name, mode);
        if (scene.name == scenesToLoad[count]) {
            count++;
            if (count == scenesToLoad.Length) {
                IntegrationTest.Pass(gameObject);
            }
        } else {
            IntegrationTest.Fail(gameObject, String.Format("Expected level \"{0}\", but \"{1}\" loaded {2} instead.", scenesToLoad[count], scene.name, mode));
        }

        // This runs after the order check, so the button is pressed even after a mismatch or a
        // pass.
        if (scene.name == "MainMenu") {
            // Find returns null if no active object has this name, so MainMenu must contain an
            // active button with it.
            Button b = GameObject.Find("BTN_GoToBattle").GetComponent<Button>();
            b.onClick.Invoke();
        }
        
    }
}
