/*
 * Plays each developer debug scene through text commands and checks what the scene shows against
 * the save system or the shipped data assets. Play resets the locator before opening a scene, and
 * Dispose resets it again after every test. Results collects the texts of the scene's Result
 * objects, and Sum totals labelled numbers in them by regex.
 */
using System.Linq;
using System.Text.RegularExpressions;
using Player;
using UnityEngine;
using UnityEngine.SceneManagement;
using UnityEngine.UI;
using Xunit;

// The developer tools in their debug scenes, played as a developer would. The chest test puts its own
// card database in the service locator: each test starts and leaves with a fresh one.
public class DevToolTests : System.IDisposable
{
    /// <summary>
    /// Resets the locator, opens the scene through StartTests.Play and runs two frames so its UI
    /// exists before any command.
    /// </summary>
    static void Play(string scene)
    {
        ServiceLocator.ResetAllServiceLocatorReferences();
        StartTests.Play(scene);
        EngineHost.RunFrames(2);
    }

    public void Dispose()
    {
        ServiceLocator.ResetAllServiceLocatorReferences();
    }

    /// <summary>
    /// Adds every number that follows "label:". For example, "Gold:5 Gold:7" gives 12, and no match
    /// gives 0. The label is used as regex text.
    /// </summary>
    static int Sum(string text, string label)
    {
        return Regex.Matches(text, label + @":(\d+)").Cast<Match>().Sum(m => int.Parse(m.Groups[1].Value));
    }

    static string Results()
    {
        // Joins, one per line, the texts of all Text objects whose name starts with Result, in the
        // order FindObjectsOfType returns them.
        return string.Join("\n", Object.FindObjectsOfType<Text>().Where(t => t.name.StartsWith("Result")).Select(t => t.text));
    }

    [Fact]
    public void ChestTestTotalsTheGoldAndMedalsOfTheChestsItOpens()
    {
        Play("Chest Test");
        foreach (string command in new[] { "type Tests 6", "type Arena 1", "set Rarity 3", "click \"Start Test\"" })
            Commands.Run(command);
        string results = Results();
        // Six tests were asked for, so six chest lines appear. The summary must equal the sums
        // taken from those lines.
        Assert.Equal(6, Regex.Matches(results, "Chest:Tier").Count);
        Assert.Equal("Gold:" + Sum(results, "Gold") + " Medals:" + Sum(results, "Medals"), Commands.Find("GoldAndMedals").GetComponent<Text>().text);
        Assert.True(Sum(results, "Gold") > 0);
    }

    [Fact]
    public void RewardsTestAddsTheArenasCardsToEarnEachRun()
    {
        Play("Rewards Test");
        foreach (string command in new[] { "type Tests 4", "type Arena 1", "click \"Start Test\"" })
            Commands.Run(command);
        int cardsToEarn = Resources.Load<CardRewardsData>("CardRewardsData").rewardsPerArena[0].cardsToEarn;
        // Each of the four runs must earn exactly the first arena's cardsToEarn from the shipped
        // CardRewardsData.
        Assert.Equal(Enumerable.Repeat(cardsToEarn, 4), Regex.Matches(Results(), @"Cards Earned \[(\d+)\]").Cast<Match>().Select(m => int.Parse(m.Groups[1].Value)));
        // Substring(1) drops the one-character prefix of each quantity text. The total shown must
        // be four runs' worth of cards.
        int shown = Object.FindObjectsOfType<TestCard>().Sum(c => int.Parse(c.cardQuantity.text.Substring(1)));
        Assert.Equal(4 * cardsToEarn, shown);
    }

    [Fact]
    public void LoseGameTakesTheEtherItSaysItLoses()
    {
        Play("End Game Quick Access");
        // Winning first provides ether to lose. The expected loss comes from PlayerLeveling at the
        // level read after the loss.
        Commands.Run("click \"Win Game\"");
        int ether = ServiceLocator.SaveSystem.GetEtherBlocks();
        Commands.Run("click \"Lose Game\"");
        int lost = Resources.Load<PlayerLeveling>("PlayerLeveling").EtherToLosePerArena(ServiceLocator.SaveSystem.GetPlayerLevel());
        Assert.EndsWith("Loses: 0Coins / " + lost + " Ether", Commands.Find("Lose Game Result/Text").GetComponent<Text>().text);
        Assert.Equal(ether - lost, ServiceLocator.SaveSystem.GetEtherBlocks());
    }

    [Fact]
    public void JumpToGameOverLoadsTheGameThenItsWinScreen()
    {
        Play("Jump To Game Over");
        Commands.Run("click JumpToGameOver");
        // One second lets the Game scene load and reach its win screen. The button's absence shows
        // the debug scene was left.
        EngineHost.RunSeconds(1f);
        Assert.Equal("Game", SceneManager.GetActiveScene().name);
        Assert.Equal(GameScreen.Win, ServiceLocator.screenManager.WhichScreenAmIOn());
        Assert.Null(Commands.Find("JumpToGameOver"));
    }
}
