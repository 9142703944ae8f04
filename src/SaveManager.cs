using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;
using CloudSave;
using SelsavexMedia.Authentication;

/// <summary>
/// Keeps the save as files in Application.persistentDataPath, written with JsonUtility: the V2
/// record LocalSave, the older V1 per-key store (read until it is migrated) and the state of the
/// last cloud sync. Save(true) also syncs with the cloud save while the player is signed in and
/// reports how it went through the static events.
/// </summary>
public class SaveManager : MonoBehaviour
{
	/// <summary>
	/// Everything the game saves, in one record.
	/// </summary>
	[Serializable]
	public class SaveRecord
	{
		/// <summary>
		/// Names this save instance; a cloud copy with another guid is a different game.
		/// </summary>
		public string guid;
		public string firstVersion;
		public string lastVersion;
		public TotalStats totalStats = new TotalStats();
		public CharacterData characterData = new CharacterData();
		public CareerData careerData = new CareerData();
		public PlayerData playerData = new PlayerData();
		public UnlockManager.SavedUnlocks unlocks = new UnlockManager.SavedUnlocks();
		public GenericOpponent.SavedOpponents genericOpponents = new GenericOpponent.SavedOpponents();
		public EquipmentPersistentData equipment = new EquipmentPersistentData();
		public PriorityMessageManager.SavedMessages priorityMessages = new PriorityMessageManager.SavedMessages();
	}

	/// <summary>
	/// One value of the V1 store: its key and the value as JSON.
	/// </summary>
	[Serializable]
	public class StoreEntry
	{
		public string key;
		public string json;
	}

	[Serializable]
	public class Store
	{
		public List<StoreEntry> entries = new List<StoreEntry>();
	}

	/// <summary>
	/// The account last synced with and the revision of the cloud copy then.
	/// </summary>
	[Serializable]
	public class SyncState
	{
		public string account;
		public int revision;
	}

	private const string saveFile = "save_v2.json";
	private const string syncFile = "save_v2_sync.json";
	private const string storeFileV1 = "save_v1.json";

	public static event Action SyncSucceeded;
	public static event Action SyncFailed;
	/// <summary>
	/// The cloud copy changed since the last sync. It has already replaced the local save, which
	/// the game must now load again.
	/// </summary>
	public static event Action SyncConflicted;
	public static event Action LoggedOut;
	/// <summary>
	/// The cloud copy belongs to another save instance. Nothing is changed: the game decides with
	/// OverwriteLocalSaveWithRemoteData or OverwriteRemoteSaveWithLocalData.
	/// </summary>
	public static event Action SyncedToDifferentSaveInstance;

	public static SaveManager Instance;

	public SaveRecord LocalSave { get; private set; }

	private SyncState syncState;

	/// <summary>
	/// Set when a conflict has put the cloud copy in LocalSave: until the game has loaded it, the
	/// player's data is the device's stale game, and Save neither collects, writes nor syncs.
	/// </summary>
	private bool reloadPending;

	void Awake()
	{
		Instance = this;
		LocalSave = HasSyncV2Save() ? JsonUtility.FromJson<SaveRecord>(ReadFile(saveFile)) : NewRecord();
		syncState = File.Exists(GetPath(syncFile)) ? JsonUtility.FromJson<SyncState>(ReadFile(syncFile)) : new SyncState();
	}

	public bool HasSyncV2Save()
	{
		return File.Exists(GetPath(saveFile));
	}

	public bool HasSyncV1Save()
	{
		return File.Exists(GetPath(storeFileV1));
	}

	/// <summary>
	/// The value kept under the key in the V1 store, or null when there is none.
	/// </summary>
	public T GetSerializable<T>(string key) where T : class
	{
		if (!HasSyncV1Save())
		{
			return null;
		}
		Store store = JsonUtility.FromJson<Store>(ReadFile(storeFileV1));
		StoreEntry entry = store.entries.Find(e => e.key == key);
		if (entry == null)
		{
			return null;
		}
		return JsonUtility.FromJson<T>(entry.json);
	}

	/// <summary>
	/// Removes the V1 store once it has been migrated.
	/// </summary>
	public void ClearOldSave()
	{
		if (HasSyncV1Save())
		{
			File.Delete(GetPath(storeFileV1));
		}
	}

	/// <summary>
	/// Version 1.4.17 wrote the saves of players who signed in with Facebook without a guid, so no
	/// cloud copy could match them. Such a save gets its guid here.
	/// </summary>
	public void Fix_FBLogin_1_4_17()
	{
		if (string.IsNullOrEmpty(LocalSave.guid))
		{
			LocalSave.guid = Guid.NewGuid().ToString();
			WriteLocal();
		}
	}

