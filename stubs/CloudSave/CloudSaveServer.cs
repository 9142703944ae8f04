// Stands in for the studio's cloud-save server, which keeps one copy of the save per signed-in
// account. Nothing is sent anywhere: the remote copies are files in a folder of their own
// (CloudSave) inside Application.persistentDataPath, one per account, and the server can't be
// reached while the device is offline (Application.internetReachability). Every request is made with
// the signed-in session, which the sign-in stand-in checks.
using System;
using System.IO;
using UnityEngine;
using SelsavexMedia.Authentication;

namespace CloudSave
{
	/// <summary>
	/// The copy of a save kept on the server: the save instance it came from (guid), a revision
	/// that the server raises on every write, and the save itself as JSON.
	/// </summary>
	[Serializable]
	public class RemoteSave
	{
		public string guid;
		public int revision;
		public string data;
	}

	public static class CloudSaveServer
	{
		static string Folder
		{
			get { return Path.Combine(Application.persistentDataPath, "CloudSave"); }
		}

		public static bool IsReachable
		{
			get { return Application.internetReachability != NetworkReachability.NotReachable; }
		}

		/// <summary>
		/// Reads the account's copy; null when the account has none. Throws IOException while the
		/// server can't be reached, or when the sign-in service refuses the session the request is
		/// made with.
		/// </summary>
		public static RemoteSave Read(string account)
		{
			if (!IsReachable)
				throw new IOException("Cloud save server not reachable");
			if (!Authenticator.GetProvider<SelsavexMediaAccountAuthenticationProvider>().CheckSession())
				throw new IOException("The sign-in session was refused");

			string path = GetPath(account);
			if (!File.Exists(path))
				return null;
			return JsonUtility.FromJson<RemoteSave>(File.ReadAllText(path));
		}

		/// <summary>
		/// Replaces the account's copy with the guid and data given and returns the new revision.
		/// Throws IOException while the server can't be reached.
		/// </summary>
		public static int Write(string account, string guid, string data)
		{
			RemoteSave old = Read(account);

			RemoteSave save = new RemoteSave();
			save.guid = guid;
			save.revision = old == null ? 1 : old.revision + 1;
			save.data = data;

			Directory.CreateDirectory(Folder);
			File.WriteAllText(GetPath(account), JsonUtility.ToJson(save));
			return save.revision;
		}

		static string GetPath(string account)
		{
			string name = account;
			foreach (char c in Path.GetInvalidFileNameChars())
				name = name.Replace(c, '_');
			return Path.Combine(Folder, name + ".json");
		}
	}
}
