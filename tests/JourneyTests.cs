using System.Linq;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

/// <summary>
/// The start of the game as a player plays it: loading, a new character, continuing, home, regions
/// and adventures; then the rules those screens rest on.
/// </summary>
public class JourneyTests
{
	static CareerData Career => Player.GetCareerData();
	static CharacterData Character => Player.GetCharacterData();

	static string NewCharacter()
	{
		string path = Harness.Start();
		Harness.Do("click Begin", "wait 1");
		return path;
	}

	static void See(params string[] texts)
	{
		string screen = Harness.Screen();
		foreach (string text in texts)
			Assert.Contains(text, screen);
	}

	static readonly string[] TierOne = { "quick_feet", "thick_skin", "heavy_hand", "shield_wall", "deep_lungs", "spear_dancer", "sword_breaker", "bully", "patient" };

	static Vector3 CharacterPosition => PlayerController.Instance.character.transform.position;

	[Fact]
	public void StartShowsSpinnerAppliesQualityOpensTitleMenuOrResumes()
	{
		Harness.Start();
		See("-- scene: MainMenu", "button: Begin", "Quality:");
		PlayerPrefs.SetInt("quality_level", 1);
		Harness.Do("click Begin", "wait 1");

		// A restart on the same folder: the spinner first, the saved quality, then the living
		// character resumes at home instead of the title menu.
		EngineHost.Reset();
		Scenes.Register();
		SceneManager.LoadScene("GameLoader");
		EngineHost.RunSeconds(0.1f);
		See("-- scene: GameLoader", "Loading");
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		EngineHost.RunSeconds(2f);
		See("-- scene: Home", "button: Adventures");
		Assert.True(Character.isAlive);
	}

	[Fact]
	public void NewCharacterTakesTheChoicesAndTheFallenOnesExperience()
	{
		Harness.Start();
		Character.level = 3;
		// Darkness, Foreigner and the unlocked perks are offered once unlocked, not before.
		Assert.DoesNotContain("button: Darkness", Harness.Screen());
		UnlockManager.CheckUnlocks(30000);
		Harness.Do("wait 0.1", "click Darkness", "click Christian", "click Female", "click Shaman");
		See("button: Foreigner", "Female, Darkness, Christian, Shaman");
		Assert.DoesNotContain("Code of Honor", Harness.Screen());
		Harness.Do("click Begin", "wait 1");
		See("-- scene: Home", "button: Adventures");
		CharacterData c = Character;
		Assert.Equal((Clan.Darkness, Religion.Christian, Gender.Female, 1), (c.clan, c.religion, c.gender, c.level));
		Assert.Equal(Player.GetPlayerData().GetDefaultName(Religion.Christian, Gender.Female), c.name);
		Assert.Contains("darkness_clan", c.perks);
		Assert.Contains("shaman", c.perks);
		Assert.True(c.isAlive);
		Assert.NotEmpty(c.selectedEquipment);
		Assert.Equal(300 + 900, Career.experience);
		Assert.Equal(PlayerData.State.Home, Player.GetPlayerData().playerState);
	}

