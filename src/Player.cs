/*
 * Keeps the player's saved data in one scene component and moves it between memory and the save
 * system. On enable it becomes the shared instance, takes the current PlayerController, and
 * subscribes to SaveManager sync events. After a conflict those events reload data, either
 * silently or behind a reload popup. LoadData tries the legacy slots, then the version 1 sync
 * save, then the version 2 save, and saves right after either older format is migrated. The static
 * helpers reach data through the instance and its controller, and return false or null when the
 * instance is missing.
 */
using System.Linq;
using UnityEngine;
using System;
using System.Collections.Generic;
using SaveManagers;
using UnityEngine.SceneManagement;

/// <summary>
/// Holds playerData, combatStats and totalStats itself; character and career data live on the
/// attached PlayerController.
/// </summary>
public class Player : MonoBehaviour
{
	static Player instance = null;

	public static Player Instance
	{
		get
		{
			// The lookup falls back first to any Player in the scene, then to a Player on the
			// object named GameManager, and caches whichever it finds.
			if(!instance) instance = FindObjectOfType<Player>();
			if(!instance) { GameObject go = GameObject.Find("GameManager"); if(go) instance = go.GetComponent<Player>(); }
			return instance;
		}
	}

    /// <summary>
    /// These fields start as empty defaults, and every load path replaces them.
    /// </summary>
    public PlayerData playerData = new PlayerData();
    public CombatStats combatStats = new CombatStats();

    Warrior _combatController;
	public Warrior CombatController
	{
		// Caches controller.combatController on the first access where the controller exists;
		// after that the cached value is returned even if controller changes.
		get { if(_combatController == null && controller != null) _combatController = controller.combatController; return _combatController; }
	}
	public TotalStats totalStats = new TotalStats();


    public PlayerController controller;

    public bool IsLoaded { get; private set; }

    private void OnEnable()
    {
        // Each enable makes this component the shared instance, replacing any earlier one, which
        // the static helpers read directly.
        Player.instance = this;
        if (PlayerController.Instance)
            controller = PlayerController.Instance;
        SaveManager.SyncSucceeded += SaveManager_SyncSucceeded;
        SaveManager.SyncFailed += SaveManager_SyncFailed;
        SaveManager.SyncConflicted += SaveManager_SyncConflicted;
        SaveManager.LoggedOut += SaveManager_LoggedOut;
        SaveManager.SyncedToDifferentSaveInstance += SaveManager_SyncedToDifferentSaveInstance;
    }

    private void OnDisable()
    {
        // Unsubscribes the same five handlers added in OnEnable, so a disabled Player no longer
        // reacts to sync results.
        SaveManager.SyncSucceeded -= SaveManager_SyncSucceeded;
        SaveManager.SyncFailed -= SaveManager_SyncFailed;
        SaveManager.SyncConflicted -= SaveManager_SyncConflicted;
        SaveManager.LoggedOut -= SaveManager_LoggedOut;
        SaveManager.SyncedToDifferentSaveInstance -= SaveManager_SyncedToDifferentSaveInstance;
    }
    private void SaveManager_LoggedOut()
    {
        // Clearing both flags means a conflict reported after the next login reloads silently
        // unless a scene past build index 1 is active.
        this.initialSyncDone = false;
        this.IsLoaded = false;
    }
    private void SaveManager_SyncFailed()
    {
        // A failed sync still ends the startup phase, so later conflicts go through the reload
        // popup.
        this.initialSyncDone = true;
    }

    private void SaveManager_SyncConflicted()
    {
        HandleSyncConflict();
    }

    private void SaveManager_SyncSucceeded()
    {
        GameVersion.Update();
        this.initialSyncDone = true;
    }

    private void SaveManager_SyncedToDifferentSaveInstance()
    {
        // "Cloud" replaces the local save with the remote one, reads it straight into memory
        // through the version 2 loader and returns to MainMenu after OK; "Device" only pushes the
        // local data up and keeps playing.
        ModalDialogManager.Instance.ShowPopup("Save conflict", "You have different game saved on cloud save. Do you wish to keep playing with the save from cloud or on this device?", "Cloud",
            () =>
            {
                SaveManager.Instance.OverwriteLocalSaveWithRemoteData();
                LoadFromUniSave();
                ModalDialogManager.Instance.ShowPopup("Game Loaded", "You will now be taken back to title menu.", "OK",
                    () =>
                    {
                        SceneManager.LoadScene("MainMenu");
                    });
            },
            "Device",
            () =>
            {
                SaveManager.Instance.OverwriteRemoteSaveWithLocalData();
            });
    }

