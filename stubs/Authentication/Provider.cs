// Part of the stand-in for the studio's sign-in service (see Authenticator.cs).
namespace SelsavexMedia.Authentication
{
	/// <summary>
	/// The ways a player can sign in.
	/// </summary>
	public enum Provider
	{
		SelsavexMedia,
		Facebook
	}
}
