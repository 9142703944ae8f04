/*
 * Checks the game's rules as plain calculations: money and epic point spending, glory and
 * experience formulas, perk effects, the equipment catalogue, character data parsing and memories
 * of the dead. Most tests call static helpers on character and career records built in memory by
 * Character and Skin. Only the tests that need the live Player singleton start the harness and
 * click into the game first. One of them reads the save file it wrote to check persisted values.
 */
using System;
using System.Collections;
using System.IO;
using System.Linq;
using MiniJSON;
using UnityEngine;
using Xunit;
using Req = CharacterSkin.RequirementType;

public class RuleTests
{
	/// <summary>
	/// Builds a character of the given level and passes each perk through AddPerk, so a later clan,
	/// religion or personality perk is handled however AddPerk decides.
	/// </summary>
	static CharacterData Character(int level, params string[] perks)
	{
		CharacterData character = new CharacterData { level = level };
		foreach (string perk in perks)
			character.AddPerk(perk);
		return character;
	}

	/// <summary>
	/// Skin with a fixed name and empty texts; only model, requirement type, amount and perk feed
	/// the availability checks.
	/// </summary>
	static CharacterSkin Skin(string model, Req type, int amount, string perk)
	{
		return new CharacterSkin("s", model, "", "", type, amount, perk);
	}

	[Fact]
	public void SilverEpicGloryAndExperience()
	{
		string path = Harness.Start();
		Harness.Do("click Begin", "wait 1");
		PlayerController controller = Player.Instance.controller;
		CareerData career = Player.GetCareerData();
		Player.AddMoney(40);
		// The payments are applied in order against the 40 added: 41 is more than is held and is
		// refused, while -5 and 40 both report success. The asserted end state, 0 held and 40
		// spent, is what paying 40 alone from 40 gives.
		Assert.Equal(new[] { false, true, true }, new[] { 41, -5, 40 }.Select(Player.PaySilver).ToArray());
		Assert.Equal((0, 40), (career.money, Player.Instance.totalStats.moneySpent));

		// The strongest silver perk and home upgrade add up.
		Player.GetCharacterData().AddPerk("selfish");
		Player.GetCharacterData().AddHomeUpgrade(Perk.Get("home_storehouse_cellar"));
		// Starting from 0, the 30 above the 100 granted is the two bonuses summed.
		controller.AddMoney(100, true);
		Assert.Equal(130, career.money);

		Player.AddEpic(-3);
		Player.AddEpic(10);
		// Paying 11 is refused and paying 4 succeeds. The save file written by then holds 6
		// points, with 4 counted as spent.
		Assert.Equal(new[] { false, true }, new[] { 11, 4 }.Select(Player.PayEpic).ToArray());
		SaveManager.SaveRecord saved = JsonUtility.FromJson<SaveManager.SaveRecord>(File.ReadAllText(Path.Combine(path, "save_v2.json")));
		Assert.Equal((6, 4), (saved.playerData.epicPoints, Player.Instance.totalStats.epicPointsSpent));

		// All-glory perks: the strongest of each list, summed.
		int glory = career.glory, total = Player.Instance.totalStats.totalGlory, exp = career.experience;
		Player.GetCharacterData().AddPerk("social");
		Player.GetCharacterData().AddPerk("famous");
		Player.GetCharacterData().AddHomeUpgrade(Perk.Get("home_poplar_carving"));
		controller.AddGlory(100, true);
		controller.AddGlory(-50);
		// The 100 granted becomes 130 added to glory, total glory and experience alike. The -50
		// call leaves all three where the 130 put them.
		Assert.Equal((glory + 130, total + 130, exp + 130), (career.glory, Player.Instance.totalStats.totalGlory, career.experience));
	}

	[Fact]
	public void ExperienceAndGlory()
	{
		// Expected values of the two experience tables for these arguments.
		Assert.Equal((300, 1140), (Experience.GetExpForNextLevel(1, 2), Experience.GetExpForLevel(3, 1)));
		// Two pairings with the same last argument, 2: the first (levels 1 and 4) yields 260 and
		// the second (levels 12 and 1) yields 50.
		Assert.Equal((260, 50), (Experience.GetCombatExperience(Character(1), Character(4), 2), Experience.GetCombatExperience(Character(12), Character(1), 2)));
		// Level 1 may rise at 300 experience but not at 299. Level 0 and level 18 cannot rise,
		// however much experience is held.
		Assert.Equal(new[] { false, true, false, false }, new[] { (299, 1), (300, 1), (9999, 0), (999999, 18) }.Select(c => Experience.CanLevelUp(new CareerData { experience = c.Item1 }, Character(c.Item2))));

		Assert.Equal(400, Glory.GetCombatGlory(Character(3), Character(5), 0.5f, true));
		int[] amounts = { 1199, 1200, 5000, 145600 };
		// Glory levels start at fixed bounds: 1199 is still level 0, 1200 is level 1, and each
		// description follows its level.
		Assert.Equal(new[] { 0, 1, 2, 8 }, amounts.Select(Glory.GetGloryLevel));
		Assert.Equal("Mundane Ordinary Impressive Godlike", string.Join(" ", amounts.Select(Glory.GetGloryDescription)));
		// Wealth glory is 0 for 99 silver, 500 for 500 and 1000 for 2500.
		Assert.Equal(new[] { 0, 500, 1000 }, new[] { 99, 500, 2500 }.Select(Glory.GetWealthGlory));
		// Death glory counts only on a loss; combat glory only when its condition holds.
		CharacterData hero = Character(2, "social", "honor_code", "for_pride");
		// Factors are fractions compared to three decimal places; the adventure factor of 1.1
		// multiplies the reward.
		Assert.Equal(0.25f, Glory.GetPerkGloryFactor(hero, Character(1), true, false), 3);
		Assert.Equal(0.5f, Glory.GetPerkGloryFactor(hero, Character(1), false, true), 3);
		Assert.Equal(1.1f, Glory.GetPerkAdventureGloryFactor(hero), 3);
	}