	[Fact]
	public void ContinueResumesTheSavedStateAfterARestart()
	{
		string path = Harness.NewDataPath();
		Assert.Contains("label: Nets on the Shore", Harness.Play(path, "click Begin", "wait 1", "tap Giver0", "wait 6"));

		// A real restart resumes in the middle of the adventure, and at the level-up it led to.
		Assert.Contains("button: Help her mend the nets", Harness.Play(path));
		Harness.Start(path);
		Career.experience = 300;
		Harness.Do("click Help her mend the nets");
		See("label: Level up!");
		string second = Harness.Play(path);
		Assert.Contains("label: Level up!", second);
		Assert.Contains("Choose a new perk.", second);

		// From the title menu, the Continue button resumes it too, and it goes on from there.
		Harness.Start(path);
		SceneManager.LoadScene("MainMenu");
		EngineHost.RunSeconds(1f);
		foreach (string perk in TierOne[1..])
			Character.AddPerk(perk);
		Harness.Do("tap StartGameButton", "wait 1", "click Quick Feet");
		See("label: A Day of Knots");
		Assert.Equal((2, 10), (Character.level, Career.glory));
		// Restarted there, the screen shows as it did: its choice is found on the screen before.
		Harness.Start(path);
		See("label: A Day of Knots");
		Assert.DoesNotContain("I'll think about it...", Harness.Screen());
		Assert.Equal(111, Player.GetPlayerData().lastChoice);
		Harness.Do("click Take the fish to the market", "wait 1");
		See("-- scene: Home", "button: Adventures");

		string third = Harness.Play(path);
		Assert.Contains("-- scene: Home", third);
		Assert.DoesNotContain("A Day of Knots", third);

		// An adventure that ends at the region after a won fight and its level-up: a restart
		// resumes at the region, the rewards given once.
		Harness.Start(path);
		Harness.Do("tap ToThickwood", "wait 8", "tap Giver0", "wait 6", "click Cross without paying", "click Fight!", "wait 3");
		EngineHost.ClickButton("Fight");
		EngineHost.RunFrame();
		Combat combat = Object.FindObjectOfType<Combat>();
		combat.warriorTwo.TakeHit(combat.warriorOne, 100f);
		Career.experience = 900;
		Harness.Do("wait 3", "click Continue", "wait 1");
		See("label: Level up!");
		Harness.Do("click Continue", "wait 8");
		See("-- scene: Thickwood");
		(int, int, int) rewarded = (Character.level, Career.money, Career.glory);
		Harness.Start(path);
		See("-- scene: Thickwood", "button: Adventures");
		Assert.Equal(rewarded, (Character.level, Career.money, Career.glory));
	}

	[Fact]
	public void HomeWalksRunsListsGiversAndTheSaunaWhileWounded()
	{
		NewCharacter();
		// Held past a second, the character runs: in the two seconds of this hold and release it
		// goes further than walking (3 a second) would.
		Vector3 spawn = CharacterPosition;
		Harness.Do("tap Customization 1.5");
		Assert.True(Vector3.Distance(spawn, CharacterPosition) > 7f, "holding runs");

		Harness.Do("tap Ground");
		Vector3 start = CharacterPosition;
		EngineHost.RunSeconds(0.5f);
		Assert.True(Vector3.Distance(start, CharacterPosition) > 0.3f, "a tap walks");

		Harness.Do("click Adventures");
		See("button: Customize Character", "button: Nets on the Shore");
		Assert.DoesNotContain("Sauna", Harness.Screen());
		Harness.Do("click Adventures");

		// Wounded (and alive thanks to a Health perk), the sauna is listed first.
		Character.AddPerk("tough");
		Character.wounds = 1;
		Harness.Do("wait 0.1", "click Adventures");
		Assert.Matches("button: Adventures\\s+button: Sauna \\(Heal\\)", Harness.Screen());
		Harness.Do("click Sauna (Heal)", "wait 6");
		See("label: Sauna", "button: Heal a wound (20 silver)");
		PlayerController.Instance.AddMoney(20);
		Harness.Do("click Heal a wound (20 silver)", "click Leave the sauna");
		Assert.Equal((0, 0), (Character.wounds, Career.money));
		Harness.Do("click Adventures");
		Assert.DoesNotContain("Sauna", Harness.Screen());
		Harness.Do("click Adventures");

		// Reaching a giver starts its adventure.
		Harness.Do("tap Giver1", "wait 6");
		See("label: A Challenge at the Well", "button: Knock him off it");

		// A character made without a run clip still runs.
		CharacterMover mover = CharacterFactory.Instance.GetHomeCharacter(Character).GetComponent<CharacterMover>();
		mover.runAnimation = null;
		Vector3 from = mover.transform.position;
		mover.MoveTo(from + new Vector3(8, 0, 0), true);
		EngineHost.RunSeconds(0.5f);
		Assert.True(Vector3.Distance(from, mover.transform.position) > 1f, "runs without the clip");
	}

