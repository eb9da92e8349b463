/*
 * Describes one timed UI entry: a group of objects switched on after secondsToWaitBeforeActivation
 * and, when mustTurnOffAfterTime is set, switched off again at realTurnOffTime, which the V2
 * end-match screens fill in before animating.
 */
using UnityEngine;
using UnityEngine.UI;

[System.Serializable]
public struct AnimatedAndTimedElement
{
    [HideInInspector]
    public bool isCompleted;
    [HideInInspector]
    public bool isAlreadyActive;
    public float secondsToWaitBeforeActivation;
    public bool mustTurnOffAfterTime;
    public float turnOffTime;
    [HideInInspector]
    public float realTurnOffTime;
    public GameObject[] relatedGameobjects;

    public void SwitchRelatedObjects(bool enable)
    {
        for(int i = 0; i < relatedGameobjects.Length; ++i)
        {
            relatedGameobjects[i].SetActive(enable);
        }
    }
}
