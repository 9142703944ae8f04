/*
 * Maps region ids to entrypoint number ranges and display names, tracks the current region, and
 * switches scenes. LoadRegion loads the scene named after the RegionId member, so scene names must
 * match those member names. RegionEntry removes itself when its non-Home region has no
 * entrypoints, and it loads its region on OnPlayerActivate.
 */
using System.Collections.Generic;
using UnityEngine.SceneManagement;
using UnityEngine;

public static class Region
{
    public static RegionId current = RegionId.Home;

    public static readonly Dictionary<RegionId, int> entrypointOffsets = new Dictionary<RegionId, int>()
    {
        {RegionId.Home,0},
        {RegionId.RuinedVillage,100},
        {RegionId.ForeignStronghold,200},
        {RegionId.Thickwood,300}
    };

    public static readonly Dictionary<RegionId, string> regionNames = new Dictionary<RegionId, string>()
    {
        {RegionId.Home, "Home"},
        {RegionId.RuinedVillage, "Ruined Village"},
        {RegionId.ForeignStronghold, "Foreign Stronghold"},
        {RegionId.Thickwood, "Thickwood"}
    };

    // Gets the region based on entrypoint offset
    // e.g. ruined village entrypoints -> 100-199
    //      new regions' entrypoints -> 300-399
    // !!! remember to fill entrypointOffsets above as needed !!!
    public static RegionId GetEntrypointRegion(int entrypointId)
    {
        // Returns the first entry, in enumeration order, whose offset exceeds entrypointId - 100.
        // For 150 that value is 50, which is not below 0 but is below 100, giving RuinedVillage;
        // ids of 400 and above give Undefined.
        foreach (KeyValuePair<RegionId, int> kv in entrypointOffsets)
        {
            if (entrypointId - 100 < kv.Value)
            {
                return kv.Key;
            }
        }

        return RegionId.Undefined;
    }

    public static string GetRegionName(RegionId region)
    {
        if (regionNames.ContainsKey(region))
            return regionNames[region];
        else
            return "Unknown";
    }

    public static void LoadRegion(RegionId region)
    {
        if(region == RegionId.Undefined)
            region = RegionId.Home;

        if(Home.Instance != null)
        {
            // Saved under Region.current before SetRegion runs; OnEnterHome adds this offset back
            // to the spawn point.
            Player.GetCareerData().SetRegionPosition(Region.current, PlayerController.Instance.character.transform.position - Home.Instance.playerSpawnPos.position);
        }

        LoadingScreen.SetLoading(true);

        Player.GetCareerData().SetRegion(region);
        SceneManager.LoadScene(region.ToString());
    }
}

public class RegionEntry : MonoBehaviour {

	public RegionId region;

    void OnEnable()
    {
        AdventureFactory.OnInitReady += OnInitReady;
    }

    void OnDisable()
    {
        AdventureFactory.OnInitReady -= OnInitReady;
    }

    void OnInitReady()
    {
        if (region != RegionId.Home && AdventureFactory.GetRegionEntrypointCount(region) == 0)
        {
            GameObject.Destroy(gameObject);
        }
    }

	void OnPlayerActivate()
	{
        Region.LoadRegion(region);
    }
}
