/*
 * Tests screens through the text the harness renders: the quality menu, quitting from it, the
 * sign-in form and re-entering credentials after a session is refused. StartAtQuality stores a
 * quality level and restarts on the same path, so the game boots at that level. Form opens the
 * sign-in form and types its two fields; each test then presses a button and reads the resulting
 * message. The offline and online steps switch the network, and waits let sign-in requests and
 * their time-outs run.
 */
using System;
using System.IO;
using System.Text.RegularExpressions;
using SelsavexMedia.Authentication;
using UnityEngine;
using Xunit;

public class ScreenTests
{
	static string Screen() { return Harness.Screen(); }

	/// <summary>
	/// Starts once to get a data path, writes quality_level to prefs, then starts again on that
	/// path so the game reads the level at boot.
	/// </summary>
	static string StartAtQuality(int level)
	{
		string path = Harness.Start();
		PlayerPrefs.SetInt("quality_level", level);
		PlayerPrefs.Save();
		return Harness.Start(path);
	}

	[Fact]
	public void QualityMenuDefersHighLevelsToARestart()
	{
		string path = StartAtQuality(3);
		Assert.Contains("Quality: High", Screen());
		// From High, plus shows Very High, but the engine stays at 3 until a restart; after
		// quitting and starting again on the same path the level is 4.
		Harness.Do("tap QualityPlus");
		Assert.Equal(3, QualitySettings.GetQualityLevel());
		Assert.Contains("Quality: Very High", Screen());
		Assert.Contains("Restart the game", Screen());
		EngineHost.Quit();
		Harness.Start(path);
		Assert.Equal(4, QualitySettings.GetQualityLevel());
		Assert.Contains("Quality: Very High", Screen());
		// Auto applies the detected level at once: the notice of a deferred change goes.
		Harness.Do("tap QualityPlus");
		Assert.Contains("Restart the game", Screen());
		Harness.Do("tap QualityAuto");
		Assert.DoesNotContain("Restart the game", Screen());
	}

	[Fact]
	public void QualityMenuLevelsLimitsAndAuto()
	{
		StartAtQuality(3);
		// Back to the active level: the deferred level is dropped with the notice.
		Harness.Do("tap QualityPlus", "tap QualityMinus");
		Assert.Equal(3, PlayerPrefs.GetInt("quality_level"));
		Assert.DoesNotContain("Restart the game", Screen());
		// Lowering below 3 applies at once, to both the active and the saved level. At 0 the minus
		// button is removed, so 0 is the floor.
		Harness.Do("tap QualityMinus", "tap QualityMinus");
		Assert.Equal(1, QualitySettings.GetQualityLevel());
		Assert.Equal(1, PlayerPrefs.GetInt("quality_level"));
		Harness.Do("tap QualityMinus");
		Assert.Equal(0, QualitySettings.GetQualityLevel());
		Assert.Null(GameObject.Find("QualityMinus"));
		Harness.Do("tap QualityAuto");
		int auto = QualityMenu.GetAutoQuality();
		Assert.Equal(auto, QualitySettings.GetQualityLevel());
		Assert.Equal(auto, PlayerPrefs.GetInt("quality_level"));
		Assert.Contains("Quality: " + QualitySettings.names[auto], Screen());

		StartAtQuality(5);
		// At 5 the plus button is gone. Minus from 5 only saves 4 and leaves 5 active, so this
		// change also waits for a restart.
		Assert.Null(GameObject.Find("QualityPlus"));
		Harness.Do("tap QualityMinus");
		Assert.Equal(5, QualitySettings.GetQualityLevel());
		Assert.Equal(4, PlayerPrefs.GetInt("quality_level"));
	}

	[Fact]
	public void QuitInTheQualityMenuEndsTheApp()
	{
		// Cancel dismisses the quit question. QUIT ends the app, so the later tap never runs and
		// the output after QUIT shows a save.
		string output = Harness.Play(Harness.NewDataPath(), "tap QualityClose", "click Cancel", "tap QualityClose", "click QUIT", "tap QualityPlus");
		Assert.Contains("Are you sure you want to quit?", output);
		// Everything logged from the QUIT step onward.
		string after = output.Substring(output.IndexOf("> click QUIT"));
		Assert.Contains("SaveData", after);
		Assert.DoesNotContain("> tap QualityPlus", after);
	}

	static void Form(string email, string password)
	{
		Harness.Do("press SignInForm Open", "type Email " + email, "type Password " + password);
	}

