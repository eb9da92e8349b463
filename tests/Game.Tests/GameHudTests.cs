/*
 * Checks the battle HUD against the live simulation. Battle resets the network, engine, prefs and
 * locator, loads the Game scene with a chosen belt of card indices and starts a match against the
 * bot. The tests then read HUD objects by name and press spell buttons through Commands. Cast
 * presses a button, waits four frames and requires the spell's body to be in the local team's pool
 * with its effects on, which is the check Active performs. The fill amount of each spell button
 * image shows its cooldown.
 */
using Player;
using UnityEngine;
using UnityEngine.UI;
using Xunit;

// The gameplay HUD of a battle against the bot: clock, health, ammo, unit faces, and the spells cast from its buttons.
public class GameHudTests
{
    // A battle with the deck's belt (units and spells): the placement is confirmed once the bot has joined.
    static Simulation Battle(params int[] belt)
    {
        // The network and engine are static. Resetting them first lets one test call Battle twice.
        PhotonNetwork.Reset();
        EngineHost.Reset();
        PlayerPrefs.DeleteAll();
        ServiceLocator.ResetAllServiceLocatorReferences();
        Scenes.RegisterAll();
        ServiceLocator.cardDatabase.PlayerCardIndices = belt;
        EngineHost.LoadFirstScene("Game");
        // Six seconds let the scene come up and the bot join before Start Battle is pressed. Half
        // a second then confirms the placement.
        EngineHost.RunSeconds(6f);
        Commands.Run("click \"Start Battle\"");
        EngineHost.RunSeconds(0.5f);
        // A sturdy hero, so the match outlasts the casts.
        OurPlayerStats hero = ServiceLocator.simulation.GetLocalPlayer().stats;
        hero.maxHp = hero.hp = 100000;
        return ServiceLocator.simulation;
    }

    static Image Button(int spell)
    {
        return Commands.Find("Spell " + spell).GetComponent<Image>();
    }

    static string Shown(string name)
    {
        return Commands.Find(name).GetComponent<Text>().text;
    }

    static bool Active(SpellType type)
    {
        SpellBody body = ServiceLocator.spellService.CheckIfSpellIsOnPool(type, Team.Local);
        // A spell counts only if its body is in the local pool and its effects are on. A missing
        // body gives false, not an exception.
        return body != null && body.areEffectsOn();
    }

    static GoapAgent[] LocalUnits()
    {
        // Only this side's living units are kept. The NotEmpty check makes a test fail here
        // instead of an Assert.All passing over nothing.
        GoapAgent[] units = System.Array.FindAll(Object.FindObjectsOfType<GoapAgent>(), a => a.isMine && a.isAlive);
        Assert.NotEmpty(units);
        return units;
    }

    // Presses the bar's button, lets the cast reach the simulation and checks its effect is on.
    static void Cast(int spell, SpellType type)
    {
        Commands.Run("click \"Spell " + spell + "\"");
        EngineHost.RunFrames(4);
        Assert.True(Active(type), type + " is not active");
    }

    [Fact]
    public void TheHudShowsTheClockBothHeroesHealthAmmoAndAUnitsCardTurningRedWhenItDies()
    {
        Simulation sim = Battle(8, 10, 5, 19, 17, 20, 21, 18);
        string clock = Shown("Clock");
        EngineHost.RunSeconds(1.5f);
        Assert.NotEqual(clock, Shown("Clock"));
        // Minutes, a colon and two-digit seconds: for example, 95 seconds left shows 1:35.
        Assert.Equal(sim.GetMatchTimeLeftInSeconds() / 60 + ":" + (sim.GetMatchTimeLeftInSeconds() % 60).ToString("00"), Shown("Clock"));

        PlayerBehaviour local = sim.GetLocalPlayer();
        local.stats.hp = local.stats.maxHp / 2;
        local.HealPlayer(0);
        EngineHost.RunFrames(1);
        // The bar maps hp linearly onto 0.1 to 0.72. Half hp gives 0.1 + 0.62 × 0.5 = 0.41,
        // checked to two decimals.
        Assert.Equal(0.1f + 0.62f * local.stats.hp / local.stats.maxHp, Commands.Find("Player Health").GetComponent<Image>().fillAmount, 2);
        Assert.True(Commands.Find("Enemy Health").GetComponent<Image>().fillAmount > 0.1f);
        Assert.Equal(local.stats.ammo.ToString(), Shown("Ammo"));
        // After UnlimitedAmmo the ammo text switches from the number to the infinity sign.
        Cast(5, SpellType.UnlimitedAmmo);
        Assert.Equal("∞", Shown("Ammo"));

        GoapAgent unit = LocalUnits()[0];
        // The unit's slot in hudModel.playerAIs, matched by card id, names its HUD card: slot 0 is
        // "Unit 1".
        int slot = System.Array.FindIndex(ServiceLocator.hudModel.playerAIs, c => c.id == unit.cardId);
        Image card = Commands.Find("Unit " + (slot + 1) + "/Card").GetComponent<Image>();
        Assert.NotEqual(0f, card.color.g);
        unit.TakeDamage(10000f);
        EngineHost.RunFrames(3);
        Assert.Equal(new Color(255f, 0f, 0f), card.color);
    }

