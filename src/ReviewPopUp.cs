/*
 * Runs a rate-the-game pop-up: a rating at or under starsForBadReview shows the bad-review panel
 * and, after secondsToWait seconds, opens a feedback email, while a higher rating shows the
 * good-review panel and then opens the platform's URL. Either path, like NeverAskAgain, stores 0
 * under rateUsKey, after which the pop-up hides itself on every enable and ShouldITurnOnPopUp
 * returns false.
 */
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class ReviewPopUp : MonoBehaviour
{
    public GameObject review;
    public GameObject badReview;
    public GameObject goodReview;

    public PlatformKey perPlatformUrls;
    bool isBad = false;
    string badReviewUrl;
    /// <summary>
    /// A missing key reads as 1, meaning the pop-up may still be shown.
    /// </summary>
    public const string rateUsKey = "RateUsKey";

    [Range(1, 5)]
    public int starsForBadReview = 3;

    public int secondsToWait = 4;

    public string email = "contact@gamestudio.example";
    public string subject = "Customer Feedback";
    public string body = "Tell us what you think about our game, send suggestions and ideas! And feel free to report bugs! BundleID: ";

    void OnEnable()
    {
        if (PlayerPrefs.GetInt(rateUsKey, 1) == 1)
        {
            review.SetActive(true);
            badReview.SetActive(false);
            goodReview.SetActive(false);
        }
        else
        {
            gameObject.SetActive(false);
        }
    }

    void OnDisable()
    {
        // Stops a pending review coroutine, so skipping or hiding during the wait opens no URL.
        StopAllCoroutines();
    }

    void Start()
    {
        // Subject and body are percent-escaped for the mailto URL, with the bundle identifier and
        // version numbers appended to the body.
        badReviewUrl = "mailto:" + email + "?subject=" + System.Uri.EscapeDataString(subject) + "&body=" + System.Uri.EscapeDataString(body + Application.identifier + " BVC:" + CurrentBundleVersion.version + " V." + Application.version);
    }

    public void OpenUrl(string _url)
    {
        Application.OpenURL(_url);
    }

    public void OpenBadReviewURL()
    {
        Application.OpenURL(badReviewUrl);
        gameObject.SetActive(false);
        NeverAskAgain();

    }

    public void OpenGoodReviewURL()
    {
        Application.OpenURL(perPlatformUrls.GetCurrentPlatformKey());
        gameObject.SetActive(false);
        NeverAskAgain();
    }

    IEnumerator BadReviewRoutine()
    {
        yield return new WaitForSeconds(secondsToWait);
        OpenBadReviewURL();
    }

    IEnumerator GoodReviewRoutine()
    {
        yield return new WaitForSeconds(secondsToWait);
        OpenGoodReviewURL();
    }

    public void OnStarClicked(int _starNumber)
    {
        // With the default of 3, one to three stars lead to the bad review and four or five to the
        // good one.
        if (_starNumber <= starsForBadReview)
        { //3 or less stars, let they say why :)
            review.SetActive(false);
            badReview.SetActive(true);
            goodReview.SetActive(false);
            StartCoroutine("BadReviewRoutine");
        }
        else
        { //wants to give more stars, let them go :)
            review.SetActive(false);
            badReview.SetActive(false);
            goodReview.SetActive(true);
            StartCoroutine("GoodReviewRoutine");
        }
    }

    public void Skip()
    {
        gameObject.SetActive(false);
    }

    public void NeverAskAgain()
    {
        PlayerPrefs.SetInt(rateUsKey, 0);
        gameObject.SetActive(false);
    }

    public static bool ShouldITurnOnPopUp()
    {
        return (PlayerPrefs.GetInt(rateUsKey, 1) == 1);
    }
}
