using UnityEngine;
using SaveManagers;

/// <summary>
/// The version of this build, and the versions the save was first and last played with.
/// </summary>
public static class GameVersion
{
	public enum VersionType {Development, Beta, Release}

	public const string current = "1.5.0";

	public static VersionType versionType = VersionType.Release;

	/// <summary>
	/// Extra logging is for development and beta builds only.
	/// </summary>
	public static bool ShouldDebug()
	{
		return versionType != VersionType.Release && Debug.isDebugBuild;
	}

	/// <summary>
	/// Marks the save as played with this version; the first version is kept once set.
	/// </summary>
	public static void Update()
	{
		SaveManager.SaveRecord save = SaveManager.Instance.LocalSave;
		if (string.IsNullOrEmpty(save.firstVersion))
		{
			save.firstVersion = current;
		}
		save.lastVersion = current;
	}

	/// <summary>
	/// Keeps the first version that a legacy save recorded.
	/// </summary>
	public static void UpdateFirstVersionStringLegacy(SaveManagerLegacy saveManager)
	{
		string firstVersion = saveManager.GetString("first_version");
		if (!string.IsNullOrEmpty(firstVersion))
		{
			SaveManager.Instance.LocalSave.firstVersion = firstVersion;
		}
	}
}
