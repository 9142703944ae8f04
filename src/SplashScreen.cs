/// <summary>
/// The start-up splash. Player.SaveData writes nothing until SplashInitComplete is true, so the
/// loader sets it once the save has been loaded.
/// </summary>
public static class SplashScreen
{
	public static bool SplashInitComplete { get; set; }
}
