/*
 * Holds player-wide save data kept apart from CharacterData and CareerData. It stores epic points,
 * the last screen, choice and adventure, a State, combat stats, user and leaderboard ids, and an
 * editable default name for each religion and gender. LoadSyncV1 reads it as one serialized object
 * under the PlayerData key and falls back to a fresh instance, while GetLegacy rebuilds it field
 * by field from separate keys. Each default name field starts as the matching constant, and
 * GetConstName returns that constant regardless of later edits.
 */
using System;
using SaveManagers;

#pragma warning disable 618

#region Interface
[Serializable]
public class PlayerData
{
    public int lastScreen = 0;
    public int lastChoice = 0;
    public int lastAdventureId = 0;
    public int epicPoints = 0;
    public bool enableCombatInfo = false;

#region Enums
    /// <summary>
    /// Values are implicit, 0 to 9 in declaration order, and GetLegacy casts stored ints straight
    /// to State, so reordering or inserting members changes what saved numbers mean.
    /// </summary>
    public enum State
    {
        GameOver,
        Home,
        Adventure,
        CombatIntro,
        Combat,
        CombatOutro,
        Funeral,
        Levelup,
        Aging,
        CharacterSelect
    }
#endregion

    public string userName = string.Empty;

    public string customLeaderboardId = string.Empty;

    public State playerState;

    public CombatStats combatStats;

    public const string constNameChristianMale = "Matthew";
    /// <summary>
    /// Each editable name starts as its constant. SetDefaultName changes only the field, and
    /// GetLegacy replaces it only when a non-empty stored string exists.
    /// </summary>
    public string defaultNameChristianMale = PlayerData.constNameChristianMale;

    public const string constNamePaganMale = "Morningthaw";
    public string defaultNamePaganMale = PlayerData.constNamePaganMale;

    public const string constNameWorldlyMale = "Masa";
    public string defaultNameWorldlyMale = PlayerData.constNameWorldlyMale;

    public const string constNameChristianFemale = "Mary";
    public string defaultNameChristianFemale = PlayerData.constNameChristianFemale;

    public const string constNamePaganFemale = "Winterberry";
    public string defaultNamePaganFemale = PlayerData.constNamePaganFemale;

    public const string constNameWorldlyFemale = "Maija";
    public string defaultNameWorldlyFemale = PlayerData.constNameWorldlyFemale;

    public Gender preferredGender = Gender.Male;

    /// <summary>
    /// Returns the serialized object stored under PlayerData, or a new default one when nothing is
    /// stored, so callers never get null from here.
    /// </summary>
    public static PlayerData LoadSyncV1() {
        PlayerData wrapper = SaveManager.Instance.GetSerializable<PlayerData>("PlayerData");

        if (wrapper == null)
        {
            wrapper = new PlayerData();
        }

        return wrapper;
    }

    /// <summary>
    /// Builds a PlayerData from the separate keys of a SaveManagerLegacy. Null or empty name
    /// strings keep the constant defaults, while the state and the last-screen, choice and
    /// adventure fields take whatever GetInt returns.
    /// </summary>
    public static PlayerData GetLegacy(SaveManagerLegacy saveManager)
    {
        PlayerData data = new PlayerData();

        data.epicPoints = saveManager.GetInt("player_epicpoints");

        string defaultName = string.Empty;
        defaultName = saveManager.GetString("player_defaultnamechristian");
        if (defaultName != null && defaultName != string.Empty)
        {
            data.defaultNameChristianMale = defaultName; 
        }

        defaultName = saveManager.GetString("player_defaultnamepagan");
        if (defaultName != null && defaultName != string.Empty)
        {
            data.defaultNamePaganMale = defaultName;
        }

        defaultName = saveManager.GetString("player_defaultnameworldly");
        if (defaultName != null && defaultName != string.Empty)
        {
            data.defaultNameWorldlyMale = defaultName;
        }

        defaultName = saveManager.GetString("player_defaultnamechristianfemale");
        if (defaultName != null && defaultName != string.Empty)
        {
            data.defaultNameChristianFemale = defaultName;
        }

        defaultName = saveManager.GetString("player_defaultnamepaganfemale");
        if (defaultName != null && defaultName != string.Empty)
        {
            data.defaultNamePaganFemale = defaultName;
        }

        defaultName = saveManager.GetString("player_defaultnameworldlyfemale");
        if (defaultName != null && defaultName != string.Empty)
        {
            data.defaultNameWorldlyFemale = defaultName;
        }

        data.playerState = (State) saveManager.GetInt("player_state");

        data.lastChoice = saveManager.GetInt("player_lastchoice");
        data.lastScreen = saveManager.GetInt("player_lastscreen");
        data.lastAdventureId = saveManager.GetInt("player_lastadventure");

        // New in 3.4
        if (saveManager.HasInt("preferred_gender"))
        {
            // Read only when the key exists; otherwise the Male field default stays. A stored 2
            // becomes Female and every other number becomes Male.
            int preferences = saveManager.GetInt("preferred_gender");
            if (preferences == 2)
            {
                data.preferredGender = Gender.Female;
            }
            else
            {
                data.preferredGender = Gender.Male;
            }
        }

        return data;
    }
#endregion 
#region Utils