    private void HandleSyncConflict()
    {
        if (GameVersion.ShouldDebug()) Debug.Log("Sync conflict");

        GameVersion.Update();
        // During startup (initial sync not done and build index 0 or 1) the reload happens at once
        // with no popup; otherwise the game stays paused until the RELOAD button is pressed.
        if (initialSyncDone || SceneManager.GetActiveScene().buildIndex > 1)
        {
            Game.IsPaused = true;
            ModalDialogManager.Instance.ShowPopup("Save conflict", "Game data has changed, and the game needs to reload.", "RELOAD",
                () =>
                {
                    if (GameVersion.ShouldDebug()) Debug.Log("Reloading game");
                    // An adventure still closing is dropped: its exit would write this device's
                    // adventure into the reloaded data.
                    AdventureManager.Instance.CancelInvoke("FinishExit");
                    // AdventureManager is disabled before LoadData replaces the data it works on.
                    AdventureManager.Instance.enabled = false;
                    LoadData();
                    Game.IsPaused = false;
                    SceneManager.LoadScene("MainMenu");
                });
        }
        else
        {
            LoadData();
        }
        // Set even while the popup is still waiting for its button.
        this.initialSyncDone = true;
    }
    private void Log(string text)
    {
        if (Debug.isDebugBuild) Debug.Log(text);
    }
	public static void Save()
	{
        // Checks the field rather than the Instance property, so nothing is saved until OnEnable
        // or a property read has set it.
        if (Player.instance == null || Player.instance.controller == null) return;
		Player.instance.SaveData();
	}
    public static void Load()
    {
        if (Player.instance == null || Player.instance.controller == null) return;
		Player.instance.LoadData();
    }


    bool initialSyncDone = false; // Hold off save saving until this point so that we don't get conflicts because of splash screen upstart

    //Load function
    public void LoadData()
	{
		// Example: a device with only a version 2 save has no legacy slot and no version 1 save,
		// so HasSyncV2Save picks LoadFromUniSave. With no version 2 save, a forced legacy scan
		// runs, and if that finds nothing LoadFromUniSave still fills the data.
		bool loaded = this.LoadFromLegacySave();
		if (!loaded)
		{
			loaded = this.LoadFromSyncSave1();
		}
		//Load from SavePointsV2
		if (!loaded)
		{
			if (SaveManager.Instance.HasSyncV2Save())
			{
				LoadFromUniSave();
			}
			else
			{
				// Try loading the legacy save again just in case some user refreshed their browser while we were switching to the new domain.
				loaded = this.LoadFromLegacySave(true);
				if (!loaded)
				{
					LoadFromUniSave();
				}
			}
		}
        // IsLoaded becomes true whichever path ran.
        IsLoaded = true;
		GameVersion.Update();
        if (!gameStartLogged)
        {
            // The increment lands in the totalStats just loaded, and the static flag limits it to
            // the first LoadData while the game is running, even when conflicts reload again.
            totalStats.sessionCount++;
            gameStartLogged = true;
        }
    }

    private static bool gameStartLogged = false;

    private void LoadFromUniSave()
    {
        // Reads everything from SaveManager.Instance.LocalSave and assigns to controller, so
        // controller must already be set.
        if (GameVersion.ShouldDebug()) Debug.Log("Loading game to memory from save: " + SaveManager.Instance.LocalSave.guid + "totalGlory: " + SaveManager.Instance.LocalSave.totalStats.totalGlory);
        GenericOpponent.LoadSyncV2();
        // Each part that comes back null is replaced with a new default object.
        totalStats = SaveManager.Instance.LocalSave.totalStats ?? new TotalStats();
        controller.characterData = CharacterData.LoadSyncV2() ?? new CharacterData();
        controller.careerData = CareerData.LoadSyncV2() ?? new CareerData();
        playerData = SaveManager.Instance.LocalSave.playerData ?? new PlayerData();
        combatStats = CombatStats.Get(CombatStats.Level.Player) ?? new CombatStats();
        UnlockManager.Instance.Unlocks = SaveManager.Instance.LocalSave.unlocks.unlocks ?? new List<UnlockManager.Unlockable>();
        EquipmentPersistentData.InitSyncV2(false);
        PriorityMessageManager.Instance.InitSyncV2();
        SocialManager.Instance.LoadCompletedV2();
    }


