// Stand-in for PUN classic's SceneManagerHelper: the active scene's name.
using UnityEngine.SceneManagement;

public static class SceneManagerHelper
{
    public static string ActiveSceneName
    {
        get { return SceneManager.GetActiveScene().name; }
    }
}
