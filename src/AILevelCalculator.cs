/*
 * Builds a new UnitCardData whose stats are blended between a source card's base stats and its
 * max-level stats according to a level. The source card comes from the tutorial list, the hero-bot
 * list or the main card list. The level is the card's current one unless a non-negative override
 * is passed. The two wrappers at the end call the builder and return only its stats.
 */
using UnityEngine;

public class AILevelCalculator {

    /// <summary>
    /// The tutorial flag wins when both flags are set. An _specificLevel of -1, the default, means
    /// use the card's stored currentLevel.
    /// </summary>
    public UnitCardData GetUnitCardForSpecificLevel(int _id = 0, int _specificLevel = -1, bool useTutorialCard = false, bool useBotCard = false)  {

        CardDatabase cardDatabase = ServiceLocator.cardDatabase;
        UnitCardData tempCard = null;
        if (useTutorialCard == true) {
            tempCard = cardDatabase.GetTutorialCard(_id) as UnitCardData;
        }
        else if (useBotCard == true) {
            tempCard = cardDatabase.GetHeroBotCard(_id) as UnitCardData;
        }
        else {
            tempCard = cardDatabase[_id] as UnitCardData;
        }

        // Maps level 1 to 0 and MaxLevel to 1. For example, MaxLevel 10 at level 4 gives u = 3/9 ≈
        // 0.333.
        float u = Mathf.InverseLerp(1, tempCard.MaxLevel, tempCard.currentLevel);

        // override to set specific level
        if (_specificLevel >= 0) {
            u = Mathf.InverseLerp(1, tempCard.MaxLevel, _specificLevel);
        }

        u = Mathf.Clamp01(u);

        // The result is a fresh object, so the source card's stats are never written. Fields not
        // set below, such as armour and rangeForEngage, keep the AiStats defaults.
        UnitCardData unitCard = ScriptableObject.CreateInstance<UnitCardData>();
        unitCard.stats = new AiStats();

        // Stores the raw level, not the clamped u. A level above MaxLevel is kept here even though
        // the stats stop at max.
        unitCard.stats.numberOfUpgrades = _specificLevel >= 0 ? _specificLevel : tempCard.currentLevel;

        unitCard.stats.type = tempCard.stats.type;
        // With a base of 100, a max of 190 and u ≈ 0.333, Lerp gives 130, so maxHp is 130.
        unitCard.stats.maxHp = StatForLevel(tempCard.stats.maxHp, tempCard.maxLevelStats.maxHp, u);
        unitCard.stats.baseStr = StatForLevel(tempCard.stats.baseStr, tempCard.maxLevelStats.baseStr, u);
        unitCard.stats.strAgainstMeleeAI = StatForLevel(tempCard.stats.strAgainstMeleeAI, tempCard.maxLevelStats.strAgainstMeleeAI, u);
        unitCard.stats.strAgainstRangeAI = StatForLevel(tempCard.stats.strAgainstRangeAI, tempCard.maxLevelStats.strAgainstRangeAI, u);
        unitCard.stats.strAgainstTankAI = StatForLevel(tempCard.stats.strAgainstTankAI, tempCard.maxLevelStats.strAgainstTankAI, u);
        unitCard.stats.strAgainstPlayer = StatForLevel(tempCard.stats.strAgainstPlayer, tempCard.maxLevelStats.strAgainstPlayer, u);
        unitCard.stats.priorityAgainstPlayer = StatForLevel(tempCard.stats.priorityAgainstPlayer, tempCard.maxLevelStats.priorityAgainstPlayer, u);
        unitCard.stats.weightOfChangingTargets = StatForLevel(tempCard.stats.weightOfChangingTargets, tempCard.maxLevelStats.weightOfChangingTargets, u);
        unitCard.stats.speed = StatForLevel(tempCard.stats.speed, tempCard.maxLevelStats.speed, u);
        // fireRate is the only blended stat kept as a float rather than rounded to an int.
        unitCard.stats.fireRate = StatForLevelF(tempCard.stats.fireRate, tempCard.maxLevelStats.fireRate, u);
        unitCard.stats.rangeOfView = StatForLevel(tempCard.stats.rangeOfView, tempCard.maxLevelStats.rangeOfView, u);
        unitCard.stats.rangeOfAttack = StatForLevel(tempCard.stats.rangeOfAttack, tempCard.maxLevelStats.rangeOfAttack, u);
        unitCard.stats.importanceOfDistanceAtTargeting = StatForLevel(tempCard.stats.importanceOfDistanceAtTargeting, tempCard.maxLevelStats.importanceOfDistanceAtTargeting, u);
        unitCard.stats.specialAbilityChance = StatForLevel(tempCard.stats.specialAbilityChance, tempCard.maxLevelStats.specialAbilityChance, u);
        // This copies a list reference, so the new card and the source card share the same actions
        // list.
        unitCard.stats.actions = tempCard.stats.actions;
        unitCard.stats.isFakePlayer = tempCard.stats.isFakePlayer;

        return unitCard;
    }

    /// <summary>
    /// Mathf.RoundToInt sends halves to the even neighbour, so 2.5 becomes 2 and 3.5 becomes 4.
    /// </summary>
    int StatForLevel(int _minStat, int _maxStat, float _u) {
        int result = Mathf.RoundToInt(Mathf.Lerp(_minStat, _maxStat, _u));
        return result;
    }
    int StatForLevel(float _minStat, float _maxStat, float _u) {
        int result = Mathf.RoundToInt(Mathf.Lerp(_minStat, _maxStat, _u));
        return result;
    }
    float StatForLevelF(float _minStat, float _maxStat, float _u) {
        float result = Mathf.Lerp(_minStat, _maxStat, _u).Rounded();
        return result;
    }

    /// <summary>
    /// Only the id is used, looked up in the main card list at its stored level, so the passed
    /// card's own stats are ignored.
    /// </summary>
    public AiStats GetAiStatsForSpecificLevel(UnitCardData _unitCard) {
        UnitCardData card = GetUnitCardForSpecificLevel(_unitCard.id);
        return card.stats;
    }

    public AiStats GetAiStatsByIndexAndLevel(int _index, int _level,  bool useTutorialCards, bool useBotCards) {

        UnitCardData card = GetUnitCardForSpecificLevel( _index, _level, useTutorialCards, useBotCards);
        return card.stats;
    }
}
