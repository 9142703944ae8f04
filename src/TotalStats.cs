/*
 * Lifetime statistics kept across all characters and serializable as one object. The constructor
 * sizes the clan and religion arrays to the number of Clan and Religion enum values, and
 * AddCharacter indexes them by casting those enums. LoadSyncV1 reads the serialized object with a
 * default fallback, and GetLegacy rebuilds it from separate keys. The Add methods update counters
 * and best results as characters are created, win and die.
 */
using UnityEngine;
using System.Collections.Generic;

[System.Serializable]
public class TotalStats
{
	public int sessionCount;
    public int gamesStarted;
    public int deaths;
    public int fights;
    public int victories;
    public int epicPointsSpent;
    public int moneySpent;
	public int totalGlory;
    public int moneyTakenToGrave;
    public int bestCareerGlory;
    public int eternalTournamentCount;
    public int bestDeath;
    public int bestWin;

	/// <summary>
	/// Starts at 1 for new stats; GetLegacy overwrites it with the stored value.
	/// </summary>
	public int maxLevel = 1;
	
	public int saveCount;

	public int[] charactersClan;
	public int[] charactersReligion;
	public int[] defeatedClans;
	public int[] defeatedReligions;
	public string bestCharacter = string.Empty;
	public string bestCharacterDeath = string.Empty;
	
	public List<string> purchases;

	public TotalStats()
	{
		charactersClan = new int[System.Enum.GetValues(typeof(Clan)).Length];
		charactersReligion = new int[System.Enum.GetValues(typeof(Religion)).Length];
		defeatedClans = new int[System.Enum.GetValues(typeof(Clan)).Length];
		defeatedReligions = new int[System.Enum.GetValues(typeof(Religion)).Length];
		
		purchases = new List<string>();
	}

    /// <summary>
    /// Returns the object stored under TotalStats, or a new one with sized arrays when none exists.
    /// </summary>
    public static TotalStats LoadSyncV1()
    {
        TotalStats wrapper = SaveManager.Instance.GetSerializable<TotalStats>("TotalStats");

        if (wrapper == null)
        {
            wrapper = new TotalStats();
        }

        return wrapper;
    }

    public static TotalStats GetLegacy(SaveManagers.SaveManagerLegacy saveManager)
	{
        TotalStats data = new TotalStats();

        data.gamesStarted = saveManager.GetInt("totalstats_gamesstarted");
        data.deaths = saveManager.GetInt("totalstats_deaths");
        data.fights = saveManager.GetInt("totalstats_fights");
        data.victories = saveManager.GetInt("totalstats_victories");
        data.epicPointsSpent = saveManager.GetInt("totalstats_epicpointsspent");
        data.moneySpent = saveManager.GetInt("totalstats_moneyspent");
        data.moneyTakenToGrave = saveManager.GetInt("totalstats_moneytakentograve");
        data.totalGlory = saveManager.GetInt("totalstats_totalglory");
        data.bestCareerGlory = saveManager.GetInt("totalstats_bestcareerglory");
        data.maxLevel = saveManager.GetInt("totalstats_maxlevel");

        data.eternalTournamentCount = saveManager.GetInt("totalstats_eternalTournamentCount");

        data.bestDeath = saveManager.GetInt("totalstats_bestdeath");

        data.bestWin = saveManager.GetInt("totalstats_bestwin");

		data.bestCharacter = saveManager.GetString("totalstats_bestcharacter");
		data.bestCharacterDeath = saveManager.GetString("totalstats_bestcharacterdeath");
		
        // Each array is read by position from a semicolon-separated list: "3;x;5" gives 3, 0, 5.
        // Entries past the array length are dropped, and positions with no entry stay 0.
        string stats = saveManager.GetString("totalstats_defeatedclans");
		if (stats != null && stats != string.Empty)
		{
			string[] splitStr = stats.Split(';');
			int value = 0;
            for (int i = 0; i < splitStr.Length && i < data.defeatedClans.Length; i++)
			{
				if (int.TryParse(splitStr[i], out value) )
				{
					data.defeatedClans[i] = value;
				}
				else
				{
					data.defeatedClans[i] = 0;
				}
			}
		}
        stats = saveManager.GetString("totalstats_defeatedreligions");
		if (stats != null && stats != string.Empty)
		{
			string[] splitStr = stats.Split(';');
			int value = 0;
            for (int i = 0; i < splitStr.Length && i < data.defeatedReligions.Length; i++)
			{
				if (int.TryParse(splitStr[i], out value) )
				{
					data.defeatedReligions[i] = value;
				}
				else
				{
					data.defeatedReligions[i] = 0;
				}
			}
		}

        stats = saveManager.GetString("totalstats_charactersclan");
		if (stats != null && stats != string.Empty)
		{
			string[] splitStr = stats.Split(';');
			int value = 0;
            for (int i = 0; i < splitStr.Length && i < data.charactersClan.Length; i++)
			{
				if (int.TryParse(splitStr[i], out value) )
				{
					data.charactersClan[i] = value;
				}
				else
				{
					data.charactersClan[i] = 0;
				}
			}
		}
        stats = saveManager.GetString("totalstats_charactersreligion");
		if (stats != null && stats != string.Empty)
		{
			string[] splitStr = stats.Split(';');
			int value = 0;
            for (int i = 0; i < splitStr.Length && i < data.charactersReligion.Length; i++)
			{
				if (int.TryParse(splitStr[i], out value) )
				{
					data.charactersReligion[i] = value;
				}
				else
				{
					data.charactersReligion[i] = 0;
				}
			}
		}

        return data;
    }	

	/// <summary>
	/// Counts a new character. The clan and religion casts index the constructor-sized arrays, so
	/// an enum value outside 0 to count minus 1 throws IndexOutOfRangeException.
	/// </summary>
	public void AddCharacter(CharacterData data)
	{		
		gamesStarted += 1;
        charactersClan[(int)data.clan] += 1;
		charactersReligion[(int) data.religion] += 1;
	}

    /// <summary>
    /// A win counts as a fight too, and bestWin keeps the largest glory value passed in.
    /// </summary>
    public void AddVictory(int glory)
    {
        victories += 1;
        fights += 1;
        bestWin = Mathf.Max(glory, bestWin);
    }

    /// <summary>
    /// Records a death: money the career still holds is added to moneyTakenToGrave. A career whose
    /// title is empty or is "LifeTitle" gets a title from LifeTitleFactory before the name is
    /// built.
    /// </summary>
    public void AddDeath(CareerData career, int deathGlory)
    {
        fights += 1;
        deaths += 1;

        moneyTakenToGrave += career.money;

        string name = Player.GetCharacterData().name;
        if (career.title.title == string.Empty || career.title.title == "LifeTitle")
        {
            LifeTitleFactory factory = new LifeTitleFactory();

            career.title = factory.GetTitle(career, Player.GetCharacterData());
        }

        name = name + " " + career.title.title;

        bestCareerGlory = Mathf.Max(bestCareerGlory, career.glory);
        // The comparison uses >= after the max update, so a tie replaces the record holder: with a
        // best of 100, a new 100-glory career keeps 100 but stores the newer name. The death
        // record below follows the same rule.
        if (career.glory >= bestCareerGlory && Player.GetCharacterData() != null)
        {
            bestCharacter = name;
        }
        bestDeath = Mathf.Max(bestDeath, deathGlory);
        if (deathGlory >= bestDeath && Player.GetCharacterData() != null)
        {
            bestCharacterDeath = name;
        }
    }
}
