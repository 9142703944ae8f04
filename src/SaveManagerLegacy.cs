using System;
using System.Collections.Generic;
using System.IO;
using UnityEngine;

namespace SaveManagers
{
	/// <summary>
	/// The key-value saves of the oldest versions, read only to migrate them. Each slot (named by
	/// SaveSlotCycler) is a file in Application.persistentDataPath holding a JsonUtility record of
	/// key and value pairs, every value kept as text. The static file helpers also serve other
	/// files kept there, such as the graveyard.
	/// </summary>
	public class SaveManagerLegacy
	{
		[Serializable]
		public class Entry
		{
			public string key;
			public string value;
		}

		[Serializable]
		public class Slot
		{
			public List<Entry> entries = new List<Entry>();
		}

		private Dictionary<string, string> values = new Dictionary<string, string>();

		public bool SaveExists(string slot)
		{
			return FileExists(slot);
		}

		/// <summary>
		/// Reads the slot. With merge its values are added to those already loaded, a key read
		/// again taking the new value; without, they replace them.
		/// </summary>
		public void Load(string slot, bool merge)
		{
			if (!merge)
			{
				values.Clear();
			}
			if (!FileExists(slot))
			{
				return;
			}
			Slot data = JsonUtility.FromJson<Slot>(ReadFileContents(slot));
			if (data == null)
			{
				return;
			}
			foreach (Entry entry in data.entries)
			{
				values[entry.key] = entry.value;
			}
		}

		public void ClearSave(string slot)
		{
			if (FileExists(slot))
			{
				File.Delete(GetPath(slot));
			}
		}

		/// <summary>
		/// 0 when the key is missing or not a number.
		/// </summary>
		public int GetInt(string key)
		{
			int result;
			string value;
			if (values.TryGetValue(key, out value) && int.TryParse(value, out result))
			{
				return result;
			}
			return 0;
		}

		public bool HasInt(string key)
		{
			int result;
			string value;
			return values.TryGetValue(key, out value) && int.TryParse(value, out result);
		}

		/// <summary>
		/// Empty, never null, when the key is missing.
		/// </summary>
		public string GetString(string key)
		{
			string value;
			if (values.TryGetValue(key, out value) && value != null)
			{
				return value;
			}
			return string.Empty;
		}

		/// <summary>
		/// Stored as "1" or "true"; false when missing.
		/// </summary>
		public bool GetBool(string key)
		{
			string value = GetString(key);
			return value == "1" || string.Equals(value, "true", StringComparison.OrdinalIgnoreCase);
		}

		public static bool FileExists(string name)
		{
			return File.Exists(GetPath(name));
		}

		public static string ReadFileContents(string name)
		{
			return File.ReadAllText(GetPath(name));
		}

		public static void WriteSaveFile(string name, string text)
		{
			File.WriteAllText(GetPath(name), text);
		}

		private static string GetPath(string name)
		{
			return Path.Combine(Application.persistentDataPath, name);
		}
	}
}