	[Fact]
	public void PerkEffects()
	{
		CharacterData character = Character(2, "elk_clan", "thick_skin");
		character.AddHomeUpgrade(Perk.Get("home_fence_palisade"));
		character.equipmentPerks.Add(Equipment.GetEquipmentPerk("sword_fang"));
		// Defence comes from several sources here: clan perk, thick_skin, the palisade upgrade and
		// the sword's perk. The maximum effect strength among them is 2.
		Assert.Equal(2f, Perk.GetMaximumEffectStrength(Perk.EffectType.Defense, character));

		CharacterData spearman = Character(5, "darkness_clan");
		spearman.selectedEquipment.Add("spear_hunting");
		string[] active = { "shaman", "duelist", "bully", "giant_slayer", "spear_dancer", "sword_breaker", "heavy_hand" };
		// Each perk is checked for the character against a level 5 spearman. bully, sword_breaker
		// and heavy_hand are not active before this fight, and Where keeps the array's order.
		Assert.Equal("shaman duelist giant_slayer spear_dancer", string.Join(" ", active.Where(id => Perk.Get(id).IsActiveBeforeCombat(character, spearman, false))));

		Assert.Equal("+2 Hearts", Perk.GetEffectText(Perk.Get("tough"), Perk.EffectTextFormat.Full));
	}

	[Fact]
	public void EquipmentCatalogSlotsPricesAndChoice()
	{
		// The two catalogue maps must agree: every item named for a perk has a perk entry, and
		// every entry has a real slot.
		foreach (string id in Equipment.perkEquipment.Values)
			Assert.True(Equipment.equipmentPerks.ContainsKey(id), id);
		foreach (string id in Equipment.equipmentPerks.Keys)
			Assert.NotEqual(Equipment.Slot.Undefined, Equipment.GetSlot(id));
		// A basic item and an unknown id both cost 0 epic points rather than throwing.
		Assert.Equal(new[] { 120, 0, 0 }, new[] { "sword_hawk", "basicsword", "no_such_item" }.Select(Equipment.GetDefaultEpicPrice));

		// One item a slot, the later of equal priority winning; no beards on women; unknown ids kept.
		Harness.Start();
		CharacterData character = new CharacterData { gender = Gender.Female };
		character.equipment.AddRange(new[] { "sword_hawk", "beard_braided_blond", "no_such_item" });
		// The basic shield comes from the equipment a new character already owns. The beard is not
		// selected for a woman, and the unknown id is left out of the selection but stays owned.
		character.AutoSelectEquipment();
		Assert.Equal(new[] { "basicshield", "sword_hawk" }, character.selectedEquipment);
		Assert.Contains("no_such_item", character.equipment);
	}

	[Fact]
	public void CharacterDataPerksHomeUpgradesAndLegacyStrings()
	{
		CharacterData character = Character(1, "bear_clan", "elk_clan", "christian", "moody", "weak_hearted");
		// Of the two clan perks the later one, elk, holds. weak_hearted shows as one wound, and
		// all five perks stay in the list.
		Assert.Equal((Clan.Elk, Religion.Christian, Personality.Moody, 5, 1), (character.clan, character.religion, character.personality, character.perks.Count, character.wounds));

		// home_poplar_knight replaces home_poplar_carving, and adding the carving again afterwards
		// is ignored. The bed upgrade is kept alongside them.
		character.AddHomeUpgrade(Perk.Get("home_poplar_carving"));
		character.AddHomeUpgrade(Perk.Get("home_poplar_knight"));
		character.AddHomeUpgrade(Perk.Get("home_poplar_carving"));
		character.AddHomeUpgrade(Perk.Get("home_bed_straw"));
		Assert.Equal(new[] { "home_poplar_knight", "home_bed_straw" }, character.homeUpgrades.ConvertAll(p => p.id));
		// A round trip through JsonUtility checks that the kept upgrades serialise and the
		// replaced one leaves no trace.
		string saved = JsonUtility.ToJson(JsonUtility.FromJson<CharacterData>(JsonUtility.ToJson(character)));
		Assert.True(saved.Contains("home_poplar_knight") && !saved.Contains("home_poplar_carving"));

		// Pipe-separated legacy record; the assertions show which fields come out. The basic
		// shield and sword are put ahead of the listed item in the owned equipment, and only one
		// home upgrade survives.
		CharacterData old = CharacterData.MakeFromString("7|2|1|Eir|skin_a|sword_hawk|bear_clan;pagan|sword_hawk|4|m|tex|1|home_bed_furs;nothing|2");
		Assert.Equal((7, 2, 1, "Eir", 4, "tex", true, Gender.Female, Clan.Bear), (old.id, old.aging, old.wounds, old.name, old.level, old.Texture, old.isAlive, old.gender, old.clan));
		Assert.Equal("basicshield basicsword sword_hawk home_bed_furs", string.Join(" ", old.equipment) + " " + Assert.Single(old.homeUpgrades).id);
	}

