// Part of the stand-in for the studio's sign-in service (see Authenticator.cs): email and password
// accounts. The accounts (passwords kept as salted hashes) and the signed-in session are kept in
// the file accounts.json in Application.persistentDataPath.
using System;
using System.Collections.Generic;
using System.IO;
using System.Security.Cryptography;
using System.Text;
using System.Text.Json;
using UnityEngine;

namespace SelsavexMedia.Authentication
{
	public class SelsavexMediaAccountAuthenticationProvider : IAuthenticationProvider
	{
		class Account
		{
			public string email;
			public string salt;
			public string passwordHash;
			public string accessToken;
		}

		class AccountFile
		{
			public List<Account> accounts = new List<Account>();
			public string sessionEmail;
			public string sessionToken;
		}

		/// <summary>
		/// Delivers an answer of the service once the seconds of unscaled time that a request takes
		/// have passed; an answer that falls due while the connection is gone is lost.
		/// </summary>
		class Answer : MonoBehaviour
		{
			float timeLeft;
			Action deliver;

			public static void After(float seconds, Action deliver)
			{
				GameObject go = new GameObject("SignInServiceAnswer");
				DontDestroyOnLoad(go);
				Answer answer = go.AddComponent<Answer>();
				answer.timeLeft = seconds;
				answer.deliver = deliver;
			}

			void Update()
			{
				timeLeft -= Time.unscaledDeltaTime;
				if (timeLeft > 0)
					return;
				Destroy(gameObject);
				if (Application.internetReachability != NetworkReachability.NotReachable)
					deliver();
			}
		}

		const float answerDelay = 1f;

		static readonly JsonSerializerOptions jsonOptions = new JsonSerializerOptions { IncludeFields = true };

		public Provider ProviderType
		{
			get { return Provider.SelsavexMedia; }
		}

		/// <summary>
		/// The email of the signed-in account, or of the last one when its session was lost.
		/// </summary>
		public string Email { get; private set; }

		public bool IsLoggedIn { get; private set; }

		static string FilePath
		{
			get { return Path.Combine(Application.persistentDataPath, "accounts.json"); }
		}

		/// <summary>
		/// Signs in with an account made by CreateAccount. The answer comes after the time a request
		/// takes (answerDelay seconds of unscaled time): onSuccess gets the session's access token,
		/// onError the reason it was refused. Without a connection it is refused at once; an answer
		/// that falls due while the connection is gone is lost, and the caller's own time-out ends the
		/// wait.
		/// </summary>
		public void Login(string email, string password, Action<string> onSuccess, Action<string> onError)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				onError("Could not reach the sign-in service.");
				return;
			}

			Answer.After(answerDelay, () =>
			{
				AccountFile file = Read();
				Account account = Find(file, email);
				if (account == null || account.passwordHash != Hash(account.salt, password))
				{
					onError("Wrong email or password.");
					return;
				}

				account.accessToken = Guid.NewGuid().ToString("N");
				StartSession(file, account);
				onSuccess(account.accessToken);
			});
		}

		/// <summary>
		/// Makes an account and signs in with it. onSuccess gets the session's access token, onError
		/// the reason it was refused.
		/// </summary>
		public void CreateAccount(string email, string password, Action<string> onSuccess, Action<string> onError)
		{
			if (Application.internetReachability == NetworkReachability.NotReachable)
			{
				onError("Could not reach the sign-in service.");
				return;
			}

			AccountFile file = Read();
			if (Find(file, email) != null)
			{
				onError("An account with this email address already exists.");
				return;
			}

			Account account = new Account();
			account.email = email;
			account.salt = Guid.NewGuid().ToString("N");
			account.passwordHash = Hash(account.salt, password);
			account.accessToken = Guid.NewGuid().ToString("N");
			file.accounts.Add(account);
			StartSession(file, account);
			onSuccess(account.accessToken);
		}

		/// <summary>
		/// Takes up the session kept from the last run, as the device kept it: the service is first
		/// asked about it at the next request (CheckSession).
		/// </summary>
		internal void RestoreSession()
		{
			AccountFile file = Read();
			Email = file.sessionEmail;
			IsLoggedIn = !string.IsNullOrEmpty(file.sessionToken);
		}

		/// <summary>
		/// The service's answer to a request made with the session: a session its account no longer
		/// accepts is dropped and the provider reported as de-authorized, keeping the email for
		/// signing in again.
		/// </summary>
		internal bool CheckSession()
		{
			AccountFile file = Read();
			Account account = Find(file, file.sessionEmail);
			if (account != null && account.accessToken == file.sessionToken)
				return true;

			file.sessionToken = null;
			Write(file);
			IsLoggedIn = false;
			Authenticator.DeAuthorize(this);
			return false;
		}

		void StartSession(AccountFile file, Account account)
		{
			file.sessionEmail = account.email;
			file.sessionToken = account.accessToken;
			Write(file);
			Email = account.email;
			IsLoggedIn = true;
		}

		static Account Find(AccountFile file, string email)
		{
			foreach (Account account in file.accounts)
			{
				if (string.Equals(account.email, email, StringComparison.OrdinalIgnoreCase))
					return account;
			}
			return null;
		}

		static string Hash(string salt, string password)
		{
			using (SHA256 sha = SHA256.Create())
			{
				return Convert.ToHexString(sha.ComputeHash(Encoding.UTF8.GetBytes(salt + password)));
			}
		}

		static AccountFile Read()
		{
			if (!File.Exists(FilePath))
				return new AccountFile();
			return JsonSerializer.Deserialize<AccountFile>(File.ReadAllText(FilePath), jsonOptions) ?? new AccountFile();
		}

		static void Write(AccountFile file)
		{
			Directory.CreateDirectory(Path.GetDirectoryName(FilePath));
			File.WriteAllText(FilePath, JsonSerializer.Serialize(file, jsonOptions));
		}
	}
}
