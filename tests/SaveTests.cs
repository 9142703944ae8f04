/*
 * Exercises persistence end to end: the funeral and graveyard of dead characters, restarting on
 * the same data path, cloud save conflicts against the in-process cloud server, and migration from
 * two older save formats. Harness.Start and Harness.Play boot the game on a data folder, so a
 * second start on the same path reads what the first one wrote. The migration tests write
 * old-format files before the first start and check afterwards that the old files are gone.
 */
using System.Collections.Generic;
using System.IO;
using CloudSave;
using SaveManagers;
using SelsavexMedia.Authentication;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

public class SaveTests
{
	[Fact]
	public void LostDuelLeadsToFuneralAndTheRememberedDead()
	{
		Harness.Start();
		// Seeds the graveyard with a dead character of 900 glory, so the funeral list has someone
		// to rank below the player.
		new Graveyard().AddCharacter(new CharacterData { name = "Asa" }, new CareerData { glory = 900 });
		Harness.Do("click Bear", "click Begin", "wait 1", "tap Giver1", "wait 4", "click Knock him off it", "click Fight!", "wait 3", "click Fight");
		Combat combat = Object.FindObjectOfType<Combat>();
		// 5000 glory puts the player above the seeded 900, so the player is listed first and the
		// seeded character second.
		Player.GetCareerData().glory = 5000;
		// An arena without its music still ends the fight.
		Object.Destroy(AmbientMusic.Instance.gameObject);
		EngineHost.RunFrame();
		// A hit of 100 from the opponent ends the duel in a loss.
		combat.warriorOne.TakeHit(combat.warriorTwo, 100f);
		Harness.Do("wait 3", "click Continue", "wait 3");
		string name = Player.GetCharacterData().name;
		Assert.Equal(("Funeral", false), (SceneManager.GetActiveScene().name, Player.GetCharacterData().isAlive));
		string screen = Harness.Screen();
		Assert.Contains("Here lies " + name, screen);
		Assert.True(screen.IndexOf("1. " + name) >= 0 && screen.IndexOf("2. Asa") > screen.IndexOf("1. " + name), screen);
		// Starting a new warrior returns to Home with a living character.
		Harness.Do("click A new warrior", "wait 1", "click Begin", "wait 1");
		Assert.Equal(("Home", true), (SceneManager.GetActiveScene().name, Player.GetCharacterData().isAlive));
	}

	[Fact]
	public void GraveyardKeepsTheFiftyMostGlorious()
	{
		Harness.Start();
		Graveyard graveyard = new Graveyard();
		// Fills the graveyard with maxMemories entries of glory 10 to 500, then offers three more.
		// Low at 5 is below all of them, Tie at 10 equals the lowest, and Top at 999 beats them
		// all.
		for (int i = 1; i <= Graveyard.maxMemories; i++)
			graveyard.AddCharacter(new CharacterData { name = "D" + i }, new CareerData { glory = i * 10 });
		graveyard.AddCharacter(new CharacterData { name = "Low" }, new CareerData { glory = 5 });
		graveyard.AddCharacter(new CharacterData { name = "Tie" }, new CareerData { glory = 10 });
		graveyard.AddCharacter(new CharacterData { name = "Top" }, new CareerData { glory = 999 });
		// A fresh Graveyard reads what was stored. Top pushed out D1 and the tie at 10 did not get
		// in, so the lowest kept is D2 at 20.
		List<CharacterMemory> kept = new Graveyard().GetCharactersSorted();
		Assert.Equal((50, "Top", "D50", "D2"), (kept.Count, kept[0].Name, kept[1].Name, kept[49].Name));
		Assert.DoesNotContain(kept, m => m.Name == "Low" || m.Name == "D1" || m.Name == "Tie");
	}

	[Fact]
	public void ProgressSurvivesARestart()
	{
		string path = Harness.NewDataPath();
		// The first run plays an adventure and ends. The second run on the same path opens the
		// character screen, which must show the adventure, clan, religion and glory from the first
		// run.
		Harness.Play(path, "click Bear", "click Begin", "wait 1", "click Adventures", "click Nets on the Shore", "wait 4", "click Help her mend the nets");
		string second = Harness.Play(path, "click Character");
		Assert.True(second.Contains("A Day of Knots") && second.Contains("Bear, Pagan") && second.Contains("Glory: 10 "), second);
	}

