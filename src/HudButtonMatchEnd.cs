/*
 * A match-end button whose role is picked by its serialized id and screen type. As a ShowAdButton
 * it checks every frame whether a rewarded video is ready and turns its interactability and
 * companion objects on or off to match. On press it asks the ad manager to play the ad, passing
 * itself as the callback. When a win-screen ad finishes, it doubles the shown gold and ether,
 * saves them and hides the listed objects. As a ContinueButton it sets up the lose ad, then calls
 * the model's Continue, so SetHudMatchEndModel must run before that press.
 */
using UnityEngine;
using UnityEngine.UI;
using UnityEngine.EventSystems;


// This class can take on multiple roles
public class HudButtonMatchEnd : HudMatchEndComponent, IPointerDownHandler, AdStatusCallback {
    public string Objectname;
    private IHudMatchEnd model;

	enum screen {Win, Lose, Tie};
	[SerializeField] screen typeOfScreen;


	enum ID{UnknownButton, ShowAdButton, ContinueButton};
    [SerializeField] ID id; 

    UnityEngine.UI.Button button;
    /// <summary>
    /// Starts as true so that the call with false from Awake for an ad button is not skipped by the
    /// equality check in SetInteractable.
    /// </summary>
    bool previousInteractable = true;

    public GameObject[] thingsToShowWhenVideoIsReady;
    public GameObject[] thingsToHideAfterVid;
	public HudMatchEndWinOutputV2 winOutPut;

    void Awake() {
        button = GetComponent<UnityEngine.UI.Button>();
        if (id == ID.ShowAdButton) {
            SetInteractable(false);
        }
    }

    void Update() {
        if (id == ID.ShowAdButton) {
            SetInteractable(ReadyToShowVideo());
        }
    }

    bool ReadyToShowVideo() {
        return ServiceLocator.HasAdManager() && ServiceLocator.adManager.isVideoReady();
    }

    void SetInteractable(bool newState) {
        // Changes are applied only when the state flips, so the per-frame call from Update does no
        // work while ad readiness stays the same.
        if (newState == previousInteractable) {
            return;
        }
        previousInteractable = newState;
        button.interactable = newState;
        // The companion objects follow the button's state, so they show only while a video can be
        // played.
        if (thingsToShowWhenVideoIsReady != null) {
            for (int i = 0; i < thingsToShowWhenVideoIsReady.Length; i++) {
                thingsToShowWhenVideoIsReady[i].SetActive(newState);
            }
        }
    }

    // Implementation of the abstract HudMatchEndComponent method.
    public override void SetHudMatchEndModel(IHudMatchEnd hudModel)
    {
        model = hudModel;
    }
	/// <summary>
	/// Same bookkeeping as the non-win continue branch below. Only once the tutorial is completed
	/// does it set the static MainMenuWatchLoseAd flag and report the match with false to the quest
	/// manager, if a quest manager exists.
	/// </summary>
	public void TryToShowAddIfAvailable() {
        if (ServiceLocator.SaveSystem.IsTutorialCompleted()) {
            MainMenuWatchLoseAd.mustShowAd = true;
            if (ServiceLocator.HasQuestManager()) {
                ServiceLocator.questManager.ReportPlayerMatch(false);
            }
        }
    }

    public void OnPointerDown(PointerEventData eventData) {
        switch(id){
            case ID.ShowAdButton:
                if (ReadyToShowVideo()) {
                    ServiceLocator.adManager.ShowRewardedAd(this);
                }
                break;
            case ID.ContinueButton:
				if (typeOfScreen != screen.Win) {
                    if (ServiceLocator.SaveSystem.IsTutorialCompleted()) {
                        MainMenuWatchLoseAd.mustShowAd = true;
                        if (ServiceLocator.HasQuestManager()) {
                            ServiceLocator.questManager.ReportPlayerMatch(false);
                        }
                    }
				}
                model.Continue();

                // After continuing, the tutorial skip button is shown only while the
                // ABTest_SkipTutorial flag is on and the tutorial is still unfinished.
                if (ABTest_SkipTutorial.flag && !ServiceLocator.SaveSystem.IsTutorialCompleted()) {
                    ServiceLocator.tutorialManager.skipButton.SetActive(true);
                }
                break;
            default:
                break;
        }
    }

    public void onVideoAdWatched(VideoResult result) {
		// Only the win screen grants the doubled reward, and only for the ADFINISHED result; every
		// other result is ignored.
		if (typeOfScreen != screen.Win)
			return;
        if (result == VideoResult.ADFINISHED) {
			//x2 rewards
			GiveSameReward();
            ServiceLocator.AnalyticsDispatcher.DispatchAnalytics("watchedDoubleRewardAd");          
        }
    }

	void GiveSameReward() {
		// For example, 30 gold and 5 ether become 60 and 10, passed ether first and gold second.
		// The save calls then read goldCount and etherCount from winOutPut again, so they store
		// whatever UpdateDoubleRewards left there.
		int newGoldReward = winOutPut.goldCount * 2;
		int newEtherReward = winOutPut.etherCount * 2;
		winOutPut.UpdateDoubleRewards (newEtherReward, newGoldReward);
		ServiceLocator.SaveSystem.SaveEtherBlocksGained (winOutPut.etherCount);
		ServiceLocator.SaveSystem.SaveCoinsGained (winOutPut.goldCount);
	
		for (int i = 0; i < thingsToHideAfterVid.Length; i++) {
			thingsToHideAfterVid [i].SetActive (false);
		}
	}


}