	[Fact]
	public void SkinsDefaultNamesTotalStatsAndTitles()
	{
		Harness.Start();
		Harness.Do("click Begin", "wait 1");
		Player.GetCharacterData().model = "man";
		Player.GetCharacterData().AddPerk("shaman");
		Player.GetCareerData().money = 50;
		// Skin checks read the live player. A perk skin is free only when its model matches the
		// character's, and a purchase needs enough of the required currency.
		Assert.True(Skin("man", Req.Perk, 0, "shaman").IsAvailableFree() && Skin("man", Req.Money, 50, "").IsAvailableToPurchase());
		Assert.False(Skin("woman", Req.Perk, 0, "shaman").IsAvailableFree() || Skin("man", Req.EpicPoints, 100000, "").IsAvailableToPurchase());

		PlayerData names = new PlayerData();
		names.SetDefaultName("Ylva", Religion.Worldly, Gender.Female);
		// A name set for one religion and gender comes back for that pair, while another pair
		// still gets its own default.
		Assert.Equal("Ylva Winterberry", names.GetDefaultName(Religion.Worldly, Gender.Female) + " " + names.GetDefaultName(Religion.Pagan, Gender.Female));

		// A death gives the career its title and records the best character, ties included.
		TotalStats stats = new TotalStats();
		Player.GetCareerData().money = 1500;
		// A death with 1500 silver earns the title "the Wealthy". With no earlier record, that
		// character becomes both the best character and the best death, and this one fight is
		// counted.
		stats.AddDeath(Player.GetCareerData(), 0);
		string name = Player.GetCharacterData().name + " the Wealthy";
		Assert.Equal((name, name, 1500, 1, 1), (stats.bestCharacter, stats.bestCharacterDeath, stats.moneyTakenToGrave, stats.deaths, stats.fights));
	}

	[Fact]
	public void CharacterMemoryJsonAndShortForm()
	{
		CharacterData character = Character(6, "eagle_clan", "worldly");
		(character.name, character.gender) = ("Sigrid", Gender.Female);
		character.selectedEquipment.Add("sword_hawk");
		CareerData career = new CareerData { glory = 4321, victories = 3, money = 12, title = new LifeTitle("the Bold", 4321) };
		career.memories.Add("SAUNA");
		// Built, turned into JSON and read back, so every asserted field must survive
		// serialisation; 2 is the current record version.
		CharacterMemory m = new CharacterMemory(new CharacterMemory(character, career).ToJson());
		Assert.Equal((true, "Sigrid the Bold", 4321, 6, Clan.Eagle, Religion.Worldly, Gender.Female), (m.isValid, m.Name, m.Glory, m.Level, m.Clan, m.characterData.religion, m.characterData.gender));
		Assert.Equal((3, 12, "SAUNA", "sword_hawk", 2), (m.careerData.victories, m.careerData.money, m.careerData.memories[0], m.characterData.selectedEquipment[0], m.version));

		// Records from before the versions: version 1; a bad date: invalid.
		Hashtable first = (Hashtable)Json.Deserialize(new CharacterMemory(character, career).ToJson());
		first.Remove("version");
		first.Remove("memory_version");
		first["timeofdeath"] = "never";
		CharacterMemory old = new CharacterMemory(first);
		Assert.Equal((1, 1, false), (old.careerData.version, old.version, old.isValid));

		CharacterMemory parsed = new CharacterMemory(character, career);
		// ToString writes the short semicolon form that Parse reads back. A glory field that is
		// not a number makes the record invalid.
		parsed.Parse(parsed.ToString());
		Assert.Equal((true, "Sigrid the Bold", Clan.Eagle, 4321, 6), (parsed.isValid, parsed.characterData.name, parsed.Clan, parsed.Glory, parsed.Level));
		parsed.Parse("Sigrid;Eagle;lots;6;" + DateTime.Now);
		Assert.False(parsed.isValid);
	}
}
