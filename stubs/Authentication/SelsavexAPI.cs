// Part of the stand-in for the studio's sign-in service (see Authenticator.cs): the addresses of
// the account pages.
namespace SelsavexMedia.Authentication
{
	public static class SelsavexAPI
	{
		const string AccountsUrl = "https://accounts.studio.example/";

		/// <summary>
		/// The address of a page of the account site, such as "forgotmypassword".
		/// </summary>
		public static string GetAccountsUrl(string page)
		{
			return AccountsUrl + page;
		}
	}
}
