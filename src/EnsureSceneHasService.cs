/*
 * On Awake, instantiates as its own children the prefabs of every entry whose service
 * ServiceLocator reports as needed. It then destroys itself if nothing was created, or otherwise
 * appends the active scene name to its own name.
 */
using UnityEngine;
using Object = UnityEngine.Object;

public class EnsureSceneHasService : MonoBehaviour
{
    public Entry[] entries;
    public bool doNotDestroyOnLoad = true;

    [System.Serializable]
    public class Entry
    {
        public string serviceName;
        public GameObject[] prefabs;
    }

    void Awake()
    {
        // This runs before any instancing, so the created children persist across scene loads
        // together with this object.
        if (doNotDestroyOnLoad)
        {
            DontDestroyOnLoad(gameObject);
        }
        int instanceCount = 0;

        for (int i=0;i<entries.Length;++i)
        {
            if (  ! ServiceLocator.Needs(entries[i].serviceName)) continue;

            for (int j=0;j<entries[i].prefabs.Length;++j)
            {
                Instantiate(entries[i].prefabs[j], transform);
                instanceCount++;
            }
        }
        if (instanceCount == 0)
        {
            Destroy(gameObject);
        }
        else
        {
            name = $"{name} - <<{SceneManagerHelper.ActiveSceneName}>>";
        }
    }
}
