/*
 * Defines step definitions for matchmaking scenarios, bound to Gherkin phrases by Cuke4Nuke
 * attributes and checked with FluentAssertions. A TrivialClientGame presses play against a shared
 * MockMatchFinder. Later steps read the player count and connection status from
 * ServiceLocator.connectionManager, so they depend on that press having reached it.
 */
using Cuke4Nuke.Framework;
using FluentAssertions;
using NUnit.Framework;

public class sd_connection
{
    TrivialClientGame clientGame;
    /// <summary>
    /// Shared so the second client created in IShouldConnectToHisRoom joins the same finder as the
    /// first.
    /// </summary>
    readonly MatchFinder matchFinder = new MockMatchFinder();

    [Given(@"^I choose to battle$")]
    public void IChooseToBattle()
    {
        clientGame = new TrivialClientGame(matchFinder);
        clientGame.OnPlayPressed();
    }

    [When(@"^I am the first player connected$")]
    public void IAmTheFirstPlayerConnected()
    {
        ServiceLocator.connectionManager.GetMatchFinder().playerCount().Should().Be(1);
    }

    [When(@"^another player is waiting for an opponent$")]
    public void AnotherPlayerIsWaitingForAnOpponent()
    {
        // This uses the same check as the first-player step: one player must already be waiting.
        ServiceLocator.connectionManager.GetMatchFinder().playerCount().Should().Be(1);
    }


    [Then(@"^I should see a message telling me to wait for another player$")]
    public void IShouldSeeAMessageTellingMeToWaitForAnotherPlayer()
    {
        ServiceLocator.connectionManager.GetNetworkConnectionStatus().Should()
            .Be(NetworkConnectionStatus.WaitingForOpponent);
    }

    [Then(@"^I should connect to his room$")]
    public void IShouldConnectToHisRoom()
    {
        // A second client presses play on the same finder, which must bring the count to 2.
        var c2 = new TrivialClientGame(matchFinder);
        c2.OnPlayPressed();
        ServiceLocator.connectionManager.GetMatchFinder().playerCount().Should().Be(2);
    }

    [Then(@"^the match will start$")]
    public void TheMatchWillStart()
    {
        ServiceLocator.connectionManager.GetNetworkConnectionStatus().Should()
            .Be(NetworkConnectionStatus.ReadyToStartMatch);
    }
}
