/*
 * Runs the tie screen. Start schedules the clock animation, its particles and both buttons to
 * appear after their inspector delays, marks the model for redraw and reports a tie to analytics.
 * On every frame in which redraw is set, Update refreshes the images from the model's picture IDs.
 * SetHudMatchEndModel must be called before Start, which writes the model's flag.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HudMatchEndTieOutput : HudMatchEndComponent {

    IHudMatchEnd model;
    [Header("Objects to appear")]
    public GameObject etherPenaltyAnimator;
    public GameObject buttonContinue;
    public GameObject buttonReward;
    public GameObject particles;
    [Header("Time to appear each Object")]
    public float activateClockShow;
    public float activateClockExplotion;
    public float activateButtons;
    [Header("Images to change")]
    public Image[] imagesToChange;
    [Header("Array of images to select")]
    public Sprite[] rewards;
    
    bool finishedAppearing = false;

    void Start()
    {
        StartCoroutine(Activate(activateClockShow, etherPenaltyAnimator));
        StartCoroutine(Activate(activateClockExplotion, particles));
        // Both buttons use activateButtons, so they appear after the same delay.
        StartCoroutine(Activate(activateButtons, buttonContinue));
        StartCoroutine( Activate (activateButtons, buttonReward));
        model.redraw = true;

        ServiceLocator.AnalyticsDispatcher.DispatchAnalytics<string>("MatchResult", "result", "Tie");
    }

    void Update()
    {
        if (model.redraw)
        {
           UpdateImages();
        }
    }

   void UpdateImages(){
        // imagesToChange needs at least as many slots as the model has images; null slots are
        // skipped.
        for(int i = 0; i < model.endMatchImages.Length; ++i)
        {
            if (imagesToChange[i] != null)
            {
                imagesToChange[i].sprite = GetImage(model.endMatchImages[i].pictureID);
            }
        }
    }

    /// <summary>
    /// Returns null when rewards is missing or the ID is outside its bounds, so the image is left
    /// without a sprite instead of throwing.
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
        // A null object ends the coroutine at once, so an unassigned inspector slot is skipped
        // instead of throwing after the wait.
        if(objectToActivate == null)
        {
            yield break;
        }
            yield return new WaitForSeconds(time);
            objectToActivate.SetActive(true);
    }

}