	[Fact]
	public void CloudSyncConflicts()
	{
		Harness.Start();
		Harness.Do("click Begin", "wait 1");
		string account = "saga@example.com";
		// Creating the account signs in; the failure callback fails the test.
		Authenticator.GetProvider<SelsavexMediaAccountAuthenticationProvider>().CreateAccount(account, "secret", t => { }, Assert.Fail);
		// Saving with true leads to an upload, as the guid read back from the cloud shows.
		Player.Instance.SaveData(true);
		string guid = SaveManager.Instance.LocalSave.guid;
		Assert.Equal(guid, CloudSaveServer.Read(account).guid);

		// Another device of the same save instance went elsewhere since. Met as an adventure is
		// left (thinking about it, then walking on), RELOAD and Continue play the cloud's game, and
		// the cloud copy keeps it.
		foreach ((string giver, string choice, RegionId region) in new[] { ("Giver1", "I'll think about it...", RegionId.Thickwood), ("Giver0", "Turn back into the woods", RegionId.Home) })
		{
			// Deep copy of the local save through a JSON round trip. It is written back under the
			// same guid, so it counts as the same save instance.
			SaveManager.SaveRecord cloud = JsonUtility.FromJson<SaveManager.SaveRecord>(JsonUtility.ToJson(SaveManager.Instance.LocalSave));
			cloud.characterData.name = "Cloudborn " + region;
			cloud.careerData.lastRegion = region;
			CloudSaveServer.Write(account, guid, JsonUtility.ToJson(cloud));
			Harness.Do("tap " + giver, "wait 6", "click " + choice);
			// The conflict keeps the game paused until a choice is made.
			Assert.True(Game.IsPaused);
			Harness.Do("click RELOAD", "wait 1");
			Assert.Equal(("MainMenu", cloud.characterData.name), (SceneManager.GetActiveScene().name, Player.GetCharacterData().name));
			Harness.Do("tap StartGameButton", "wait 2");
			SaveManager.SaveRecord kept = JsonUtility.FromJson<SaveManager.SaveRecord>(CloudSaveServer.Read(account).data);
			// The cloud copy's region becomes the loaded scene, and the cloud keeps that copy's
			// name, region and last adventure.
			Assert.Equal((region.ToString(), cloud.characterData.name, region, cloud.playerData.lastAdventureId), (SceneManager.GetActiveScene().name, kept.characterData.name, kept.careerData.lastRegion, kept.playerData.lastAdventureId));
		}

		// A copy of another save instance: Device keeps this one and uploads it.
		CloudSaveServer.Write(account, "other", JsonUtility.ToJson(new SaveManager.SaveRecord()));
		Player.Instance.SaveData(true);
		Harness.Do("click Device");
		Assert.Equal(guid, CloudSaveServer.Read(account).guid);

		// Cloud takes the other instance's save and returns to the title menu.
		SaveManager.SaveRecord other = new SaveManager.SaveRecord { guid = "other" };
		other.characterData.name = "Stranger";
		other.characterData.isAlive = true;
		CloudSaveServer.Write(account, "other", JsonUtility.ToJson(other));
		Player.Instance.SaveData(true);
		// OK confirms replacing the local save, after which the local guid is the other
		// instance's.
		Harness.Do("click Cloud", "click OK", "wait 1");
		Assert.Equal(("other", "Stranger", "MainMenu"), (SaveManager.Instance.LocalSave.guid, Player.GetCharacterData().name, SceneManager.GetActiveScene().name));
	}

	[Fact]
	public void V1SaveMigratesOnce()
	{
		string path = Harness.NewDataPath();
		CharacterData character = new CharacterData { name = "Old Torvi", level = 3, isAlive = true };
		character.AddPerk("eagle_clan");
		// A home upgrade that the game no longer has is skipped, in the V1 store and in the V2 save after it.
		character.AddHomeUpgrade(Perk.Get("home_bed_straw"));
		SaveManager.Store store = new SaveManager.Store();
		object[] values = { "Character", character, "Career", new CareerData { money = 70 }, "PlayerData", new PlayerData { playerState = PlayerData.State.Home } };
		for (int i = 0; i < values.Length; i += 2)
			store.entries.Add(new SaveManager.StoreEntry { key = (string)values[i], json = JsonUtility.ToJson(values[i + 1]).Replace("home_bed_straw", "home_bed_gone") });
		File.WriteAllText(Path.Combine(path, "save_v1.json"), JsonUtility.ToJson(store));

		Harness.Start(path);
		Assert.Equal(("Old Torvi", Clan.Eagle, 70), (Player.GetCharacterData().name, Player.GetCharacterData().clan, Player.GetCareerData().money));
		// Migration deletes the V1 file, so the restart reads only the V2 save, with the 5 added.
		Assert.False(File.Exists(Path.Combine(path, "save_v1.json")));
		Player.AddMoney(5);
		Player.Save();

		Harness.Start(path);
		Assert.Equal((75, "Home", "Old Torvi"), (Player.GetCareerData().money, SceneManager.GetActiveScene().name, Player.GetCharacterData().name));
	}

	[Fact]
	public void LegacySaveMigratesOnceFromTheNewestSlot()
	{
		string path = Harness.NewDataPath();
		// Points the environment at the new path and resets the engine before the legacy slots are
		// written there.
		System.Environment.SetEnvironmentVariable("GAME_DATA_PATH", path);
		EngineHost.Reset();
		WriteLegacySlot("savepoint3", "Elder Slot", "10");
		WriteLegacySlot("savepoint1", "Gudrun", "40");
		// The slot key names slot 1, while files exist for slots 1 and 3. The character that comes
		// out is Gudrun from savepoint1, and both files and the key are removed.
		PlayerPrefs.SetInt("save_slot", 1);
		PlayerPrefs.Save();

		Harness.Start(path);
		CharacterData character = Player.GetCharacterData();
		Assert.Equal(("Gudrun", Gender.Female, Religion.Christian, 40), (character.name, character.gender, character.religion, Player.GetCareerData().money));
		Assert.False(SaveManagerLegacy.FileExists("savepoint1") || SaveManagerLegacy.FileExists("savepoint3"));
		Assert.False(PlayerPrefs.HasKey("save_slot"));
		Player.AddMoney(5);
		Player.Save();

		Harness.Start(path);
		Assert.Equal(45, Player.GetCareerData().money);
	}

	static void WriteLegacySlot(string slot, string name, string money)
	{
		SaveManagerLegacy.Slot data = new SaveManagerLegacy.Slot();
		// Flat key=value pairs joined by |. The player state is written as its integer, so the
		// save resumes at home.
		string values = "character_name=" + name + "|character_level=2|character_isalive=1|character_perks=elk_clan;christian|character_gender=2|career_money=" + money + "|player_state=" + (int)PlayerData.State.Home;
		foreach (string pair in values.Split('|'))
			data.entries.Add(new SaveManagerLegacy.Entry { key = pair.Split('=')[0], value = pair.Split('=')[1] });
		SaveManagerLegacy.WriteSaveFile(slot, JsonUtility.ToJson(data));
	}
}
