/*
 * When the attached Toggle changes value, flips every object in objectsToActivate between active
 * and inactive. It then moves this object to the end of its parent's children. Start also records
 * the object's world y position in startPosition.
 */
using UnityEngine.UI;
using UnityEngine;
using UnityEngine.EventSystems;

public class ToggleImages : MonoBehaviour
{
    Toggle toggleTest;
    public GameObject[] objectsToActivate;
    public ScrollRect scroll;
    public float startPosition;

    // Use this for initialization
    void Start()
    {
        startPosition = GetComponent<RectTransform>().position.y;
        toggleTest = this.gameObject.GetComponent<Toggle>();

        //add listener to call function when the toggle changes value
        toggleTest.onValueChanged.AddListener(delegate {
            tootleEventMethod();
        });
    }

    void tootleEventMethod()
    {
        int prueba = this.transform.parent.childCount;
        foreach (GameObject obj in objectsToActivate)
        {
            if (obj.activeSelf)
            {
                obj.SetActive(false);
            }
            else
            {
                obj.SetActive(true);
            }
        }

        // Passing childCount places this object last among its siblings, which in a UI layout
        // draws it above the others.
        this.transform.SetSiblingIndex(prueba);
    }
}
