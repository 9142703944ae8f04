/// <summary>
/// Names a finished life by what stood out in it, e.g. "the Wealthy". The first rule that fits
/// gives the title; the glory of the title is the career's glory.
/// </summary>
public class LifeTitleFactory
{
	public LifeTitle GetTitle(CareerData career, CharacterData character)
	{
		return new LifeTitle(GetTitleText(career, character), career.glory);
	}

	private string GetTitleText(CareerData career, CharacterData character)
	{
		int gloryLevel = Glory.GetGloryLevel(career.glory);
		if (gloryLevel >= 6)
		{
			return "the Legend";
		}
		if (gloryLevel >= 4)
		{
			return "the Renowned";
		}
		if (career.money >= 1000)
		{
			return "the Wealthy";
		}
		if (career.victories >= 10)
		{
			return "the Undefeated";
		}
		if (career.defeatedClans[(int)Clan.Darkness] >= 3)
		{
			return "the Bane of Darkness";
		}
		if (character != null && character.aging >= 3)
		{
			return "the Old";
		}
		if (career.tags.Contains(Adventure.Tag.Married))
		{
			return character != null && character.gender == Gender.Female ? "the Wife" : "the Husband";
		}
		if (career.victories == 0)
		{
			return "the Untested";
		}
		if (career.combatStats != null && career.combatStats.woundsInflicted >= 10)
		{
			return "the Bloody";
		}
		return "the Brave";
	}
}