	[Fact]
	public void RegionEntriesTakeTheCharacterAwayAndBackToWhereItStood()
	{
		NewCharacter();
		// The regions without adventures have no entry; Thickwood has.
		Assert.Null(GameObject.Find("ToRuinedVillage"));
		Assert.Null(GameObject.Find("ToForeignStronghold"));
		Harness.Do("tap ToThickwood", "wait 8");
		See("-- scene: Thickwood", "button: Adventures");
		Assert.Equal(RegionId.Thickwood, Region.current);
		Vector3 homeSpot = Career.GetRegionPosition(RegionId.Home);
		Assert.True(homeSpot.magnitude > 5, "the spot by the Thickwood entry is kept");

		Harness.Do("tap ToHome", "wait 8");
		See("-- scene: Home");
		Assert.Equal(RegionId.Home, Career.lastRegion);
		Vector3 back = CharacterPosition - Home.Instance.playerSpawnPos.position;
		Assert.True(Vector3.Distance(new Vector3(homeSpot.x, 0, homeSpot.z), new Vector3(back.x, 0, back.z)) < 0.1f);

		// An adventure of that region ends there; a screen without choices offers Leave.
		PlayerController.Instance.AddMoney(5);
		Harness.Do("tap ToThickwood", "wait 8", "tap Giver0", "wait 6", "click Pay the toll");
		See("label: Across the River", "button: Leave");
		Harness.Do("click Leave", "wait 1");
		See("-- scene: Thickwood", "button: Adventures");
		Harness.Do("click Adventures");
		See("button: The Toll Bridge");
	}

	[Fact]
	public void AdventureScreensChoicesSaunaLevelUpAgingAndHome()
	{
		string path = NewCharacter();
		Harness.Do("tap Giver0", "wait 6");
		See("label: Nets on the Shore", "button: Ask the lake spirit for a calm night", "button: I'll think about it...");
		Assert.Equal(PlayerData.State.Adventure, Player.GetPlayerData().playerState);

		// The font buttons, the character menu from the portrait, and a cost not afforded.
		float font = ScreenManager.Instance.fontScale;
		Harness.Do("click +");
		Assert.True(ScreenManager.Instance.fontScale > font);
		Harness.Do("click -");
		Assert.Equal(font, ScreenManager.Instance.fontScale, 3);
		Harness.Do("click Character");
		See("label: Level 1, 18 years old", "button: Close");
		// Only the adventure hides while the sheet shows: the managers stay on.
		Assert.True(SaveManager.Instance.gameObject.activeInHierarchy);
		Harness.Do("click Close", "click Lend her 10 silver for new twine");
		See("Not enough $", "label: Nets on the Shore");

		// Thinking about it, or Escape, goes home with the adventure still offered.
		Harness.Do("click I'll think about it...", "wait 1");
		See("-- scene: Home", "button: Adventures");
		Assert.Equal(PlayerData.State.Home, Player.GetPlayerData().playerState);
		Harness.Do("tap Giver0", "wait 1", "key Escape", "wait 1");
		Assert.DoesNotContain("label: Nets on the Shore", Harness.Screen());

		// Paid, the choice leads on and gives its glory and memory.
		PlayerController.Instance.AddMoney(10);
		Harness.Do("tap Giver0", "wait 1", "click Lend her 10 silver for new twine", "click Walk home along the shore", "wait 1");
		See("-- scene: Home");
		Assert.Equal((0, 25), (Career.money, Career.glory));
		Assert.True(Player.HasMemory("HELPED_ULLA"));

		// The sauna choice opens the sauna; enough experience brings the level-up first.
		Career.experience = 300;
		foreach (string perk in TierOne[1..])
			Character.AddPerk(perk);
		Harness.Do("tap Giver2", "wait 6", "click Ask to use her sauna");
		See("label: Level up!", "button: Quick Feet");
		Harness.Do("click Quick Feet");
		Harness.Do("click Leave the sauna");
		See("label: Fresh from the Steam");
		Assert.Equal(2, Character.level);
		Assert.True(Player.HasMemory("SAUNA"));
		Harness.Do("click Thank her and go", "wait 1");

		// A won fight that brings the third victory brings the years; then the next screen.
		Career.victories = 2;
		Harness.Do("tap Giver1", "wait 6", "click Knock him off it", "click Fight!", "wait 3");
		EngineHost.ClickButton("Fight");
		EngineHost.RunFrame();
		Combat combat = Object.FindObjectOfType<Combat>();
		Assert.True(combat.warriorOne.IsAlive);
		combat.warriorTwo.TakeHit(combat.warriorOne, 100f);
		Harness.Do("wait 3", "click Continue", "wait 1");
		See("label: The years pass");
		Harness.Start(path);
		See("label: The years pass");
		Harness.Do("click Continue");
		Assert.Equal(1, Character.aging);
		See("label: The Well Is Quiet");
		Assert.True(Player.HasMemory("BEAT_HAKON"));
		Harness.Do("click Draw him a bucket of water", "wait 1");
		See("-- scene: Home", "button: Adventures");
	}

