/*
 * Integration test coroutine. It loads the main menu and checks that it is shown. It then moves
 * the horizontal scroll snap with PreviousScreen, waits 0.1 s, and checks that the Inventory
 * screen is shown.
 */
using System.Collections;
using FluentAssertions;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI.Extensions;

public class SwipeFromMainMenuToInventoryScreen : MonoBehaviour {
    public string mainMenuSceneName = "MainMenu";

    private IEnumerator Start() {
        // Get stuff settled.
        var screenManager = ServiceLocator.screenManager;
        // The screen manager was fetched before this load, and that same reference is checked
        // afterwards.
        SceneManager.LoadScene(mainMenuSceneName);
        yield return null;

        screenManager.WhichScreenAmIOn().Should().Be(GameScreen.MainMenu);

        // Swipe to the next screen.
        yield return SwipeRightAndWaitForScreenTransition();

        screenManager.WhichScreenAmIOn().Should().Be(GameScreen.Inventory);

        IntegrationTest.Pass(gameObject);
    }

    private IEnumerator SwipeRightAndWaitForScreenTransition() {
        HorizontalScrollSnap horizontalSnap
            = GameObject.Find(
                "Horizontal Scroll Snap").GetComponent<HorizontalScrollSnap>();

        // PreviousScreen is the call this test uses to reach Inventory from the main menu.
        horizontalSnap.PreviousScreen();
        // This wait runs in scaled time, so it never ends while timeScale is zero.
        yield return new WaitForSeconds(0.1f);
    }
}