    private bool LoadFromSyncSave1()
    {
        // Once loaded, the version 1 save is cleared and the data saved once without sync, and
        // true stops LoadData from trying later formats.
        if (SaveManager.Instance.HasSyncV1Save())
        {
	        Debug.Log("Load from old sync save");
            GenericOpponent.LoadSyncV1();
            totalStats = TotalStats.LoadSyncV1() ?? new TotalStats();
			controller.characterData = CharacterData.LoadSyncV1() ?? new CharacterData();
			controller.careerData = CareerData.LoadSyncV1() ?? new CareerData();
			playerData = PlayerData.LoadSyncV1() ?? new PlayerData();
			combatStats = CombatStats.Get(CombatStats.Level.Player) ?? new CombatStats();
			SocialManager.Instance.LoadCompletedV1();
			UnlockManager.Instance.LoadSyncV1();
            EquipmentPersistentData.InitSyncV1(false);
			PriorityMessageManager.Instance.InitSyncV1();
            SaveManager.Instance.ClearOldSave();
            SaveManager.Instance.Save(sync: false);
            return true;
        }
        return false;
    }

    public bool LoadFromLegacySave(bool force = false)
    {
        // Without force, a device with no legacy save slot skips the scan entirely.
        if (force == false && SaveSlotCycler.HasSaveSlot() == false)
        {
            // This would cause us to loop save forever if save manager returned an existing save we deemed invalid.
            return false;
        }

        if (GameVersion.ShouldDebug())
        {
            Debug.Log("Loading legacy save");
        }

        bool loaded = false;

        string savePointName = SaveSlotCycler.GetCurrentSaveSlot();

        SaveManagerLegacy sm = new SaveManagerLegacy();

        // Make sure we try out all save slots, the one cycled automatically is just guess on what is "newest" save.
        for (int attemptCount = 0; attemptCount < SaveSlotCycler.slotCount; attemptCount++)
        {
            if (sm.SaveExists(savePointName))
            {
                if (GameVersion.ShouldDebug()) Debug.Log("Found legacy save at index " + attemptCount);
                
                sm.Load(savePointName, false);
                GenericOpponent.GetLegacy(sm);
                totalStats = TotalStats.GetLegacy(sm);
                controller.characterData = CharacterData.GetLegacy(sm);
                controller.careerData = CareerData.GetLegacy(sm);
                playerData = PlayerData.GetLegacy(sm);
                // Unlike the other load paths, no default is substituted here if Get returns null.
                combatStats = CombatStats.Get(CombatStats.Level.Player);
                
                SocialManager.MigrateSaveManager(sm);
                UnlockManager.InitFromLegacy(sm);
                EquipmentPersistentData.MigrateSaveManager(sm);
                GameVersion.UpdateFirstVersionStringLegacy(sm);
                PriorityMessageManager.MigrateSaveManager();
                loaded = true;
                break;
            }

            Log("Could not load from slot " + SaveSlotCycler.CurrentSlotIndex);
            // Try previous save, in case there was a corrupted save. Better than losing all progress!
            savePointName = SaveSlotCycler.GetPreviousSlot();
        }

        if (loaded)
        {
            // GetNextSaveSlot is called slotCount times, and the name it returns each time is
            // cleared.
            for (int attemptCount = 0; attemptCount < SaveSlotCycler.slotCount; attemptCount++)
            {
                // Clear every single one of the slots that we had so we do not ever load these again.
                sm.ClearSave(SaveSlotCycler.GetNextSaveSlot());
            }
            // SaveData(false) then writes the migrated data through SaveManager without syncing.
            SaveSlotCycler.Clear(false);
            // Just in case we had a save from incomplete playthrough or sth like that, overwrite any glory value.
            SaveData(false);

            // The migration notice is shown only in Beta and Development builds.
            if (GameVersion.versionType == GameVersion.VersionType.Beta ||
                GameVersion.versionType == GameVersion.VersionType.Development)
            {
                OverlayMessageManager.ShowMessage("Data migration complete", "Migrated save game to new format");
            }
        }
        else
        {
            if (GameVersion.ShouldDebug()) Debug.Log("No legacy save found");
        }
        return loaded;
    }

