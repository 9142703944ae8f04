/*
 * Computes level thresholds and combat experience rewards, with constants chosen by data version
 * (version 1 versus any later one). CanLevelUp compares a career's experience with the next
 * threshold, up to level 18.
 */
using UnityEngine;

public static class Experience {

	public const int levelMultiplyerV1 = 190;
	public const int combatBaseV1 = 180;

	public const int levelMultiplyerV2 = 150;
	public const int combatBaseV2 = 200;

	public const float levelDifferenceFactor = 0.1f;
	public const float minLevelDiff = 0.25f;

	public const int levelCap = 18;
	
	public static int GetExpForLevel (int level, int dataVersion) {
		int multiplier = levelMultiplyerV1;
		if (dataVersion > 1) {
			multiplier = levelMultiplyerV2;
		}
		// The threshold is a total, not an increment: at version 2, level 3 needs 2 * 3 * 150 =
		// 900, and level 1 needs 0.
		return (level-1) * level * multiplier;
	}

	public static int GetExpForNextLevel (int currentLevel, int dataVersion) {
		return GetExpForLevel(currentLevel + 1, dataVersion);
	}

	public static int GetCombatExperience (CharacterData character, CharacterData opponent, int dataVersion) {
		int baseValue = combatBaseV1;
		if (dataVersion > 1) {
			baseValue = combatBaseV2;
		}
		// At version 2, an opponent two levels higher gives 200 * 1.2 = 240. The 0.25 floor holds
		// the reward at 50 for opponents eight or more levels lower.
		return Mathf.RoundToInt(baseValue * Mathf.Max(minLevelDiff, 1f + (opponent.level - character.level) * levelDifferenceFactor));
	}

	public static bool CanLevelUp (CareerData career, CharacterData character) {
		if (character.level >= levelCap) {
			return false;
		}
		if (GetExpForNextLevel(character.level, career.version) <= 0) {
			return false;
		}
		if (career.experience < GetExpForNextLevel(character.level, career.version)) {
			return false;
		}
		return true;
	}

}
