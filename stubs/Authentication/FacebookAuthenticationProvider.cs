// Part of the stand-in for the studio's sign-in service (see Authenticator.cs). Facebook can't be
// reached from here, so every login answers that it did not succeed.
using System;

namespace SelsavexMedia.Authentication
{
	public class FacebookLoginResponse
	{
		public bool loginSuccess;
	}

	public class FacebookAuthenticationProvider : IAuthenticationProvider
	{
		public Provider ProviderType
		{
			get { return Provider.Facebook; }
		}

		public void Login(Action<FacebookLoginResponse> callback)
		{
			UnityEngine.Debug.Log("Facebook login: Facebook can't be reached");
			callback(new FacebookLoginResponse { loginSuccess = false });
		}
	}
}
