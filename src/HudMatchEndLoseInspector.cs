using UnityEngine;

// This class is our connection to the real world. It will store raw data, and make it available
// to the components. It keeps the MVC structure cleaner. Most frequently, the Start() methods of 
// other scripts request the data from here while the Update() and LateUpdate() methods modify the 
// data here.
public class HudMatchEndLoseInspector : MonoBehaviour, IHudMatchEnd {

    PostGameReward gameReward = new PostGameReward();
    int _coinText;
    int _etherText;
    public EndMatchImage[] _endMatchImages;
    int lastReward;
    public GameObject loadingCanvas;
	
	void Awake() {
        // The loading overlay stays hidden until Continue starts the scene change.
        loadingCanvas.SetActive(false);
    }

    public void Continue() {
        loadingCanvas.SetActive(true);
        ScreenManager.StartChangeToScreenGroup(GameScreenGroup.MenuScreens);
    }

    /// <summary>
    /// Depends on etherText having been read first, since only that getter sets lastReward.
    /// lastReward is zeroed, so a repeated call passes 0.
    /// </summary>
    public void RewardPlayer(){
        gameReward.UpdateRewards(0, lastReward);
        lastReward = 0;
    }

    public int coinText
    {
        get { return _coinText; }
    }

    public int etherText {
        get {
            // Reading this sets lastReward to -10, or to 0 without a simulation, and returns its
            // negation, so 10 or 0.
            lastReward = -10;
            if (ServiceLocator.simulation == null) {
                lastReward = 0;
            }
            return -lastReward;
        }
    }

    public EndMatchImage[] endMatchImages {
        get { return _endMatchImages; }
    }
    
    // Redraw the HUD; used for pause
    public bool redraw { get; set; }
    
    // Force the UI to redraw when a value changes in the inspector.
    void OnValidate()
    {
        // Any inspector edit marks the HUD for redraw.
        redraw = true;
    }
}
