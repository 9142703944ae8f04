using System;
using System.Globalization;
using System.Reflection;
using System.Text;
using UnityEngine;
using UnityEngine.SceneManagement;

/// <summary>
/// The start: registers the scenes and prefabs (Scenes), loads GameLoader and plays the game from
/// typed commands, one a line, printing the new log lines and the screen after each.
/// </summary>
public static class Program
{
	static void Main()
	{
		Scenes.Register();
		SceneManager.LoadScene("GameLoader");
		EngineHost.RunSeconds(2f);
		PrintScreen();

		string line;
		while ((line = Console.ReadLine()) != null)
		{
			line = line.Trim();
			if (line.Length == 0 || line.StartsWith("#"))
				continue;
			Console.WriteLine("> " + line);
			if (line == "quit")
				break;
			try
			{
				Run(line);
			}
			catch (TargetInvocationException e)
			{
				Console.WriteLine("[start] " + e.InnerException);
			}
			catch (Exception e)
			{
				Console.WriteLine("[start] " + e.Message);
			}
			PrintScreen();
			if (Application.quitRequested)
				break;
		}
		EngineHost.Quit();
	}

	public static void Run(string line)
	{
		string[] words = line.Split(' ', 2);
		string rest = words.Length > 1 ? words[1].Trim() : "";
		switch (words[0])
		{
			case "click":
				EngineHost.ClickButton(rest);
				EngineHost.RunSeconds(0.5f);
				break;
			case "tap":
				string[] t = rest.Split(' ');
				GameObject go = GameObject.Find(t[0]);
				if (!go)
					throw new ArgumentException("no active object named " + t[0]);
				Tap(go, t.Length > 1 ? float.Parse(t[1], CultureInfo.InvariantCulture) : 0f);
				break;
			case "press":
				string[] nm = rest.Split(' ');
				Press(Find(nm[0]), nm[1]);
				EngineHost.RunSeconds(0.5f);
				break;
			case "type":
				string[] nt = rest.Split(' ', 2);
				Find(nt[0]).GetComponent<UnityEngine.UI.InputField>().text = nt.Length > 1 ? nt[1] : "";
				EngineHost.RunFrame();
				break;
			case "key":
				string[] k = rest.Split(' ');
				float seconds = k.Length > 1 ? float.Parse(k[1], CultureInfo.InvariantCulture) : 0.1f;
				EngineHost.HoldKey((KeyCode)Enum.Parse(typeof(KeyCode), k[0]), seconds);
				EngineHost.RunSeconds(seconds + 2 * EngineHost.FrameStep);
				break;
			case "wait":
				EngineHost.RunSeconds(float.Parse(rest, CultureInfo.InvariantCulture));
				break;
			case "offline":
				Application.internetReachability = NetworkReachability.NotReachable;
				break;
			case "online":
				Application.internetReachability = NetworkReachability.ReachableViaLocalAreaNetwork;
				break;
			default:
				Console.WriteLine("[start] unknown command: " + words[0]);
				break;
		}
	}

	/// <summary>
	/// The active object of that name, else one the scene builders made (UI buttons reach inactive
	/// objects too).
	/// </summary>
	static GameObject Find(string name)
	{
		GameObject go = GameObject.Find(name);
		if (!go)
			go = Scenes.Made(name);
		if (!go)
			throw new ArgumentException("no object named " + name);
		return go;
	}

	/// <summary>
	/// The pointer goes down over the object, stays a frame (or the seconds given) and comes up, as a
	/// finger tapping or holding it.
	/// </summary>
	static void Tap(GameObject go, float seconds)
	{
		Vector3 screen = Camera.main.WorldToScreenPoint(go.transform.position);
		EngineHost.PointerDown(screen);
		EngineHost.RunFrame();
		EngineHost.RunSeconds(seconds);
		EngineHost.RunFrame();
		EngineHost.PointerUp();
		EngineHost.RunSeconds(0.5f);
	}

	/// <summary>
	/// Calls METHOD on the object's scripts, as a UI button's onClick wired to it in the scene.
	/// </summary>
	static void Press(GameObject go, string method)
	{
		foreach (MonoBehaviour mb in go.GetComponents<MonoBehaviour>())
		{
			MethodInfo m = mb.GetType().GetMethod(method, BindingFlags.Instance | BindingFlags.Public | BindingFlags.NonPublic, null, Type.EmptyTypes, null);
			if (m != null)
			{
				m.Invoke(mb, null);
				return;
			}
		}
		throw new ArgumentException(go.name + " has no " + method);
	}

	static void PrintScreen()
	{
		Console.Write(ScreenText());
	}

	/// <summary>
	/// The screen as the start prints it: the active scene, the labels and buttons of the last OnGUI
	/// pass, and the texts of the active TextMesh and UI Text objects.
	/// </summary>
	public static string ScreenText()
	{
		StringBuilder sb = new StringBuilder();
		sb.AppendLine("-- scene: " + SceneManager.GetActiveScene().name);
		foreach (string s in EngineHost.Screen())
			sb.AppendLine("   " + s.Replace("\n", "\n     "));
		foreach (TextMesh t in UnityEngine.Object.FindObjectsOfType<TextMesh>())
			if (t.gameObject.activeInHierarchy && !string.IsNullOrEmpty(t.text))
				sb.AppendLine("   text " + t.name + ": " + t.text.Replace("\n", "\n     "));
		foreach (UnityEngine.UI.Text t in UnityEngine.Object.FindObjectsOfType<UnityEngine.UI.Text>())
			if (t.gameObject.activeInHierarchy && t.enabled && !string.IsNullOrEmpty(t.text))
				sb.AppendLine("   text " + t.name + ": " + t.text.Replace("\n", "\n     "));
		return sb.ToString();
	}
}
