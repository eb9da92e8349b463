/*
 * Runs the tutorial win screen from the model's values. Start schedules the ether and coin reward
 * animators, each followed by a count-up of its text from 0 to the model's amount, and then the
 * continue buttons. Update swaps the reward sprites on redraw. Only the coin count sets
 * finishedAppearing, which gates UpdateTexts. Nothing is saved or reported here; the amounts come
 * only from the model, which SetHudMatchEndModel must assign before Start.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;
using UnityEngine.UI;

public class HudMatchEndTutorialWinOutput : HudMatchEndComponent {

    IHudMatchEnd model;
    [Header("Objects to appear")]
    public GameObject etherRewardAnimator;
    public GameObject coinsRewardAnimator;
    public GameObject buttonsContinue;
    [Header("Time to appear each Object")]
    public float activateEtherRewards;
    public float activateCoinsRewards;
    public float activateButtons;
    [Header("UI Text")]
    public Text coins;
    public Text ether;
    [Header("Duration of count up effect")]
    public float duration;
    [Header("Images to change")]
    public Image[] imagesToChange;
    [Header("Array of images to select")]
    public Sprite[] rewards;
    bool finishedAppearing = false;
    
    void Start()
    {
        // Both counts start at 0 and end at the model's amounts, each after its own reveal delay.
        StartCoroutine(EtherCountTo(model.etherText, ether,  activateEtherRewards, etherRewardAnimator));
        StartCoroutine(CountTo (model.coinText, coins, activateCoinsRewards, coinsRewardAnimator));
        StartCoroutine(Activate(activateButtons, buttonsContinue));
        model.redraw = true;
    }

    void Update()
    {
        if (model.redraw)
        {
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
        coins.text = string.Format("+{0:D}", model.coinText.ToString());
        ether.text = string.Format("+{0:D} Ether Blocks", model.etherText.ToString());
    }

   void UpdateImages(){
        // imagesToChange must hold at least as many slots as the model has images; null slots are
        // left alone.
        for(int i = 0; i < model.endMatchImages.Length; ++i)
        {
            if (imagesToChange[i] != null)
            {
                imagesToChange[i].sprite = GetImage(model.endMatchImages[i].pictureID);
            }
        }
    }

    IEnumerator Activate(float time, GameObject objectToActivate)
    {
            yield return new WaitForSeconds(time);
            objectToActivate.SetActive(true);
    }

    /// <summary>
    /// Shows animationObject after startTime and waits its current layer-0 state length, so the
    /// object must carry an Animator. It then lerps from 0 to target over duration; for example,
    /// target 10 with duration 2 gives 6 at 1.3 s, since the cast truncates 6.5.
    /// </summary>
    IEnumerator CountTo(int target, Text targetObject, float startTime, GameObject animationObject) {
        yield return new WaitForSeconds(startTime);
        animationObject.gameObject.SetActive(true);
        yield return new WaitForSeconds(animationObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        int start = 0;
        for (float timer = 0; timer < duration; timer += Time.deltaTime) {
            float progress = timer / duration;
            targetObject.text = string.Format("+{0:D}", ((int)Mathf.Lerp(start, target, progress)).ToString());
            yield return null;
        }
        // The loop ends before progress reaches 1, so the exact target is set afterwards; this is
        // the only place finishedAppearing becomes true.
        targetObject.text = string.Format("+{0:D}", target.ToString());
        finishedAppearing = true;

    }

    /// <summary>
    /// Works the same way as CountTo but adds an ether suffix and leaves finishedAppearing
    /// untouched.
    /// </summary>
    IEnumerator EtherCountTo(int target, Text targetObject, float startTime, GameObject animationObject) {
        yield return new WaitForSeconds(startTime);
        animationObject.gameObject.SetActive(true);
        yield return new WaitForSeconds(animationObject.GetComponent<Animator>().GetCurrentAnimatorStateInfo(0).length);
        int start = 0;
        for (float timer = 0; timer < duration; timer += Time.deltaTime) {
            float progress = timer / duration;
            targetObject.text = string.Format("+{0:D} Ether Blocks", ((int)Mathf.Lerp(start, target, progress)).ToString());
            yield return null;
        }
        targetObject.text = string.Format("+{0:D} Ether Blocks", target.ToString());
    }

    /// <summary>
    /// Returns null for a missing rewards array or an out-of-range ID, leaving the image without a
    /// sprite.
    /// </summary>
    private Sprite GetImage(int index)
    {
        if(rewards == null)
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
}
