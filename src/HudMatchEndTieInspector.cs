/*
 * Acts as the tie-screen model: it exposes inspector-set ether and image data through
 * IHudMatchEnd, hides the loading canvas on Awake, and on Continue shows that canvas and switches
 * to the menu screens. Editing values in the inspector sets redraw.
 */
using System;
using UnityEngine.iOS;
using UnityEngine.UI;
using UnityEngine;

public class HudMatchEndTieInspector : MonoBehaviour, IHudMatchEnd
{
    int _coinText;
    [Range(0,9999)]
    public int _etherText;
    public EndMatchImage[] _endMatchImages;
    public GameObject loadingCanvas;

    void Awake()
    {
        loadingCanvas.SetActive(false);
    }    

    public void Continue()
    {
        loadingCanvas.SetActive(true);
        ScreenManager.StartChangeToScreenGroup(GameScreenGroup.MenuScreens);
    }

    public void RewardPlayer()
    {
    }

    public int coinText
    {
        get{return _coinText;}
    }
    public int etherText
    {
        get{return _etherText;}
    }
    public EndMatchImage[] endMatchImages
    {
        get{return _endMatchImages;}
    }
    public bool redraw
    {
        get;
        set;
    }

    void OnValidate()
    {
        redraw = true;
    }
}
