/*
 * Asset that gathers chest settings across arenas: per-arena chest data, a timer duration for each
 * chest tier, the time of day the quest day ends, display names per tier, and store medal costs
 * and seconds per medal for tiers 1 to 4.
 */
using UnityEngine;

[CreateAssetMenu(fileName = "AllArenasChestRewardsData", menuName = "Rewards/All Arenas Chest Rewards Data", order = 1)]
public class AllArenasChestRewardsData : ScriptableObject
{
    public ChestByArenaRewardsData[] chestsRewardsPerArena;
    [Header("Durations")]
    public TimerDuration freeChestDuration;
    public TimerDuration tier1ChestDuration;
    public TimerDuration tier2ChestDuration;
    public TimerDuration tier3ChestDuration;
    public TimerDuration tier4ChestDuration;
    /// <summary>
    /// The inspector ranges keep hour and minute within a valid clock time, 00:00 to 23:59.
    /// </summary>
    [Range(0, 23)]
    public int hourToEndQuestDay;
    [Range(0, 59)]
    public int minuteToEndQuestDay;
    [Header("Names")]
    public string freeTierChestName = "Daily Chest";
    public string questTierChestName = "Free Chest";
    public string tier1ChestName = "Iron Chest";
    public string tier2ChestName = "Bronce Chest";
    public string tier3ChestName = "Silver Chest";
    public string tier4ChestName = "Gold Chest";
    [Header("Medals per chest")]
    public int tier1StoreMedalsCost = 50;
    public int tier2StoreMedalsCost = 100;
    public int tier3StoreMedalsCost = 500;
    public int tier4StoreMedalsCost = 1000;
    public int tier1SecondsPerMedal = 10 * 60;
    public int tier2SecondsPerMedal = 10 * 60;
    public int tier3SecondsPerMedal = 10 * 60;
    public int tier4SecondsPerMedal = 10 * 60;
}
