/*
 * Acts as the win-screen model. coinText reports 10 when a simulation with a local player exists
 * and 0 otherwise, and remembers that value. RewardPlayer passes the remembered value, together
 * with gameReward.GetEtherRewardValue, to gameReward.UpdateRewards and then clears it. Continue
 * shows the loading canvas and switches to the menu screens.
 */
using UnityEngine.UI;
using UnityEngine;

public class HudMatchEndWinInspector : MonoBehaviour, IHudMatchEnd
{
    protected int _coinText;
    public EndMatchImage[] _endMatchImages;
    protected int lastReward;
    PostGameReward gameReward = new PostGameReward();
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
        // lastReward is set only by reading coinText, so calling this before any read passes 0,
        // and a second call passes 0 because it is cleared here.
        gameReward.UpdateRewards(Mathf.Abs(lastReward), gameReward.GetEtherRewardValue);
        lastReward = 0;
    }

    public virtual int coinText
    {
        get{
            if (ServiceLocator.simulation != null &&ServiceLocator.simulation.GetLocalPlayer() != null)
            {
                lastReward = 10;
            }
            else
            {
                lastReward = 0;
            }

            return lastReward;
        }
    }
    public virtual int etherText
    {
        get{return 10;}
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
