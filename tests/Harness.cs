using System;
using System.Diagnostics;
using System.IO;
using UnityEngine;
using UnityEngine.SceneManagement;
using Xunit;

// The engine stand-in is one static world: tests run one at a time.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// Runs the game as the start joins it: in this process (Start, Do, Screen), or as the start's own
/// process (Play), where quitting and starting again is a real restart.
/// </summary>
static class Harness
{
	/// <summary>
	/// A new data folder (or the one given), the engine reset, the start's scenes and prefabs
	/// registered, and GameLoader loaded and run until it has opened the title menu or resumed.
	/// </summary>
	public static string Start(string dataPath = null)
	{
		dataPath ??= NewDataPath();
		Environment.SetEnvironmentVariable("GAME_DATA_PATH", dataPath);
		EngineHost.Reset();
		Scenes.Register();
		SceneManager.LoadScene("GameLoader");
		EngineHost.RunSeconds(2f);
		return dataPath;
	}

	public static string NewDataPath()
	{
		return Directory.CreateTempSubdirectory("game-test-").FullName;
	}

	/// <summary>
	/// The start's typed commands (click, tap, press, type, key, wait, offline, online).
	/// </summary>
	public static void Do(params string[] commands)
	{
		foreach (string command in commands)
			Program.Run(command);
	}

	public static string Screen()
	{
		return Program.ScreenText();
	}

	/// <summary>
	/// The start run as a process of its own on the data folder, fed the commands and then quit;
	/// returns all it printed.
	/// </summary>
	public static string Play(string dataPath, params string[] commands)
	{
		ProcessStartInfo info = new ProcessStartInfo("dotnet", typeof(Scenes).Assembly.Location)
		{
			RedirectStandardInput = true,
			RedirectStandardOutput = true,
			UseShellExecute = false
		};
		info.Environment["GAME_DATA_PATH"] = dataPath;
		using Process process = Process.Start(info);
		process.StandardInput.Write(string.Join("\n", commands) + "\nquit\n");
		process.StandardInput.Close();
		string output = process.StandardOutput.ReadToEnd();
		Assert.True(process.WaitForExit(120000), "the start did not quit");
		return output;
	}
}
