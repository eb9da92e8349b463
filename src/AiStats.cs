using UnityEngine;
using System;
using System.Collections.Generic;
using System.Text;

//Put this in all the AI, for example Mara
[System.Serializable]
public class AiStats: ProvidesChecksumDiagnostics,IGameCharacterStats {

    public EnemyType type;

    [Range(0, 1000)]
    [Tooltip("The AI health points")]
    public int maxHp = 10;
	public int hp;

	[Range(0, 500)]
    [Tooltip("The AI strength")]
    public int baseStr=2;

	[Range(0, 500)]
    [Tooltip("The AI armour or defense")]
    public int armour;

	[Tooltip("Just reflects the character level")]
    public int numberOfUpgrades=5;
    
	[Range(0, 200)]
    [Tooltip("If it's strong or weak against some types, 100 means that is a normal priority and damage, 200 will be super effective, and 0 will not be any effective")]
    public int strAgainstMeleeAI = 100;
	[Range(0, 200)]
    [Tooltip("If it's strong or weak against some types, 100 means that is a normal priority and damage, 200 will be super effective, and 0 will not be any effective")]
    public int strAgainstRangeAI = 100;
	[Range(0, 200)]
    [Tooltip("If it's strong or weak against some types, 100 means that is a normal priority and damage, 200 will be super effective, and 0 will not be any effective")]
    public int strAgainstTankAI = 100;
	[Range(0, 200)]
    [Tooltip("If it's strong or weak against some types, 100 means that is a normal priority and damage, 200 will be super effective, and 0 will not be any effective")]
    public int strAgainstPlayer = 100;

	[Range(0, 100)]
    [Tooltip("If it would prefer more to attack the player instead of other AIs, it may be always numbers greater than 80 for example.")]
    public int priorityAgainstPlayer = 80;

	[Range(0, 100)]
    [Tooltip("If it's already attacking someone, it would be difficult to change priorities, more if they are close, so this value will allow us to prefer the target that we got before")]
    public int weightOfChangingTargets = 15;

    [Range(0, 100)]
    [Tooltip("The higher this number the more unlikely will attack an enemy through the walls")]
    public int weightOfAttackingThroughWalls = 100;

    [Range(0, 200)]
    [Tooltip("Movement speed for the unit in m/s")]
    public int speed = 10;
    [Range(0f, 10f)]
    [Tooltip("Speed of the unit to fire, 1 means 10 seconds, while 100 means 0.1 seconds to shoot \n [Formula is 2/(value*0.2) : this are the seconds]")]

    public float fireRate = 1f;


    [Range(0f, 10f)]
    [Tooltip("Seconds to wait before firing the melee bullet, used to make melee attack match the melee bullet.")]
    public float fireMeleeBulletDelay = .5f;

	[Range(0, 100)]
    [Tooltip("AI can see enemies closer than this distance")]
    public int rangeOfView = 60;

	[Range(2, 100)]
    [Tooltip("AI will attack enemies closer than this distance")]
    public int rangeOfAttack = 40;

    [Range(2, 100)]
    [Tooltip("Melee AIs will engage enemies closer than this distance")]
    public int rangeForEngage = 15;

    [Range(0, 100)]
    [Tooltip("This is a percentage that will divide the distance between unit and target, so if you think distance is IMPORTANT for making targeting choices, leave it at 100")]
    public int importanceOfDistanceAtTargeting = 100;

    int rangeBulletSpeed = 80;
    int meleeBulletSpeed = 3;

    [Range(0f, 100f)]
    [Tooltip("The probability that the special ability takes effect (?)")]
    public int specialAbilityChance = 20;

    [Tooltip("All the actions the AI is able to potentially perform")]
    public List<GoapAttributes> actions;
    public Special_Abilities specialAbility;

    public int delayToShoot; 
    public int meleeDelayToShoot;
	public bool isFakePlayer;

    public AiStats() { }

    public int GetBulletSpeed() {
        return (type == EnemyType.MeleeAi) ? meleeBulletSpeed : rangeBulletSpeed;
    }

