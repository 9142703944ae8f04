// Stands in for the platform's achievements and leaderboards service (Game Center / Google Play
// Games). Nothing is sent anywhere: each login, achievement and score is printed to the log.
using UnityEngine;

public class SocialManager
{
	public enum Achievement
	{
		Survivor,
		Hunter,
		HuntedBear,
		TribalKing,
		SeeMiklagardAndDie,
		ForAFewSilverCoins,
		Vainglorious,
		Hoarder,
		Mortality,
		Spartan,
		FamilyMan,
		TheLegend,
		VictimOfStagPeak
	}

	static SocialManager instance;

	public static SocialManager Instance
	{
		get
		{
			if (instance == null)
				instance = new SocialManager();
			return instance;
		}
	}

	/// <summary>
	/// Signs in to the platform service; silent means without asking the player.
	/// </summary>
	public void Login(bool silent)
	{
		Debug.Log("SocialManager: logged in" + (silent ? " silently" : string.Empty));
	}

	public void LoadCompletedV1()
	{
		Debug.Log("SocialManager: save loaded (V1)");
	}

	public void LoadCompletedV2()
	{
		Debug.Log("SocialManager: save loaded (V2)");
	}

	public static void MigrateSaveManager(SaveManagers.SaveManagerLegacy saveManager)
	{
		Debug.Log("SocialManager: migrated legacy save");
	}

	/// <summary>
	/// Reports progress towards an achievement, in percent.
	/// </summary>
	public static void ReportAchievement(Achievement achievement, double progress)
	{
		Debug.Log("SocialManager: achievement " + achievement + " " + progress + "%");
	}

	public static void ReportDeathScore(string bestCharacter, string bestCharacterDeath, int totalGlory, int bestCareerGlory, int bestDeath)
	{
		Debug.Log("SocialManager: death score, best character " + bestCharacter + " (" + bestCharacterDeath + "), total glory " + totalGlory +
			", best career glory " + bestCareerGlory + ", best death " + bestDeath);
	}

	public static void ReportWinScore(int bestWin, int totalGlory)
	{
		Debug.Log("SocialManager: win score, best win " + bestWin + ", total glory " + totalGlory);
	}
}
