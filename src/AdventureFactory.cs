using UnityEngine;
using System;
using System.Collections;
using System.Collections.Generic;
using MiniJSON;

/// <summary>
/// Reads the adventure content from Resources "adventures" (JSON) on first use: the entry points
/// with their screens and choices, and the characters met in them. Init picks, for the current
/// region, the adventure each giver at home offers.
/// </summary>
public static class AdventureFactory
{
    public const string dataPath = "adventures";

    public static event Action OnInitReady;

    public static Dictionary<int, Adventure> entryPoints = new Dictionary<int, Adventure>();
    /// <summary>
    /// Indexed by giverId: the adventure that giver offers now, or null.
    /// </summary>
    public static List<Adventure> availableAdventures = new List<Adventure>();
    /// <summary>
    /// The givers of the loaded scene by giverId; each AdventureGiver adds itself.
    /// </summary>
    public static Dictionary<int, Transform> entryPointSlots = new Dictionary<int, Transform>();

    static Dictionary<int, Dictionary<int, AdventureScreen>> screens = new Dictionary<int, Dictionary<int, AdventureScreen>>();
    static Dictionary<int, Hashtable> characters = new Dictionary<int, Hashtable>();

    static AdventureFactory()
    {
        Load();
    }

    static void Load()
    {
        TextAsset asset = Resources.Load(dataPath) as TextAsset;
        Hashtable data = asset != null ? Json.Deserialize(asset.text) as Hashtable : null;
        if (data == null)
        {
            Debug.LogError("No adventure data in Resources " + dataPath);
            return;
        }

        foreach (Hashtable c in (ArrayList)data["characters"])
        {
            characters[ToInt(c["id"])] = c;
        }

        foreach (Hashtable a in (ArrayList)data["adventures"])
        {
            Adventure adventure = new Adventure(ToInt(a["id"]), (string)a["name"], ToInt(a["giver"]), ToInt(a["start"]));
            adventure.repeatable = a["repeatable"] is bool && (bool)a["repeatable"];
            entryPoints[adventure.id] = adventure;

            Dictionary<int, AdventureScreen> adventureScreens = new Dictionary<int, AdventureScreen>();
            foreach (Hashtable s in (ArrayList)a["screens"])
            {
                AdventureScreen screen = new AdventureScreen();
                screen.id = ToInt(s["id"]);
                screen.title = (string)s["title"];
                screen.text = (string)s["text"];
                screen.imageId = s["image"] as string;
                if (s["choices"] != null)
                {
                    foreach (Hashtable ch in (ArrayList)s["choices"])
                    {
                        screen.choices.Add(MakeChoice(ch));
                    }
                }
                adventureScreens[screen.id] = screen;
            }
            screens[adventure.id] = adventureScreens;
        }
    }

    static AdventureChoice MakeChoice(Hashtable ch)
    {
        AdventureChoice choice = new AdventureChoice();
        choice.id = ToInt(ch["id"]);
        choice.text = (string)ch["text"];
        choice.nextScreenId = ToInt(ch["next"]);
        choice.isFight = ch["fight"] != null;
        choice.characterId = ToInt(ch["fight"]);
        choice.costMoney = ToInt(ch["cost"]);
        choice.money = ToInt(ch["money"]);
        choice.glory = ToInt(ch["glory"]);
        choice.memory = ch["memory"] as string;
        if (ch["gloryCombat"] != null)
        {
            choice.gloryCombat = Convert.ToSingle(ch["gloryCombat"]);
        }
        choice.isGlorious = ch["glorious"] is bool && (bool)ch["glorious"];
        if (ch["tags"] != null)
        {
            ArrayList tags = (ArrayList)ch["tags"];
            choice.tags = new Adventure.Tag[tags.Count];
            for (int i = 0; i < tags.Count; i++)
            {
                choice.tags[i] = (Adventure.Tag)Enum.Parse(typeof(Adventure.Tag), (string)tags[i]);
            }
        }
        choice.requiredMemory = ch["requiresMemory"] as string;
        if (ch["requiresTag"] != null)
        {
            choice.requiredTag = (Adventure.Tag)Enum.Parse(typeof(Adventure.Tag), (string)ch["requiresTag"]);
        }
        choice.requiredPerk = ch["requiresPerk"] as string;
        return choice;
    }

