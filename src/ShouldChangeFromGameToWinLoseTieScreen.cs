/*
 * Integration test coroutine. It switches to the gameplay screens, fires the transition for the
 * chosen result, waits, and then asserts that the screen manager is on the matching screen.
 */
using System.Collections;
using FluentAssertions;
using UnityEngine;

public class ShouldChangeFromGameToWinLoseTieScreen : MonoBehaviour {
    public enum DesiredResult {
        Win,
        Lose,
        Tie
    }

    public DesiredResult desiredResult;
    public float extraDelayInSeconds = 0.3f;

    private IEnumerator Start() {    // Allow one frame for everything to start up.
        ScreenManager.StartChangeToScreenGroup(GameScreenGroup.GamePlayScreens);
        yield return null;

        // Tie is the default before the switch, so an enum value without a case is tested as a
        // tie.
        var transition = ScreenTransitionEvent.TieGame;
        var expectedScreen = GameScreen.Tie;
        switch (desiredResult) {
            case DesiredResult.Lose:
                transition = ScreenTransitionEvent.LoseGame;
                expectedScreen = GameScreen.Lose;
                break;
            case DesiredResult.Tie:
                transition = ScreenTransitionEvent.TieGame;
                expectedScreen = GameScreen.Tie;
                break;
            case DesiredResult.Win:
                transition = ScreenTransitionEvent.WinGame;
                expectedScreen = GameScreen.Win;
                break;
        }

        ServiceLocator.screenManager.InvokeTransition(transition, null);

        // Waits two frames plus extraDelayInSeconds of real time so the transition can finish.
        // Real time keeps the wait going even when timeScale is zero.
        yield return null;
        yield return null;
        yield return new WaitForSecondsRealtime(extraDelayInSeconds);

        // A failed assertion throws, so Pass is reached only when the screens match.
        ServiceLocator.screenManager.WhichScreenAmIOn().Should().Be(
            expectedScreen);

        IntegrationTest.Pass(gameObject);
    }
}