    public int GetChecksum() {

            int aiChecksum = 13
                        + maxHp.GetHashCode() * 23
                        + hp.GetHashCode() * 21
                        + baseStr.GetHashCode() * 19
                        + armour.GetHashCode() * 17
                        + numberOfUpgrades.GetHashCode() * 27
                        + strAgainstMeleeAI.GetHashCode() * 29
                        + strAgainstRangeAI.GetHashCode() * 31
                        + strAgainstTankAI.GetHashCode() * 37
                        + strAgainstPlayer.GetHashCode() * 41
                        + priorityAgainstPlayer.GetHashCode() * 3
                        + weightOfChangingTargets.GetHashCode() * 51
                        + speed.GetHashCode() * 94
                        + fireRate.Checksum() * 87
                        + rangeOfView.GetHashCode() * 83
                        + rangeOfAttack.GetHashCode() * 42
                        + importanceOfDistanceAtTargeting.GetHashCode() * 15
                        + rangeBulletSpeed.GetHashCode() * 9
                        + specialAbility.GetHashCode() * 89
                        + specialAbilityChance.GetHashCode() * 98

                    + delayToShoot.GetHashCode() * 23
                    + meleeDelayToShoot.GetHashCode() * 17;


            return aiChecksum;
    }

    public int GetQuickChecksum() {

            int aiChecksum
                = 13
                + hp * 21
                + numberOfUpgrades * 27;
            return aiChecksum;
    }
    public int GetUltraQuickChecksum() {
        return hp * 21;
    }

    public string ProvideChecksumDiagnostics( int indentationLevel ) {
#if UNITY_EDITOR
        StringBuilder builder = new StringBuilder();
#else
        StringBuilder builder = new StringBuilder( 512 );
#endif
        string indent = indentationLevel.ToIndent();
        builder.AppendFormat( "{0}maxHp: {1}\n", indent, maxHp.GetHashCode() );
        builder.AppendFormat( "{0}hp: {1}\n", indent, hp.GetHashCode() );
        builder.AppendFormat( "{0}baseStr: {1}\n", indent, baseStr.GetHashCode() );
        builder.AppendFormat( "{0}armour: {1}\n", indent, armour.GetHashCode() );
        builder.AppendFormat( "{0}numberOfUpgrades: {1} \n", indent, numberOfUpgrades.GetHashCode() );
        builder.AppendFormat( "{0}strAgainstMeleeAI: {1}\n", indent, strAgainstMeleeAI.GetHashCode() );
        builder.AppendFormat( "{0}strAgainstRangeAI: {1}\n", indent, strAgainstRangeAI.GetHashCode() );
        builder.AppendFormat( "{0}strAgainstTankAI: {1} \n", indent, strAgainstTankAI.GetHashCode() );
        builder.AppendFormat( "{0}strAgainstPlayer: {1} \n", indent, strAgainstPlayer.GetHashCode() );
        builder.AppendFormat( "{0}priorityAgainstPlayer: {1} \n", indent, priorityAgainstPlayer.GetHashCode() );
        builder.AppendFormat( "{0}weightOfChangingTargets: {1}\n", indent, weightOfChangingTargets.GetHashCode() );
        builder.AppendFormat( "{0}weightOfAttackingThroughWalls: {1}\n", indent, weightOfAttackingThroughWalls.GetHashCode() );
        builder.AppendFormat( "{0}speed: {1}\n", indent, speed.GetHashCode() );
        builder.AppendFormat( "{0}fireRate: {1}\n", indent, fireRate.Checksum() );
        builder.AppendFormat( "{0}fireMeleeBulletDelay: {1}\n", indent, fireMeleeBulletDelay.Checksum() );
        builder.AppendFormat( "{0}rangeOfView: {1} \n", indent, rangeOfView.GetHashCode() );
        builder.AppendFormat( "{0}rangeOfAttack: {1}\n", indent, rangeOfAttack.GetHashCode() );
        builder.AppendFormat( "{0}rangeForEngage: {1}\n", indent, rangeForEngage.GetHashCode() );
        builder.AppendFormat( "{0}importanceOfDistanceAtTargeting: {1}\n", indent, importanceOfDistanceAtTargeting.GetHashCode() );
        builder.AppendFormat( "{0}bulletSpeed: ranged: {1} melee: {2}\n", indent, rangeBulletSpeed.GetHashCode(), meleeBulletSpeed.GetHashCode() );

        builder.AppendFormat( "{0}delayToShoot: ranged: {1} melee: {2}\n", indent, delayToShoot.GetHashCode(), meleeDelayToShoot.GetHashCode() );
        builder.AppendFormat( "{0}specialAbility: {1} \n", indent, specialAbility.GetHashCode() );
        builder.AppendFormat( "{0}specialAbilityChance: {1}\n", indent, specialAbilityChance.GetHashCode() );
        return builder.ToString();
    }
    public int maxHitPoints {get { return maxHp;} }
    public int currentHitPoints{ get { return hp; } }
    public float recentHitPoints { get; set; }
    public float maxChangeToRecentHpPerStep { private get; set; }
    public void UpdateRecentHp() {
        recentHitPoints = Mathf.MoveTowards( recentHitPoints, hp, maxChangeToRecentHpPerStep );
    }
}