	/// <summary>
	/// Takes the player's data into LocalSave and writes it; with sync, then syncs with the cloud
	/// save. Without a player with a controller, LocalSave is written as it is. After a conflict,
	/// nothing is saved until the game has loaded the cloud copy.
	/// </summary>
	public void Save(bool sync)
	{
		if (reloadPending && Player.Instance && Player.Instance.playerData != LocalSave.playerData)
		{
			return;
		}
		reloadPending = false;
		Collect();
		WriteLocal();
		if (sync)
		{
			Sync();
		}
	}

	/// <summary>
	/// Replaces the local save with the cloud copy and its guid. The caller loads it into the game.
	/// </summary>
	public void OverwriteLocalSaveWithRemoteData()
	{
		RemoteSave remote;
		if (!Authenticator.HasLoggedIn || !TryRead(out remote) || remote == null)
		{
			return;
		}
		TakeRemote(remote);
		Raise(SyncSucceeded);
	}

	/// <summary>
	/// Replaces the cloud copy with the local save, guid and all.
	/// </summary>
	public void OverwriteRemoteSaveWithLocalData()
	{
		if (!Authenticator.HasLoggedIn)
		{
			return;
		}
		if (Upload())
		{
			Raise(SyncSucceeded);
		}
	}

	private void Collect()
	{
		Player player = Player.Instance;
		if (!player || !player.controller)
		{
			return;
		}
		player.playerData.combatStats = player.combatStats;
		LocalSave.totalStats = player.totalStats;
		LocalSave.playerData = player.playerData;
		LocalSave.characterData = player.controller.characterData;
		LocalSave.careerData = player.controller.careerData;
		LocalSave.unlocks.unlocks = UnlockManager.Instance.Unlocks;
		LocalSave.genericOpponents.opponents = GenericOpponent.opponents;
		LocalSave.equipment = EquipmentPersistentData.Current;
		LocalSave.priorityMessages = PriorityMessageManager.Instance.messages;
	}

	/// <summary>
	/// Signed out since the last sync: LoggedOut. Cloud out of reach: SyncFailed. No cloud copy,
	/// or one unchanged since the last sync: the local save is uploaded, SyncSucceeded. A copy of
	/// another save instance: SyncedToDifferentSaveInstance. A copy changed since the last sync:
	/// it replaces the local save, SyncConflicted.
	/// </summary>
	private void Sync()
	{
		if (!Authenticator.HasLoggedIn)
		{
			if (!string.IsNullOrEmpty(syncState.account))
			{
				syncState.account = null;
				WriteSyncState();
				Raise(LoggedOut);
			}
			return;
		}

		RemoteSave remote;
		if (!TryRead(out remote))
		{
			return;
		}
		if (remote != null && remote.guid != LocalSave.guid)
		{
			Raise(SyncedToDifferentSaveInstance);
		}
		else if (remote != null && remote.revision != syncState.revision)
		{
			TakeRemote(remote);
			reloadPending = true;
			Raise(SyncConflicted);
		}
		else if (Upload())
		{
			Raise(SyncSucceeded);
		}
	}

	/// <summary>
	/// Reads the signed-in account's cloud copy (null when it has none). False, with SyncFailed
	/// raised, when the cloud can't be reached.
	/// </summary>
	private bool TryRead(out RemoteSave remote)
	{
		remote = null;
		try
		{
			remote = CloudSaveServer.Read(Account);
			return true;
		}
		catch (IOException e)
		{
			Debug.LogWarning("Cloud save sync failed: " + e.Message);
			Raise(SyncFailed);
			return false;
		}
	}

	private bool Upload()
	{
		try
		{
			syncState.revision = CloudSaveServer.Write(Account, LocalSave.guid, JsonUtility.ToJson(LocalSave));
		}
		catch (IOException e)
		{
			Debug.LogWarning("Cloud save sync failed: " + e.Message);
			Raise(SyncFailed);
			return false;
		}
		syncState.account = Account;
		WriteSyncState();
		return true;
	}

	private void TakeRemote(RemoteSave remote)
	{
		LocalSave = JsonUtility.FromJson<SaveRecord>(remote.data);
		LocalSave.guid = remote.guid;
		WriteLocal();
		syncState.account = Account;
		syncState.revision = remote.revision;
		WriteSyncState();
	}

	private static string Account
	{
		get { return Authenticator.GetProvider<SelsavexMediaAccountAuthenticationProvider>().Email; }
	}

	private static void Raise(Action handler)
	{
		if (handler != null)
		{
			handler();
		}
	}

	private static SaveRecord NewRecord()
	{
		SaveRecord record = new SaveRecord();
		record.guid = Guid.NewGuid().ToString();
		return record;
	}

	private void WriteLocal()
	{
		File.WriteAllText(GetPath(saveFile), JsonUtility.ToJson(LocalSave));
	}

	private void WriteSyncState()
	{
		File.WriteAllText(GetPath(syncFile), JsonUtility.ToJson(syncState));
	}

	private static string ReadFile(string name)
	{
		return File.ReadAllText(GetPath(name));
	}

	private static string GetPath(string name)
	{
		return Path.Combine(Application.persistentDataPath, name);
	}
}
