/*
 * Checks whether an AI world-state precondition fits what an action needs, returning true on a
 * match and logging a Unity warning otherwise. The enemy and ally checks each accept three range
 * properties, the target check accepts both sets, and the equality check needs an exact match.
 */
using UnityEngine;

public static class AiWorldStatePropertiesExtension
{

	public static bool RequiresEnemy(this AiWorldStateProperties prop)
	{
		// Properties not listed fall through as false, so AnyAllyInCloseRange returns false here
		// and logs.
		bool requiresEnemy = false;
		switch (prop)
		{
			case AiWorldStateProperties.AnyEnemyInViewingRange:
			case AiWorldStateProperties.AnyEnemyInAttackingRange:
			case AiWorldStateProperties.AnyEnemyInCloseRange:
				requiresEnemy = true;
				break;
		}

		if (!requiresEnemy)
		{
			Debug.LogWarningFormat(
				"AI Action requires an enemy, but got precondition {0}",
				prop);
		}

		return requiresEnemy;
	}

	public static bool RequiresAlly(this AiWorldStateProperties prop)
	{
		bool requiresAlly = false;
		switch (prop)
		{
			case AiWorldStateProperties.AnyAllyInViewingRange:
			case AiWorldStateProperties.AnyAllyInAttackingRange:
			case AiWorldStateProperties.AnyAllyInCloseRange:
				requiresAlly = true;
				break;
		}

		if (!requiresAlly)
		{
			Debug.LogWarningFormat(
				"AI Action requires an ally, but got precondition {0}",
				prop);
		}

		return requiresAlly;
	}

	public static bool RequiresTarget(this AiWorldStateProperties prop)
	{
		// Accepts the union of the enemy and ally sets, so anything passing either check passes
		// here.
		bool requiresTarget = false;
		switch (prop)
		{
			case AiWorldStateProperties.AnyEnemyInViewingRange:
			case AiWorldStateProperties.AnyEnemyInAttackingRange:
			case AiWorldStateProperties.AnyEnemyInCloseRange:
			case AiWorldStateProperties.AnyAllyInViewingRange:
			case AiWorldStateProperties.AnyAllyInAttackingRange:
			case AiWorldStateProperties.AnyAllyInCloseRange:
				requiresTarget = true;
				break;
		}

		if (!requiresTarget)
		{
			Debug.LogWarningFormat(
				"AI Action requires an target, but got precondition {0}",
				prop);
		}

		return requiresTarget;
	}

	public static bool MustBe(this AiWorldStateProperties prop, AiWorldStateProperties expected)
	{
		bool areEqual = prop == expected;
		if (!areEqual)
		{
			// The format indices put the expected value at {1} and the actual property at {0}.
			Debug.LogWarningFormat(
				"AI Action expected a precondition of {1}, but got precondition {0}",
				prop, expected);
		}

		return areEqual;
	}

	public static bool HasNoSpecificRequirement(this AiWorldStateProperties prop)
	{
		// Returns true for every property and never logs.
		return true;
	}
}
