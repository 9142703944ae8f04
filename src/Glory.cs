/*
 * Computes glory awards from combat, wealth and perks, and maps a glory total to a tier number and
 * a matching label. Combat glory is the base amount scaled by both characters' combined level
 * times a factor the caller supplies. Perk bonuses are summed separately from personal perks,
 * equipment perks and home upgrades. GetGloryLevel and GetGloryDescription use the same
 * thresholds, so a tier index and its label always line up. The class holds no state; every method
 * is a pure calculation over its arguments.
 */
using UnityEngine;

public static class Glory {
    public const int baseGlory = 100;
    public const float levelDiffMultiplyer = 0.25f;
    public const float minLevelDiff = 0.25f;

    public static int GetCombatGlory(CharacterData character, CharacterData opponent, float gloryFactor, bool isVictory) {
        // Example: levels 3 and 5 with gloryFactor 0.5 give (3 + 5) * 0.5 = 4, so 100 * 4 = 400
        // glory.
        return Mathf.RoundToInt(baseGlory * GetGloryFactor(character, opponent, gloryFactor));
    }

    public static float GetGloryFactor(CharacterData character, CharacterData opponent, float gloryFactor) {
        // Grows linearly with the combined level and gives 0 when both levels or the factor are 0.
        return (opponent.level + character.level) * gloryFactor;
    }

    /// <summary>
    /// Starts from 0, so the result is a bonus to add rather than a multiplier, and empty perk
    /// lists give 0.
    /// </summary>
    public static float GetPerkGloryFactor(CharacterData character, CharacterData opponent, bool isVictory, bool gloriousDeath) {
        var modifier = 0f;
        Perk perk;

        // Perks
        for (var i = 0; i < character.perks.Count; i++) {
            perk = Perk.Get(character.perks[i]);
            // The else-if chain lets each perk count at most once: AllGlory always counts,
            // DeathGlory only on a defeat and only when active before combat, and CombatGlory when
            // active whatever the outcome.
            if (perk.effectType == Perk.EffectType.AllGlory) {
                modifier += Perk.GetEffectStrength(perk);
            }
            else if (!isVictory && perk.effectType == Perk.EffectType.DeathGlory) {
                if (perk.IsActiveBeforeCombat(character, opponent, false)) modifier += Perk.GetEffectStrength(perk);
            }
            else if (perk.effectType == Perk.EffectType.CombatGlory && perk.IsActiveBeforeCombat(character, opponent, false)) {
                modifier += Perk.GetEffectStrength(perk);
            }
        }

        // Equipment perks
        for (var i = 0; i < character.equipmentPerks.Count; i++) {
            // Equipment perks and home upgrades are held as Perk objects, whereas personal perks
            // are looked up through Perk.Get.
            perk = character.equipmentPerks[i];
            if (perk.effectType == Perk.EffectType.AllGlory) {
                modifier += Perk.GetEffectStrength(perk);
            }
            else if (!isVictory && perk.effectType == Perk.EffectType.DeathGlory) {
                if (perk.IsActiveBeforeCombat(character, opponent, false)) modifier += Perk.GetEffectStrength(perk);
            }
            else if (perk.effectType == Perk.EffectType.CombatGlory && perk.IsActiveBeforeCombat(character, opponent, false)) {
                modifier += Perk.GetEffectStrength(perk);
            }
        }

        // Home upgrades
        for (var i = 0; i < character.homeUpgrades.Count; i++) {
            perk = character.homeUpgrades[i];
            if (perk.effectType == Perk.EffectType.AllGlory) {
                modifier += Perk.GetEffectStrength(perk);
            }
            else if (!isVictory && perk.effectType == Perk.EffectType.DeathGlory) {
                if (perk.IsActiveBeforeCombat(character, opponent, false)) modifier += Perk.GetEffectStrength(perk);
            }
            else if (perk.effectType == Perk.EffectType.CombatGlory && perk.IsActiveBeforeCombat(character, opponent, false)) {
                modifier += Perk.GetEffectStrength(perk);
            }
        }

        return modifier;
    }

    public static float GetPerkAdventureGloryFactor(CharacterData character) {
        // Starts from 1 so the result can be used directly as a multiplier; for example, AllGlory
        // perks of strength 0.1 and 0.2 give 1.3.
        var modifier = 1f;
        Perk perk;

        // Perks
        for (var i = 0; i < character.perks.Count; i++) {
            perk = Perk.Get(character.perks[i]);
            // There is no opponent here, so only unconditional AllGlory perks are counted.
            if (perk.effectType == Perk.EffectType.AllGlory) {
                modifier += Perk.GetEffectStrength(perk);
            }
        }

        // Equipment perks
        for (var i = 0; i < character.equipmentPerks.Count; i++) {
            perk = character.equipmentPerks[i];
            if (perk.effectType == Perk.EffectType.AllGlory) {
                modifier += Perk.GetEffectStrength(perk);
            }
        }

        // Home upgrades
        for (var i = 0; i < character.homeUpgrades.Count; i++) {
            perk = character.homeUpgrades[i];
            if (perk.effectType == Perk.EffectType.AllGlory) {
                modifier += Perk.GetEffectStrength(perk);
            }
        }

        return modifier;
    }

    public static int GetWealthGlory(int money) {
        // Money below 100 earns nothing; otherwise the amount is capped at 1000, so 250 gives 250
        // and 5000 gives 1000.
        if (money < baseGlory) return 0;
        return Mathf.RoundToInt(Mathf.Clamp(money, 0f, 1000f));
    }

    public static int GetGloryLevel(int glory) {
        // Thresholds rise in order and the result runs from 0 to 8; for example, 5000 falls below
        // 8000 and returns 2.
        if (glory < 1200)
            return 0;
        if (glory < 4000)
            return 1;
        if (glory < 8000)
            return 2;
        if (glory < 14000)
            return 3;
        if (glory < 33600)
            return 4;
        if (glory < 48000)
            return 5;
        if (glory < 88000)
            return 6;
        return glory < 145600 ? 7 : 8;
    }

    public static string GetGloryDescription(int amount) {
        // Same thresholds as GetGloryLevel, so 5000 returns "Impressive", matching tier 2.
        if (amount < 1200)
            return "Mundane";
        if (amount < 4000)
            return "Ordinary";
        if (amount < 8000)
            return "Impressive";
        if (amount < 14000)
            return "Notable";
        if (amount < 33600)
            return "Extraordinary";
        if (amount < 48000)
            return "Heroic";
        if (amount < 88000)
            return "Legendary";
        return amount < 145600 ? "Eternal" : "Godlike";
    }
}
