// Part of the stand-in for the studio's sign-in service (see Authenticator.cs).
namespace SelsavexMedia.Authentication
{
	/// <summary>
	/// A way of signing in that the Authenticator holds.
	/// </summary>
	public interface IAuthenticationProvider
	{
		Provider ProviderType { get; }
	}
}
