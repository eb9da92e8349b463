/*
 * Drives the loss screen. On Start it works out the ether penalty for the player's level, saves it
 * as a negative gain and reports analytics. It then starts timed coroutines that reveal the
 * penalty animation, count the text toward the penalty and show the continue button. Update swaps
 * the reward sprites from the model whenever its redraw flag is set. The model must be assigned
 * through SetHudMatchEndModel before Start runs, because Start and Update both read it.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HudMatchEndLoseOutput : HudMatchEndComponent {

    IHudMatchEnd model;
    [Header("Objects to appear")]
    public GameObject etherPenaltyAnimator;
    public GameObject buttonContinue;
    public GameObject buttonReward;
    public GameObject buttonReward2;
    public GameObject particles;
    [Header("Time to appear each Object")]
    public float activateEtherPenalty;
    public float activateButtons;
    [Header("Duration of count up effect")]
    public float duration;
    [Header("UI Text")]
    public Text ether;
    [Header("Images to change")]
    public Image[] imagesToChange;
    [Header("Array of images to select")]
    public Sprite[] rewards;

    bool finishedAppearing = false;
    public PlayerLeveling goldPerArenaData;

    int etherCount;

    void Start()
    {
        // The penalty is negated so that it is saved and counted as a negative gain; for example,
        // a penalty of 5 becomes -5.
        etherCount = -goldPerArenaData.EtherToLosePerArena(ServiceLocator.SaveSystem.GetPlayerLevel());

        ServiceLocator.SaveSystem.SaveEtherBlocksGained(etherCount);
        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<int>("EtherBlocksAmount", "etherBlockAmount", ServiceLocator.SaveSystem.GetEtherBlocks());

        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<string>("MatchResult", "result", "Lose");

        Debug.Log("Ether Blocks Amount: " + ServiceLocator.SaveSystem.GetEtherBlocks());

        StartCoroutine(EtherCountTo(etherCount, ether, activateEtherPenalty, etherPenaltyAnimator));
        StartCoroutine(Activate(activateButtons, buttonContinue));
        model.redraw = true;
    }

    void Update()
    {
        if (model.redraw)
        {
            // Start sets redraw, so the sprites are assigned on the first Update; clearing the
            // flag stops them being reassigned every frame.
            UpdateImages();
            model.redraw = false;
        }
    
        if (model.redraw && finishedAppearing)
        {
            UpdateTexts();
            model.redraw = false;
        }
    }

    void UpdateTexts()
    {
        ether.text = string.Format("-{0:D} Ether Blocks", etherCount.ToString());
    }

   void UpdateImages(){
        for(int i = 0; i < model.endMatchImages.Length; ++i)
        {
            if (imagesToChange[i] != null)
            {
                imagesToChange[i].sprite = GetImage(model.endMatchImages[i].pictureID);
            }
        }
    }

    /// <summary>
    /// Returns null when there is no rewards array or the ID is out of range, so a bad pictureID
    /// leaves the Image without a sprite instead of throwing.
    /// </summary>
    private Sprite GetImage(int index)
    {
        if (rewards == null)
        {
            return null;
        }

        if (index < 0 || index >= rewards.Length)
        {
            return null;
        }

        return rewards[index];
    }

    public override void SetHudMatchEndModel(IHudMatchEnd hudModel)
    {
        model = hudModel;
    }

    IEnumerator Activate(float time, GameObject objectToActivate)
    {
            yield return new WaitForSeconds(time);
            objectToActivate.SetActive(true);
    }

    /// <summary>
    /// Waits startTime, shows the animator object, then waits the length of its current layer-0
    /// state before counting, so the number starts moving after the intro animation; the object
    /// must carry an Animator.
    /// </summary>
    IEnumerator EtherCountTo(int target, Text targetObject, float startTime, GameObject animationObject) {
        yield return new WaitForSeconds(startTime);
        animationObject.gameObject.SetActive(true);
        yield return new WaitForSeconds(animationObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        int start = 0;
        // Counts from 0 toward target over duration seconds; with target -5 and duration 1, at 0.5
        // s Lerp gives -2.5 and the int cast truncates toward zero to -2.
        for (float timer = 0; timer < duration; timer += Time.deltaTime) {
            float progress = timer / duration;
            targetObject.text = string.Format("{0:D} Ether Blocks", ((int)Mathf.Lerp(start, target, progress)).ToString());
            yield return null;
        }
        // The loop stops before progress reaches 1, so the exact target is written afterwards, and
        // only then is the count marked finished and the particles shown.
        targetObject.text = string.Format("{0:D} Ether Blocks", target.ToString());
        finishedAppearing = true;
        particles.SetActive(true);

    }
}
