// Stands in for the studio's sign-in service client (namespace SelsavexMedia.Authentication). It
// does not talk to a server: accounts made with CreateAccount are kept, with the signed-in session,
// in a file in Application.persistentDataPath, so an account can sign in again with its password and
// the session holds after a restart. Facebook can't be reached here.
using System;
using System.Collections.Generic;

namespace SelsavexMedia.Authentication
{
	public static class Authenticator
	{
		/// <summary>
		/// Raised when a provider's stored session is no longer accepted and the player has to sign
		/// in again.
		/// </summary>
		public static event Action<IAuthenticationProvider> ProviderDeAuthorized;

		static List<IAuthenticationProvider> providers;

		/// <summary>
		/// Makes the providers and restores the session kept from the last run.
		/// </summary>
		public static void Init()
		{
			SelsavexMediaAccountAuthenticationProvider account = new SelsavexMediaAccountAuthenticationProvider();
			providers = new List<IAuthenticationProvider>();
			providers.Add(account);
			providers.Add(new FacebookAuthenticationProvider());
			account.RestoreSession();
		}

		/// <summary>
		/// True while a provider holds a signed-in session.
		/// </summary>
		public static bool HasLoggedIn
		{
			get
			{
				return GetProvider<SelsavexMediaAccountAuthenticationProvider>().IsLoggedIn;
			}
		}

		public static T GetProvider<T>() where T : class, IAuthenticationProvider
		{
			if (providers == null)
				Init();

			foreach (IAuthenticationProvider provider in providers)
			{
				if (provider is T)
					return (T)provider;
			}
			return null;
		}

		internal static void DeAuthorize(IAuthenticationProvider provider)
		{
			if (ProviderDeAuthorized != null)
				ProviderDeAuthorized(provider);
		}
	}
}
