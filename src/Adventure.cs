using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The entry point of an adventure: its name in the Adventures list, the giver slot at home
/// (AdventureFactory.entryPointSlots[giverId]) and the screen it opens with. Its id tells the
/// region (Region.entrypointOffsets).
/// </summary>
public class Adventure
{
    /// <summary>
    /// Marks a career carries (PlayerController.AddTag) and a fight's arena (AdventureManager.GetCombatScene).
    /// Saved as integers: append new tags at the end.
    /// </summary>
    public enum Tag
    {
        None,
        Married,
        CombatRandom,
        CombatEmpty,
        CombatForest,
        CombatHill,
        CombatSmallVillage,
        CombatCliffside,
        CombatCampsite,
        CombatHillfort,
        CombatNight,
        CombatDarkForest,
        CombatKantele,
        CombatCursedForest,
        CombatVillage,
        CombatHuntingCabin,
        CombatHome,
        CombatGathering,
        CombatBroadhouse,
        CombatThickwoodBridge,
        CombatThickwoodClearing,
        CombatThickwoodHill,
        CombatThickwoodHuntingCabin,
        CombatThickwoodLoneCabin,
        CombatThickwoodPit,
        CombatForeignChieftainsHall,
        CombatForeignPlatform,
        CombatForeignSacredStones,
        CombatForeignWild,
        CombatRuinsCabin,
        CombatRuinsEastForest,
        CombatRuinsEastRuins,
        CombatRuinsEastShelter,
        CombatRuinsHarbor,
        CombatRuinsWestForest,
        CombatRuinsWestRuins,
        CombatRuinsWestShelter
    }

    public int id;
    public string adventureName;
    public int giverId;
    public int startScreenId;
    /// <summary>
    /// Offered again after it was taken (AdventureFactory.Init).
    /// </summary>
    public bool repeatable;

    public Adventure(int id, string adventureName, int giverId, int startScreenId)
    {
        this.id = id;
        this.adventureName = adventureName;
        this.giverId = giverId;
        this.startScreenId = startScreenId;
    }
}