    /// <summary>
    /// Save first to local file.
    /// Then to server as permanent save.
    /// </summary>
    public void SaveData(bool sync = true)
	{
        // Every save before splash initialisation finishes is dropped without a message.
        if (!SplashScreen.SplashInitComplete) return;
        Debug.Log("SaveData");
        // Also skipped with no controller or character data, and in the four named scenes.
        if (controller == null || controller.characterData == null || SceneManager.GetActiveScene().name == "CombatProto" || SceneManager.GetActiveScene().name == "Funeral-Test" || SceneManager.GetActiveScene().name == "StoreTest" || SceneManager.GetActiveScene().name == "TestArea")
			return;

        SaveManager.Instance.Save(sync);
        // PlayerPrefs are flushed after the SaveManager write.
        PlayerPrefs.Save();
    }

    /// <summary>
    /// The same guards as any other SaveData call apply on quit.
    /// </summary>
    private void OnApplicationQuit()
    {
        // On quit save, always do a sync
        SaveData(true);
	}


	//Reset function
	public void ResetData()
	{
        // Goes through the static instance; the current career's combat stats are reset before the
        // career itself is replaced by a new one.
        if (GetCareerData() != null)
        {
            GetCareerData().combatStats = new CombatStats();
        }

        if (controller)
        {
            controller.careerData = new CareerData();
        }

        if (controller)
        {
            controller.characterData = new CharacterData();
        }
    }

    /// <summary>
    /// Resets and then saves with sync, the default of SaveData.
    /// </summary>
    public void EraseCareerData()
    {
        ResetData();
        SaveData();
    }

    /// <summary>
    /// Does nothing but log errors in debug builds when there is no instance or controller.
    /// </summary>
    public static void SetNewCharacter(CharacterData data)
    {
        if (Player.instance && Player.instance.controller)
        {
            if (Debug.isDebugBuild) Debug.Log("--SETTING UP NEW CHARACTER--");
            instance.ResetData();
            instance.controller.characterData = data;
            instance.controller.characterData.isAlive = true;
            // The id is computed before AddCharacter is called.
            instance.controller.characterData.id = instance.totalStats.gamesStarted + 1;

            // Taken after ResetData, so this is the new career object.
            var careerData = Player.GetCareerData();
            careerData.experience = 0;
            // Copy over exp from lost character, if current career is ongoing and if player is higher than level 0.
            for (int level = 1; level < data.level; level++)
            {
                // Example: data.level 3 runs levels 1 and 2, so experience = GetExpForNextLevel(1)
                // + GetExpForNextLevel(2) for this career version; level 0 or 1 leaves it at 0.
                GetCareerData().experience += Experience.GetExpForNextLevel(level, careerData.version);
            }

            // The new character always starts at level 1, whatever data.level was.
            Player.GetCharacterData().level = 1;
            instance.totalStats.AddCharacter(Player.GetCharacterData());
            instance.playerData.preferredGender = data.gender;
            if (Debug.isDebugBuild) Debug.Log("Player has " + GetCareerData().experience + " exp");
        }
        else if (Debug.isDebugBuild)
        {
            if (!instance)
                Debug.LogError("No Player instance");
            else if (!instance.controller)
                Debug.LogError("No Player.instance.controller");
        }
    }

    /// <summary>
    /// Returns null when either the instance or its controller is missing, logging which one in
    /// debug builds.
    /// </summary>
    public static CharacterData GetCharacterData()
    {
        if (Player.instance && Player.instance.controller)
        {
            return Instance.controller.characterData;
        }
        if (!Player.instance && Debug.isDebugBuild) Debug.LogError("Returning null instance");
        else if (Player.instance && !Player.instance.controller && Debug.isDebugBuild) Debug.LogError("Returning null instance.controller");

        return null;
    }

    public static CareerData GetCareerData()
    {
        if (Player.instance && Player.instance.controller)
        {
            return Instance.controller.careerData;
        }
        return null;
    }
    /// <summary>
    /// Needs only the instance, not a controller.
    /// </summary>
    public static PlayerData GetPlayerData()
    {
        if (Player.instance)
        {
            return Player.Instance.playerData;
        }
        return null;
    }

    /// <summary>
    /// Returns false when there is no instance.
    /// </summary>
    public static bool HasMemory(string memory)
    {
        if (Player.instance != null)
        {
            return Player.GetCareerData().memories.Contains(memory);
        }
        return false;
    }

    public static bool HasPerk(string perkId)
    {
        if (Player.instance != null)
        {
            return Player.GetCharacterData().perks.Contains(perkId);
        }
        return false;
    }

