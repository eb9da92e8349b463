/*
 * Loads the scene whose name is set in sceneName, replacing the current scene.
 */
using UnityEngine;
using UnityEngine.SceneManagement;

public class ChangeToScene : MonoBehaviour
{
    public string sceneName;

    public void changeToScene()
    {
        SceneManager.LoadScene(sceneName);
    }
}
