using UnityEngine;

//Previene que los tutoriales se repitan cada loop
public class TutorialSave : MonoBehaviour
{
    int currentLoops = 0;
    int maxNumberOfLoops = 1;
    public TutorialSave()
    {
    }

    /// <summary>
    /// The first call only counts; from the second call on the object is disabled, so the tutorial
    /// shows once per object.
    /// </summary>
    public void LoopManager()
    {
        if (currentLoops >= maxNumberOfLoops)
            gameObject.SetActive(false);
        currentLoops++;
    }
}