    /// <summary>
    /// Numbers come from MiniJSON as long; a missing value is 0.
    /// </summary>
    static int ToInt(object value)
    {
        return value == null ? 0 : Convert.ToInt32(value);
    }

    /// <summary>
    /// Called by Home when its scene is ready. Each giver of the scene offers the first adventure of
    /// the region (by id) given by it that the career has not taken yet, or a repeatable one.
    /// </summary>
    public static void Init(RegionId region)
    {
        availableAdventures.Clear();
        List<int> ids = new List<int>(entryPoints.Keys);
        ids.Sort();
        foreach (int id in ids)
        {
            Adventure adventure = entryPoints[id];
            if (Region.GetEntrypointRegion(id) != region || !entryPointSlots.ContainsKey(adventure.giverId))
            {
                continue;
            }
            if (!adventure.repeatable && Player.GetCareerData().adventures.Contains(id))
            {
                continue;
            }
            while (availableAdventures.Count <= adventure.giverId)
            {
                availableAdventures.Add(null);
            }
            if (availableAdventures[adventure.giverId] == null)
            {
                availableAdventures[adventure.giverId] = adventure;
            }
        }

        if (OnInitReady != null)
        {
            OnInitReady();
        }
    }

    public static AdventureScreen GetScreen(int screenId, int entryPointId)
    {
        Dictionary<int, AdventureScreen> adventureScreens;
        AdventureScreen screen;
        if (screens.TryGetValue(entryPointId, out adventureScreens) && adventureScreens.TryGetValue(screenId, out screen))
        {
            return screen;
        }
        Debug.LogError("No screen " + screenId + " in adventure " + entryPointId);
        return null;
    }

    /// <summary>
    /// The choice on the screen given, else on another screen of the adventure: once a choice has
    /// led on, the saved screen is the one it led to. Choice ids are unique within an adventure.
    /// </summary>
    public static AdventureChoice GetChoice(int adventureId, int screenId, int choiceId)
    {
        Dictionary<int, AdventureScreen> adventureScreens;
        AdventureScreen screen;
        if (screens.TryGetValue(adventureId, out adventureScreens))
        {
            List<AdventureScreen> search = new List<AdventureScreen>(adventureScreens.Values);
            if (adventureScreens.TryGetValue(screenId, out screen))
            {
                search.Insert(0, screen);
            }
            foreach (AdventureScreen s in search)
            {
                foreach (AdventureChoice choice in s.choices)
                {
                    if (choice.id == choiceId)
                    {
                        return choice;
                    }
                }
            }
        }
        Debug.LogError("No choice " + adventureId + "-" + screenId + "-" + choiceId);
        return null;
    }

    /// <summary>
    /// A new CharacterData on every call, so a fight never changes the definition. A name starting
    /// with "_" marks a template for GenericOpponent.
    /// </summary>
    public static CharacterData GetCharacter(int characterId)
    {
        Hashtable c;
        if (!characters.TryGetValue(characterId, out c))
        {
            Debug.LogError("No character " + characterId);
            return null;
        }
        CharacterData data = new CharacterData();
        data.id = characterId;
        data.name = (string)c["name"];
        data.level = ToInt(c["level"]);
        data.gender = (Gender)Enum.Parse(typeof(Gender), (string)c["gender"]);
        data.isAlive = true;
        foreach (object perk in (ArrayList)c["perks"])
        {
            data.AddPerk((string)perk);
        }
        if (c["equipment"] != null)
        {
            foreach (object item in (ArrayList)c["equipment"])
            {
                data.equipment.Add((string)item);
            }
        }
        data.AutoSelectEquipment();
        return data;
    }

    /// <summary>
    /// Lets go of the screens' pictures, e.g. before a fight.
    /// </summary>
    public static void ClearMemory()
    {
        foreach (Dictionary<int, AdventureScreen> adventureScreens in screens.Values)
        {
            foreach (AdventureScreen screen in adventureScreens.Values)
            {
                screen.ReleaseImage();
            }
        }
    }

    public static int GetRegionEntrypointCount(RegionId region)
    {
        int count = 0;
        foreach (int id in entryPoints.Keys)
        {
            if (Region.GetEntrypointRegion(id) == region)
            {
                count++;
            }
        }
        return count;
    }
}