    [Fact]
    public void EachSpellCastFromItsButtonCoolsItDownHoldsTheOthersTwentyStepsAndABlockedBarRefuses()
    {
        Simulation sim = Battle(8, 10, 5, 19, 17, 20, 21, 22);
        // Spell 2 is pressed without Cast and checked by its shield. Right after, its own button
        // is nearly empty and button 1 is below full as well, held by the cast.
        Commands.Run("click \"Spell 2\"");
        EngineHost.RunFrames(4);
        Assert.True(sim.GetLocalPlayer().stats.hasShield);
        Assert.True(Button(2).fillAmount < 0.1f && Button(1).fillAmount < 1f);
        // One second later button 1 is full again while spell 2 still cools down. The 1.1 s waits
        // below release each button the same way before the next cast.
        EngineHost.RunSeconds(1f);
        Assert.True(Button(2).fillAmount < 1f);
        Assert.Equal(1f, Button(1).fillAmount);
        Cast(1, SpellType.EagleEye);
        Assert.All(LocalUnits(), u => Assert.True(u.spellEffectsToCall.EagleEyeFx.activeSelf));
        EngineHost.RunSeconds(1.1f);
        Cast(3, SpellType.Haste);
        Assert.All(LocalUnits(), u => Assert.True(u.spellEffectsToCall.HasteFx.activeSelf));
        EngineHost.RunSeconds(1.1f);
        Cast(4, SpellType.SpellBlock);
        Assert.True(sim.GetRemotePlayer().stats.areSpellsBlocked);
        EngineHost.RunSeconds(1.1f);
        Cast(5, SpellType.Turret);
        Assert.NotNull(GameObject.Find("Turret Object"));

        // A second battle with another belt covers the remaining spells. Battle resets everything
        // first.
        sim = Battle(13, 14, 15, 16, 18, 8, 10, 5);
        Cast(1, SpellType.Heal);
        EngineHost.RunSeconds(1.1f);
        Assert.False(sim.GetLocalPlayer().playerBody.transformReferences.tracker.activeSelf);
        Cast(2, SpellType.Tracker);
        Assert.True(sim.GetLocalPlayer().playerBody.transformReferences.tracker.activeSelf);
        EngineHost.RunSeconds(1.1f);
        // The position is taken before the teleport and must differ once the cast has had time to
        // act.
        Vector3 before = sim.GetLocalPlayer().position;
        Cast(3, SpellType.Teleport);
        EngineHost.RunSeconds(1.1f);
        Assert.NotEqual(before, sim.GetLocalPlayer().position);
        Cast(4, SpellType.Stunt);
        Assert.True(sim.GetRemotePlayer().stats.isStunt);
        EngineHost.RunSeconds(1.1f);

        // With the local player's spells blocked, pressing Spell 5 casts nothing and its button
        // stays full instead of starting a cooldown.
        sim.GetLocalPlayer().stats.areSpellsBlocked = true;
        Commands.Run("click \"Spell 5\"");
        EngineHost.RunFrames(4);
        Assert.False(Active(SpellType.UnlimitedAmmo));
        Assert.Equal(1f, Button(5).fillAmount);
    }
}
