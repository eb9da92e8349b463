/*
 * Each enable sets the vertical scrollbar to 1, the top end for a bottom-to-top scrollbar.
 */
using UnityEngine;
using UnityEngine.UI;

public class ScrollViewStartAtTop : MonoBehaviour
{
    private void OnEnable()
    {
        GetComponent<ScrollRect>().verticalScrollbar.value = 1;
    }
}
