/*
 * Sizes this RectTransform once to fit a laid-out list. After 0.05 s it disables any
 * GridLayoutGroup on dif, so child positions stop changing. It then sets the bottom offset from
 * the last child's position. dif must have at least one child.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class VerticalSnapContentFitter : MonoBehaviour
{
    RectTransform content;
    public RectTransform mainCanvas;
    public RectTransform dif;
    public float extraSpace;
    public float estimatedSize;
    float mainBarHeight = 100;
    float lastPosition;

    void Start()
    {
        content = GetComponent<RectTransform>();
        StartCoroutine(contentSize());
    }

    IEnumerator contentSize()
    {
        yield return new WaitForSeconds(0.05f);
        if (dif.GetComponent<GridLayoutGroup>() != null)
            dif.GetComponent<GridLayoutGroup>().enabled = false;
        RectTransform lastChild = dif.transform.GetChild(dif.transform.childCount - 1).GetComponent<RectTransform>();

        // Bottom offset is the last child's local y, minus extraSpace, the fixed 100 bar height,
        // half the child's height and dif's absolute anchored y, plus the canvas height. For
        // example, y -900, extra 20, height 200, dif y 0 and canvas 1920 give 800.
        estimatedSize = lastChild.localPosition.y - extraSpace - mainBarHeight - lastChild.rect.height / 2 - Mathf.Abs(dif.anchoredPosition.y) + mainCanvas.sizeDelta.y;
        content.offsetMin = new Vector2(0, estimatedSize);
    }
}
