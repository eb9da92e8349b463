/*
 * Integration test that loads the first listed scene, then checks each sceneLoaded event against
 * the next expected name. It passes after the last name and fails on any mismatch.
 */
using System;
using UnityEngine;
using UnityEngine.SceneManagement;

public class ScenesShouldLoadInOrder : MonoBehaviour {
    
    public string[] scenesToLoad;

    private int count = 0;

    private void Start() {
        // Only the first scene is loaded here, so the scenes themselves must load the ones after
        // it.
        SceneManager.LoadScene(scenesToLoad[count]);
        // Subscribing after LoadScene still catches the first load, because LoadScene finishes on
        // a later frame.
        SceneManager.sceneLoaded += OnLevelFinishedLoading;
    }
    
    private void OnDisable() {
        SceneManager.sceneLoaded -= OnLevelFinishedLoading;
    }
    
    private void OnLevelFinishedLoading(Scene scene, LoadSceneMode mode) {
        Debug.LogFormat("Scene \"{0}\" loaded; mode = {1}", scene.name, mode);
        if (scene.name == scenesToLoad[count]) {
            count++;
            // For example, with three names the test passes on the third matching load.
            if (count == scenesToLoad.Length) {
                IntegrationTest.Pass(gameObject);
            }
        } else {
            IntegrationTest.Fail(gameObject, String.Format("Expected level \"{0}\", but \"{1}\" loaded {2} instead.", scenesToLoad[count], scene.name, mode));
        }
    }
}
