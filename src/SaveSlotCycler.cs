using UnityEngine;

/// <summary>
/// Names the legacy save slots. The oldest versions wrote each save to the next of five slots in
/// turn, keeping the index of the newest in PlayerPrefs, so a broken save still left the one
/// before it.
/// </summary>
public static class SaveSlotCycler
{
	public const int slotCount = 5;
	private const string slotKey = "save_slot";
	private const string slotPrefix = "savepoint";

	private static int currentSlotIndex;

	/// <summary>
	/// The index of the slot last named.
	/// </summary>
	public static int CurrentSlotIndex
	{
		get { return currentSlotIndex; }
	}

	/// <summary>
	/// True when the legacy saves left a slot index behind.
	/// </summary>
	public static bool HasSaveSlot()
	{
		return PlayerPrefs.HasKey(slotKey);
	}

	/// <summary>
	/// The slot the legacy saves wrote last, the first one when they left no index. Stepping
	/// starts from here.
	/// </summary>
	public static string GetCurrentSaveSlot()
	{
		currentSlotIndex = PlayerPrefs.GetInt(slotKey, 0);
		return GetSlotName();
	}

	/// <summary>
	/// Steps back one slot, wrapping from the first to the last, and names it.
	/// </summary>
	public static string GetPreviousSlot()
	{
		currentSlotIndex = (currentSlotIndex + slotCount - 1) % slotCount;
		return GetSlotName();
	}

	/// <summary>
	/// Steps on one slot, wrapping from the last to the first, and names it.
	/// </summary>
	public static string GetNextSaveSlot()
	{
		currentSlotIndex = (currentSlotIndex + 1) % slotCount;
		return GetSlotName();
	}

	/// <summary>
	/// Forgets the slot index; with save, PlayerPrefs are written to disk at once.
	/// </summary>
	public static void Clear(bool save)
	{
		PlayerPrefs.DeleteKey(slotKey);
		if (save)
		{
			PlayerPrefs.Save();
		}
	}

	private static string GetSlotName()
	{
		return slotPrefix + currentSlotIndex;
	}
}
