using UnityEngine;

/// <summary>
/// Full screen loading text shown while a scene loads. Set before SceneManager.LoadScene; it goes
/// away by itself once the next scene has loaded.
/// </summary>
public class LoadingScreen : MonoBehaviour {
	public static bool loading { get; private set; }

	private static string text;

	/// <summary>
	/// An object of the scene being left. It is destroyed with that scene, which tells that the
	/// next one has loaded.
	/// </summary>
	private static GameObject sceneMarker;

	public static LoadingScreen Instance;

	public string defaultText = "Loading...";

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Shows or hides the loading screen; the text defaults to "Loading...".
	/// </summary>
	public static void SetLoading(bool isLoading, string loadingText = null)
	{
		loading = isLoading;
		text = loadingText;
		if (isLoading)
		{
			if (!sceneMarker)
				sceneMarker = new GameObject("LoadingSceneMarker");
			// The loading screen on the GameManager is the one that takes this down after the load.
			Instance.enabled = true;
		}
	}

	void Update()
	{
		if (loading && !sceneMarker)
			SetLoading(false);
	}

	void OnGUI()
	{
		if (!loading)
			return;

		GUI.depth = -5;
		GUI.Label(new Rect(0, Screen.height * 0.45f, Screen.width, Screen.height * 0.1f), string.IsNullOrEmpty(text) ? defaultText : text);
	}
}