    /// <summary>
    /// Default names are props. Maybe localization would be wanted in near future.
    /// </summary>
    /// <param name="data">reading gender and religion - applied as well to default names</param>
    /// <returns></returns>
    public static string GetConstName(CharacterData data)
    {
        // Christian and Worldly are matched explicitly, and every other religion gets the Pagan
        // constant. GetDefaultName matches Pagan instead and falls back to Worldly, so for a
        // religion value outside these three the two methods pick different names.
        if (data.gender == Gender.Female)
        {
            if (data.religion == Religion.Christian)
            {
                return PlayerData.constNameChristianFemale;
            }
            else if (data.religion == Religion.Worldly)
            {
                return PlayerData.constNameWorldlyFemale;
            }
            else
            {
                return PlayerData.constNamePaganFemale;
            }
        }
        else
        {
            if (data.religion == Religion.Christian)
            {
                return PlayerData.constNameChristianMale;
            }
            else if (data.religion == Religion.Worldly)
            {
                return PlayerData.constNameWorldlyMale;
            }
            else
            {
                return PlayerData.constNamePaganMale;
            }
        }
    }

    /// <summary>
    /// Writes the slot that GetDefaultName reads for the same religion and gender, so the two need
    /// the same branch order; a religion other than Christian or Pagan lands in the Worldly slot.
    /// </summary>
    public void SetDefaultName(string name, Religion religion, Gender gender)
    {
        if (gender == Gender.Female)
        {
            if (religion == Religion.Christian)
            {
                defaultNameChristianFemale = name;
            }
            else if (religion == Religion.Pagan)
            {
                defaultNamePaganFemale = name;
            }
            else
            {
                defaultNameWorldlyFemale = name;
            }
        }
        else
        {
            if (religion == Religion.Christian)
            {
                defaultNameChristianMale = name;
            }
            else if (religion == Religion.Pagan)
            {
                defaultNamePaganMale = name;
            }
            else
            {
                defaultNameWorldlyMale = name;
            }
        }
    }

    /// <summary>
    /// Returns the default name for the given religion and gender.
    /// </summary>
    /// <param name="religion"></param>
    /// <returns></returns>
    public string GetDefaultName(Religion religion, Gender gender)
    {
        // Females get the female slots, and any other gender value gets the male ones.
        if (gender == Gender.Female)
        {
            if (religion == Religion.Christian)
            {
                return defaultNameChristianFemale;
            }
            else if (religion == Religion.Pagan)
            {
                return defaultNamePaganFemale;
            }
            else
            {
                return defaultNameWorldlyFemale;
            }
        }
        else
        {
            if (religion == Religion.Christian)
            {
                return defaultNameChristianMale;
            }
            else if (religion == Religion.Pagan)
            {
                return defaultNamePaganMale;
            }
            else
            {
                return defaultNameWorldlyMale;
            }
        }
    }
#endregion
}
