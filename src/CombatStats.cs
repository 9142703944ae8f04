using UnityEngine;

/// <summary>
/// Counters of one fight, written by Combat. Added up with + they give the totals of a career
/// (CareerData.combatStats) and of the player (PlayerData.combatStats).
/// </summary>
[System.Serializable]
public class CombatStats
{
	public enum Level {Player}

	public int attacksFast;
	public int attacksPower;
	public int attacksCFast;
	public int attacksCPower;
	public int attacksBash;
	public int hitsFast;
	public int hitsPower;
	public int hitsCFast;
	public int hitsCPower;
	public int hitsBash;
	public int hitsReceivedFast;
	public int hitsReceivedPower;
	public int hitsReceivedCFast;
	public int hitsReceivedCPower;
	public int hitsReceivedBash;
	public int hitCountDomination;
	public int hitReceivedCountDomination;
	public int wounds;
	public int woundsInflicted;
	/// <summary>
	/// The flags below are 0 or 1 in one fight, so in totals they count the fights they held in.
	/// wasFirstBlood is 1 when the player drew first blood.
	/// </summary>
	public int wasTired;
	public int wasExhaustedPlayer;
	public int wasExhaustedOpponent;
	public int hasBlocked;
	public int wasFirstBlood;
	public int killHitDamage;
	/// <summary>
	/// Seconds. In totals, matchTimeMin is the shortest fight; 0 means no fight yet.
	/// </summary>
	public int matchTimeTotal;
	public int matchTimeMin;
	public int matchTimeMax;
	public int maxGlory;
	public string maxGloryOpponent = string.Empty;
	public int maxMovement;
	public int movement;
	public int totalGlory;

	/// <summary>
	/// The saved totals of this level, read from the loaded player data; null when there are none.
	/// </summary>
	public static CombatStats Get(Level level)
	{
		PlayerData playerData = Player.GetPlayerData();
		if (playerData == null)
		{
			return null;
		}
		return playerData.combatStats;
	}

	/// <summary>
	/// Hits made per attack started, from 0 to 1; 0 with no attacks.
	/// </summary>
	public float GetAccuracy()
	{
		int attacks = attacksFast + attacksPower + attacksCFast + attacksCPower + attacksBash;
		if (attacks == 0)
		{
			return 0f;
		}
		int hits = hitsFast + hitsPower + hitsCFast + hitsCPower + hitsBash;
		return (float)hits / attacks;
	}

	/// <summary>
	/// Counters add up; the longest fight, the most glory (with its opponent), the longest walk
	/// and the hardest killing hit are kept; the shortest fight is the smaller one that is not 0.
	/// A null side counts as no fights.
	/// </summary>
	public static CombatStats operator +(CombatStats a, CombatStats b)
	{
		if (a == null) a = new CombatStats();
		if (b == null) b = new CombatStats();
		CombatStats sum = new CombatStats();
		sum.attacksFast = a.attacksFast + b.attacksFast;
		sum.attacksPower = a.attacksPower + b.attacksPower;
		sum.attacksCFast = a.attacksCFast + b.attacksCFast;
		sum.attacksCPower = a.attacksCPower + b.attacksCPower;
		sum.attacksBash = a.attacksBash + b.attacksBash;
		sum.hitsFast = a.hitsFast + b.hitsFast;
		sum.hitsPower = a.hitsPower + b.hitsPower;
		sum.hitsCFast = a.hitsCFast + b.hitsCFast;
		sum.hitsCPower = a.hitsCPower + b.hitsCPower;
		sum.hitsBash = a.hitsBash + b.hitsBash;
		sum.hitsReceivedFast = a.hitsReceivedFast + b.hitsReceivedFast;
		sum.hitsReceivedPower = a.hitsReceivedPower + b.hitsReceivedPower;
		sum.hitsReceivedCFast = a.hitsReceivedCFast + b.hitsReceivedCFast;
		sum.hitsReceivedCPower = a.hitsReceivedCPower + b.hitsReceivedCPower;
		sum.hitsReceivedBash = a.hitsReceivedBash + b.hitsReceivedBash;
		sum.hitCountDomination = a.hitCountDomination + b.hitCountDomination;
		sum.hitReceivedCountDomination = a.hitReceivedCountDomination + b.hitReceivedCountDomination;
		sum.wounds = a.wounds + b.wounds;
		sum.woundsInflicted = a.woundsInflicted + b.woundsInflicted;
		sum.wasTired = a.wasTired + b.wasTired;
		sum.wasExhaustedPlayer = a.wasExhaustedPlayer + b.wasExhaustedPlayer;
		sum.wasExhaustedOpponent = a.wasExhaustedOpponent + b.wasExhaustedOpponent;
		sum.hasBlocked = a.hasBlocked + b.hasBlocked;
		sum.wasFirstBlood = a.wasFirstBlood + b.wasFirstBlood;
		sum.killHitDamage = Mathf.Max(a.killHitDamage, b.killHitDamage);
		sum.matchTimeTotal = a.matchTimeTotal + b.matchTimeTotal;
		if (a.matchTimeMin == 0 || b.matchTimeMin == 0)
		{
			sum.matchTimeMin = Mathf.Max(a.matchTimeMin, b.matchTimeMin);
		}
		else
		{
			sum.matchTimeMin = Mathf.Min(a.matchTimeMin, b.matchTimeMin);
		}
		sum.matchTimeMax = Mathf.Max(a.matchTimeMax, b.matchTimeMax);
		if (b.maxGlory > a.maxGlory)
		{
			sum.maxGlory = b.maxGlory;
			sum.maxGloryOpponent = b.maxGloryOpponent;
		}
		else
		{
			sum.maxGlory = a.maxGlory;
			sum.maxGloryOpponent = a.maxGloryOpponent;
		}
		sum.maxMovement = Mathf.Max(a.maxMovement, b.maxMovement);
		sum.movement = a.movement + b.movement;
		sum.totalGlory = a.totalGlory + b.totalGlory;
		return sum;
	}
}