    /// <summary>
    /// Counts occurrences of the tag in career tags and returns at the first point the count
    /// reaches amount. Example: tags [A, B, A] with HasTag(A, 2) returns true on the third element.
    /// An amount of 0 or less still needs at least one matching tag.
    /// </summary>
    public static bool HasTag(Adventure.Tag tag, int amount)
    {
        if (Player.instance != null)
        {
            int count = 0;
            for (int i = 0; i < GetCareerData().tags.Count; i++)
            {
                if (GetCareerData().tags[i] == tag)
                {
                    count++;

                    if (count >= amount)
                    {
                        return true;
                    }
                }
            }

        }
        return false;
    }

    public static bool HasTag(Adventure.Tag tag)
    {
        if (Player.instance)
        {
            return HasTag(tag, 1);
        }
        return false;
    }


    /// <summary>
    /// True when career money is at least amount, so an equal balance passes.
    /// </summary>
    public static bool HasMoney(int amount)
    {
        if (Player.instance != null)
        {
            return (Player.GetCareerData().money >= amount);
        }
        return false;
    }

    public static void ContinueGame()
	{
        if (Debug.isDebugBuild) Debug.Log("Continuing game, " + Player.GetPlayerData().lastAdventureId + "-" + Player.GetPlayerData().lastScreen + "-" + Player.GetPlayerData().lastChoice + " " + Player.GetPlayerData().playerState);
        // The saved player state is checked before whether the character is alive, so a Funeral
        // state goes to the funeral scene even for a dead character.
        if (Player.GetPlayerData().playerState == PlayerData.State.Home)
        {
            // The loading screen is shown only when the target scene differs from the active one;
            // a region of None is set to Home first.
            if (SceneManager.GetActiveScene().name != Region.current.ToString()) LoadingScreen.SetLoading(true, "Resuming game...");
            if (Region.current == RegionId.None) GetCareerData().SetRegion(RegionId.Home);
            SceneManager.LoadScene(Region.current.ToString());
        }
        else if (Player.GetPlayerData().playerState == PlayerData.State.Funeral)
        {
            // The saved last choice is passed to AdventureManager before the funeral scene is
            // loaded.
            AdventureManager.Instance.SetLastChoice(Player.GetPlayerData().lastChoice);
            var sceneName = Funeral.GetFuneralScene(Player.GetCareerData());
            if (SceneManager.GetActiveScene().name != sceneName) LoadingScreen.SetLoading(true, "Obituary");
            SceneManager.LoadScene(sceneName);
        }
        else if (Player.GetCharacterData() == null || !Player.GetCharacterData().isAlive)
        {
        	if(SceneManager.GetActiveScene().name != "MainMenu") LoadingScreen.SetLoading(true, "Title Menu");
            SceneManager.LoadScene("MainMenu");
        }
        else
        {
            // A living character outside Home and Funeral resumes the saved adventure at its last
            // screen and choice.
            AdventureManager.Instance.LoadFromSave(Player.GetPlayerData().lastAdventureId, Player.GetPlayerData().lastScreen, Player.GetPlayerData().lastChoice);
        }
        // The game is unpaused on every branch.
        Game.IsPaused = false;
    }

    public static bool PaySilver(int amount)
    {
        // Returns false when there is no instance; otherwise the controller decides whether the
        // payment succeeds.
        if (Player.instance)
        {
            return Player.instance.controller.PaySilver(amount);
        }
        return false;
    }

    public static bool PayEpic(int amount)
    {
        if (Player.instance)
        {
            return Player.instance.controller.PayEpic(amount);
        }
        return false;
    }

    public static void AddEpic(int amount)
    {
        // Without an instance the Epic Points are not added; only debug builds log the error.
        if (Player.instance)
        {
            Player.instance.controller.AddEpic(amount);
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogError("No player instance for adding Epic Points!");
        }
    }

    public static void AddMoney(int amount)
    {
        if (Player.instance)
        {
            Player.instance.controller.AddMoney(amount);
        }
        else if (Debug.isDebugBuild)
        {
            Debug.LogError("No player instance for adding Silver Coins!");
        }
    }

    public static void AddGlory(int amount)
    {
        // Unlike AddMoney and AddEpic, this also checks the controller, and it logs nothing when
        // either is missing.
        if (Player.instance != null && Player.instance.controller != null)
        {
            Player.instance.controller.AddGlory(amount);
        }
    }
}