	[Fact]
	public void SignInCreatesAccountsAndSignsIn()
	{
		Harness.Start();
		// Creating an account signs in at once; OK closes the message and the sign-in prompt goes
		// away.
		Form("viking@mail.test", "longenough");
		Harness.Do("press SignInForm CreateAccount");
		Assert.Contains("Account created", Screen());
		Harness.Do("click OK");
		Assert.DoesNotContain("Sign in to save", Screen());
		Assert.True(Authenticator.HasLoggedIn);

		Form("viking@mail.test", "longenough");
		Harness.Do("press SignInForm SignIn", "wait 1");
		Assert.Contains("Login succeeded", Screen());
		Harness.Do("click OK");
		Assert.DoesNotContain("Sign in to save", Screen());

		Form("viking@mail.test", "longenough");
		// The connect button fails here, and signing in while offline fails with its own message.
		Harness.Do("press SignInForm ConnectWithFacebook");
		Assert.Contains("Login failed", Screen());
		Harness.Do("click Cancel", "offline", "press SignInForm SignIn");
		Assert.Contains("No Internet connection", Screen());

		// The link buttons report their addresses on the console, so standard output is captured
		// and always restored in finally.
		StringWriter log = new StringWriter();
		TextWriter console = Console.Out;
		Console.SetOut(log);
		try { Harness.Do("click OK", "press SignInForm ForgotPassword", "press SignInForm ShowPrivacyPolicy"); }
		finally { Console.SetOut(console); }
		Assert.Contains("[open url] " + SelsavexAPI.GetAccountsUrl("forgotmypassword"), log.ToString());
		Assert.Contains("privacy", log.ToString());
	}

	[Fact]
	public void SignInChecksInputAndTimesOut()
	{
		Harness.Start();
		Form("not-an-email", "longenough");
		Harness.Do("press SignInForm SignIn");
		Assert.Contains("Invalid email address", Screen());
		// seven77 is seven characters and is refused as too short. 25 characters are too long and
		// empty the field; 24 are accepted.
		Harness.Do("click OK", "type Email a@b.test", "type Password seven77", "press SignInForm CreateAccount");
		Assert.Contains("Too short password", Screen());
		Harness.Do("click OK", "type Password " + new string('x', 25), "press SignInForm CreateAccount");
		Assert.Contains("Too long password", Screen());
		Assert.Equal("", GameObject.Find("Password").GetComponent<UnityEngine.UI.InputField>().text);
		Harness.Do("click OK", "type Password " + new string('x', 24), "press SignInForm CreateAccount", "click OK");
		Assert.True(Authenticator.HasLoggedIn);

		// For sign-in the seven-character password gets a different message than for account
		// creation. A long but wrong password fails only after the request.
		Form("a@b.test", "seven77");
		Harness.Do("press SignInForm SignIn");
		Assert.Contains("Incorrect password", Screen());
		Harness.Do("click OK", "type Password wrongpassword", "press SignInForm SignIn", "wait 1");
		Assert.Contains("Wrong email or password.", Screen());

		// The answer falls due while offline and is lost: the form gives up after its time-out.
		Harness.Do("click Cancel", "type Password " + new string('x', 24), "press SignInForm SignIn", "offline", "wait 45");
		// The time-out falls between 45 and 51 seconds after the press.
		Assert.Contains("Please wait...", Screen());
		Harness.Do("wait 6");
		Assert.Contains("Login failed", Screen());
		Assert.DoesNotContain("Please wait...", Screen());
		Harness.Do("online", "click RETRY", "wait 1");
		Assert.Contains("Login succeeded", Screen());
	}

	[Fact]
	public void DeAuthorisedAccountReEntersCredentials()
	{
		string path = Harness.Start();
		Harness.Do("click Begin", "wait 1");
		// The restart resumes at home, where the form is reached from its entry.
		Harness.Start(path);
		// Resumed at home, the form is reached from its entry.
		Assert.Contains("text SignInEntry: Cloud save: Sign in", Screen());
		Form("skald@mail.test", "longenough");
		Harness.Do("press SignInForm CreateAccount", "click OK");
		string file = Path.Combine(path, "accounts.json");
		// Swapping the stored session token for another word makes the service refuse the session.
		File.WriteAllText(file, Regex.Replace(File.ReadAllText(file), "\"sessionToken\":\"\\w+\"", "\"sessionToken\":\"revoked\""));

		// The service refuses the session at the first cloud sync, not while loading.
		Harness.Start(path);
		Assert.Null(GameObject.Find("ReEnterCredentialsRoot"));
		// Leaving the adventure triggers the cloud sync and with it the refusal. The re-entry
		// screen then appears, prefilled with the account email and not drawn through OnGUI.
		Harness.Do("click Adventures", "click Nets on the Shore", "wait 6", "click I'll think about it...");
		Assert.False(Authenticator.HasLoggedIn);
		Assert.False(ScreenManager.RenderOnGUI);
		Assert.Contains("text ReEnterTitle:", Screen());
		Assert.Equal("skald@mail.test", GameObject.Find("ReEnterEmail").GetComponent<UnityEngine.UI.InputField>().text);
		Harness.Do("type ReEnterPassword short", "press ReEnterCredentials SignIn");
		Assert.Contains("Too short password", Screen());
		Harness.Do("click OK", "type ReEnterPassword wrongpassword", "press ReEnterCredentials SignIn", "wait 1");
		Assert.Contains("Sign in failed", Screen());
		// An offline attempt shows the unreachable message. Back online, the right password signs
		// in and closes the screen.
		Harness.Do("click OK", "offline", "type ReEnterPassword longenough", "press ReEnterCredentials SignIn");
		Assert.Contains("Could not reach the sign-in service.", Screen());
		Harness.Do("click OK", "online", "press ReEnterCredentials SignIn", "wait 1");
		Assert.True(Authenticator.HasLoggedIn);
		Assert.Null(GameObject.Find("ReEnterCredentialsRoot"));
		Assert.Contains("Signed in", Screen());
	}
}
