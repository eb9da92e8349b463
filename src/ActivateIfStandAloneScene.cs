using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// Turns on all direct children only when exactly one scene is loaded, so the scene can run on its
/// own.
/// </summary>
public class ActivateIfStandAloneScene : MonoBehaviour {
  // Start is called before the first frame update
  void Start() {
    if (SceneManager.sceneCount == 1) {
      for (int i = 0; i < transform.childCount; i++) {
        transform.GetChild(i).gameObject.SetActive(true);
      }
    }
  }
}
