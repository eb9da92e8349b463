/*
 * Holds an AI agent's picture of the world: one boolean per AiWorldStateProperties value, read and
 * written through an enum indexer, plus fixed-size arrays of per-enemy and per-ally state structs.
 * The full hash, the quick checksum and the diagnostics text make it possible to compare two
 * agents' states. Diagnostics list every substate but only the slots whose type is not None.
 */
using UnityEngine;
using System;
using System.Text;
public class AiWorldState: ProvidesChecksumDiagnostics {
	
	/// <summary>
	/// The indexer casts the enum straight to an array index, so this relies on the enum values
	/// running from 0 upward without gaps.
	/// </summary>
	readonly bool[] substate;

    // only the closest 6 enemies are tracked
    public EnemyState[] enemy;
    public EnemyState[] ally;

    // data retained for diagnostics only
    public string ownerName = "Unknown";

    public AiWorldState() {
        int maxSubstate = Enum.GetNames(typeof(AiWorldStateProperties)).Length;
        substate = new bool[maxSubstate];

        // Both arrays get the same length. Their structs start at defaults, so isAlive is false
        // until they are filled.
        int maxEnemies = (int)EnemyUnitIndexes.MAX_ENEMIES;
        enemy = new EnemyState[maxEnemies];
        ally = new EnemyState[maxEnemies];
        // Only the first property starts true; every other substate starts false.
        substate[0] = true;
    }

    public bool this[AiWorldStateProperties key] {
        get {
            return substate[(int)key];
        }
        set {
            substate[(int)key] = value;
        }
    }

    public int CountOfTrueStates() {
        int maxSubstate = Enum.GetNames(typeof(AiWorldStateProperties)).Length;
        int truthCount = 0;
        for (int i = 0; i < maxSubstate; ++i) {
            if (this[(AiWorldStateProperties)i]) truthCount++;
        }
        return truthCount;
    }

    public override int GetHashCode() {
        int hash = 1017;
        // Each true flag adds i+1 and each false flag subtracts it. For flags [true, false, true]
        // the result is 1017 + 1 − 2 + 3 = 1019.
        for (int i = 0; i < substate.Length; i++) {
            hash += (i + 1) * (substate[i] ? 1 : -1);
        }
        for (int i = 0; i < enemy.Length; i++) {
            // Each slot's hash is weighted by its index plus one, so the same states in a
            // different order give a different total.
            hash += (i + 1) * enemy[i].GetHashCode();
        }
        for (int i = 0; i < ally.Length; i++) {
            hash += (i + 1) * ally[i].GetHashCode();
        }
        return hash;
    }

    // quick checksum - only covers the substates
    public int GetQuickChecksum() {
        int hash = 1017;
        for (int i = 0; i < substate.Length; i++) {
            hash += (i + 1) * (substate[i] ? 1 : -1);
        }
        return hash;
    }

    public string ProvideChecksumDiagnostics( int indentationLevel ) {
        string indent = indentationLevel.ToIndent();
        StringBuilder builder = new StringBuilder();
        builder.Append( indent );
        for (int i = 0; i < substate.Length; i++) {
            builder.AppendFormat( "{0} -> {1}; ", (AiWorldStateProperties)i, substate[i] );
        }
        builder.AppendLine();
        for (int i = 0; i < enemy.Length; ++i) {
            if (enemy[i].type != EnemyType.None) {
                builder.AppendFormat( "{0}{1}. {2} #{3}\n", indent, i, enemy[i], enemy[i].GetHashCode() );
            }
        }
        for (int i = 0; i < ally.Length; ++i) {
            if (ally[i].type != EnemyType.None) {
                builder.AppendFormat( "{0}{1}. {2} #{3}\n", indent, i, ally[i], ally[i].GetHashCode() );
            }
        }

        return builder.ToString();
    }

    public struct EnemyState {
        public bool isAlive;

        public EnemyType type;

        public float distance;

        public bool isInViewRange;
        public bool isInAttackRange;
        public bool isInEngageRange;
        public bool isInLineOfSight;

        public byte gameCharacterId;


        public override string ToString() {
            return string.Format("a {0} {1} {2} m from me [gcid {3}]", isAlive ? "living" : "dead", type, distance, gameCharacterId);
        }

        /// <summary>
        /// isInLineOfSight and gameCharacterId are left out, so two states that differ only in
        /// those fields hash the same.
        /// </summary>
        public override int GetHashCode() {
            int hash = 23 + 193 * isAlive.GetHashCode() + 177 * type.GetHashCode() + 137 * distance.GetHashCode() + 147 * isInViewRange.GetHashCode() + 123 * isInAttackRange.GetHashCode() + 29 * isInEngageRange.GetHashCode();
            return hash;
        }

        /// <summary>
        /// Divides distance by the weight and rounds down. A distance of 250 with a weight of 50
        /// gives 5, and a distance of 25 with a weight of 100 gives 0.
        /// </summary>
        public int CostBasedOnDistance( float importanceOfDistanceAtTargeting ) {
            return Mathf.FloorToInt(distance / importanceOfDistanceAtTargeting);
            }
    }
}
