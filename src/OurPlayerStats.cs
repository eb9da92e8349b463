/*
 * Serializable player combat values with defaults, plus hidden step counters for firing and
 * reloading. Hit points are exposed through IGameCharacterStats, and a recent HP value is smoothed
 * toward current hp. Two checksums condense the state for comparison.
 */
using UnityEngine;

using System;

[System.Serializable]
public class OurPlayerStats : IGameCharacterStats {

    public int maxHp = 10;
    public int hp = 10;
    public int maxAmmo = 20;
    public int ammo = 20;
    public int fireRate = 2;
    public float reloadTime = 3.0f;
    public float bulletSpeed = 1.0f;
    public int baseStr = 1;
    public int armour = 0;

    public bool hasShield = false;
    public bool isStunt = false;
    public bool areSpellsBlocked = false;

    [HideInInspector]
    public int stepsToFireNextShot = 0;
    [HideInInspector]
    public int reloadTimeInSteps = 0;
    [HideInInspector]
    public int reloadAccomplishedSteps = 0;
    [HideInInspector]
    public bool isReloading = false;


    public OurPlayerStats() {
    }

    /// <summary>
    /// Copies limits, ammo, weapon values, armour and recent-HP settings; hp, the flags and the
    /// hidden step counters keep their field initializers.
    /// </summary>
    public OurPlayerStats(OurPlayerStats other) {
        this.maxHp = other.maxHp;
        this.maxAmmo = other.maxAmmo;
        this.ammo = other.ammo;
        this.fireRate = other.fireRate;
        this.reloadTime = other.reloadTime;
        this.bulletSpeed = other.bulletSpeed;
        this.baseStr = other.baseStr;
        this.armour = other.armour;

        this.recentHitPoints = other.recentHitPoints;
        this.maxChangeToRecentHpPerStep = other.maxChangeToRecentHpPerStep;
    }

    public int CreateChecksum() {
        return (197 + (1213) * this.hp.GetHashCode()
                + (937) * this.ammo.GetHashCode() +
                (109) * this.fireRate.GetHashCode() +
                (751) * this.stepsToFireNextShot.GetHashCode() +
                (263) * this.bulletSpeed.GetHashCode());

    }

    /// <summary>
    /// Example: hp 10 and ammo 20 give 70 + 260 = 330.
    /// </summary>
    public int QuickChecksum() {
        return this.hp * 7 + this.ammo * 13;
    }

    #region IGameCharacterStats
    public int maxHitPoints {
        get { return this.maxHp; }
    }

    public int currentHitPoints {
        get { return this.hp; }
    }

    public float recentHitPoints { get; set; }

    public float maxChangeToRecentHpPerStep { private get; set; }

    /// <summary>
    /// Moves by at most maxChangeToRecentHpPerStep per call: recent 10, hp 6 and max 0.5 give 9.5,
    /// and a max of 0 leaves it unchanged.
    /// </summary>
    public void UpdateRecentHp() {
        this.recentHitPoints = Mathf.MoveTowards(this.recentHitPoints, (float)this.hp, this.maxChangeToRecentHpPerStep);
    }


    #endregion
}
