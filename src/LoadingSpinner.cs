using UnityEngine;

/// <summary>
/// Small "please wait" indicator with an optional text, shown over everything while the game
/// waits, for example on a sign-in.
/// </summary>
public class LoadingSpinner : MonoBehaviour {
	public static LoadingSpinner Instance;

	public string defaultText = "Please wait...";

	private bool isShowing;
	private string text;

	void Awake()
	{
		Instance = this;
	}

	public void Show(string text = null)
	{
		this.text = text;
		isShowing = true;
	}

	public void Hide()
	{
		isShowing = false;
		text = null;
	}

	void OnGUI()
	{
		// Drawn even while RenderOnGUI is off, since the sign-in forms turn it off.
		if (!isShowing)
			return;

		GUI.depth = -10;
		GUI.Label(new Rect(0, Screen.height * 0.8f, Screen.width, Screen.height * 0.1f), string.IsNullOrEmpty(text) ? defaultText : text);
	}
}
