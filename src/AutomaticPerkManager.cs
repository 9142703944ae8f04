using System.Collections.Generic;

/// <summary>
/// The cause perks, which an adventure gives a character to say what they fight for. Combat asks
/// which one drove a fight, for the achievements of a death.
/// </summary>
public static class AutomaticPerkManager
{
	private static readonly string[] causePerkIds = {"for_wealth", "for_pride"};

	/// <summary>
	/// The cause perk the character holds, or null. The tags are those of the fight's choice; no
	/// tag names a cause, so the perks alone decide.
	/// </summary>
	public static string GetCausePerkId(List<string> perks, Adventure.Tag[] tags)
	{
		for (int i = 0; i < causePerkIds.Length; i++)
		{
			if (perks.Contains(causePerkIds[i]))
			{
				return causePerkIds[i];
			}
		}
		return null;
	}
}