	[Fact]
	public void ChoiceRequirementsCostsAndRewards()
	{
		NewCharacter();
		AdventureChoice lake = AdventureFactory.GetChoice(1, 11, 113);
		Assert.True(lake.RequirementsMet());
		Assert.False(new AdventureChoice { requiredPerk = "christian" }.RequirementsMet());
		AdventureChoice needs = new AdventureChoice { requiredMemory = "HELPED_ULLA", requiredTag = Adventure.Tag.Married };
		Assert.False(needs.RequirementsMet());
		PlayerController.Instance.AddMemory("HELPED_ULLA");
		Assert.False(needs.RequirementsMet());
		PlayerController.Instance.AddTag(Adventure.Tag.Married);
		Assert.True(needs.RequirementsMet());

		AdventureChoice choice = new AdventureChoice { id = 999, costMoney = 10, money = 20, glory = 10, memory = "M", tags = new[] { Adventure.Tag.CombatHome } };
		PlayerController.Instance.AddMoney(9);
		Assert.False(choice.CanAfford());
		Assert.True(new AdventureChoice().CanAfford());
		PlayerController.Instance.AddMoney(1);
		Assert.True(choice.CanAfford());

		// A fight pays first and is rewarded after; the perks raise glory and silver by a tenth.
		Character.AddPerk("social");
		Character.AddPerk("selfish");
		choice.ApplyPartOne();
		Assert.Equal((0, 0), (Career.money, Career.glory));
		Assert.Contains(999, Career.choices);
		choice.ApplyPartTwo();
		Assert.Equal((22, 11, 11), (Career.money, Career.glory, Career.experience));
		Assert.True(Player.HasMemory("M") && Player.HasTag(Adventure.Tag.CombatHome));
	}

	[Fact]
	public void AgingLevelUpSaunaAndRegionRules()
	{
		NewCharacter();
		CharacterData aged = new CharacterData { aging = 1 };
		Assert.False(Aging.IsAging(new CareerData { victories = 2 }, new CharacterData()));
		Assert.True(Aging.IsAging(new CareerData { victories = 3 }, new CharacterData()));
		Assert.False(Aging.IsAging(new CareerData { victories = 5 }, aged));
		Assert.True(Aging.IsAging(new CareerData { victories = 6 }, aged));

		// A level-up offers only perks of the character's tier that it lacks; none left, it goes on.
		foreach (string perk in TierOne)
			Character.AddPerk(perk);
		AdventureManager.Instance.StartLevelUp();
		Harness.Do("wait 0.1");
		See("label: Level up!", "button: Continue");
		Assert.DoesNotContain("Tough", Harness.Screen());
		Harness.Do("click Continue", "wait 1");
		Assert.Equal(2, Character.level);
		Assert.Equal(2, Player.Instance.totalStats.maxLevel);
		Character.level = 4;
		foreach (string perk in new[] { "shield_breaker", "second_wind", "fresh_fury", "battle_trance", "giant_slayer", "duelist", "famous", "death_wish" })
			Character.AddPerk(perk);
		AdventureManager.Instance.StartLevelUp();
		Harness.Do("wait 0.1", "click Tough", "wait 1");
		Assert.Equal(5, Character.level);
		Assert.Contains("tough", Character.perks);

		// The sauna heals a wound for 20 silver, and none without the silver.
		Character.wounds = 2;
		PlayerController.Instance.AddMoney(30);
		HealingScreen.Instance.Open();
		Harness.Do("click Heal a wound (20 silver)", "click Heal a wound (20 silver)");
		Assert.Equal((1, 10), (Character.wounds, Career.money));
		Harness.Do("click Leave the sauna");
		Assert.Equal(Gamestate.Play, Game.Instance.State);

		// The adventures of each region; a taken one is no longer offered unless repeatable.
		Assert.Equal(new[] { 3, 0, 0, 2 }, new[] { RegionId.Home, RegionId.RuinedVillage, RegionId.ForeignStronghold, RegionId.Thickwood }
			.Select(AdventureFactory.GetRegionEntrypointCount));
		Career.adventures.AddRange(new[] { 1, 301 });
		AdventureFactory.Init(RegionId.Home);
		Assert.Null(AdventureFactory.availableAdventures[0]);
		Assert.Equal(2, AdventureFactory.availableAdventures[1].id);
		AdventureFactory.Init(RegionId.Thickwood);
		Assert.Equal(301, AdventureFactory.availableAdventures[0].id);
	}
}
