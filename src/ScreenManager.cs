using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Shared state of the OnGUI screens: whether they draw at all, the GUI skin and its font scale,
/// hiding the 3D world behind full screen views, and drag scrolling.
/// </summary>
public class ScreenManager : MonoBehaviour {
	/// <summary>
	/// The OnGUI screens draw only while this is set; forms on a canvas clear it while open.
	/// </summary>
	public static bool RenderOnGUI = true;

	public static Color brown = new Color(0.4f, 0.26f, 0.13f);

	const float minFontScale = 0.6f;
	const float maxFontScale = 2f;
	const float fontScaleStep = 0.1f;

	public static ScreenManager Instance;

	public GUISkin skin;

	public float fontScale { get; private set; }

	private Dictionary<GUIStyle, int> baseFontSizes = new Dictionary<GUIStyle, int>();
	private static List<Renderer> hiddenRenderers = new List<Renderer>();

	void Awake()
	{
		Instance = this;
		fontScale = PlayerPrefs.GetFloat("font_scale", 1f);
	}

	/// <summary>
	/// Makes the game's skin current, with its text sized by the font scale. The OnGUI screens
	/// call this first.
	/// </summary>
	public static void SetGUISkin()
	{
		if (Instance.skin)
		{
			GUI.skin = Instance.skin;
			Instance.ApplyFontScale();
		}
	}

	public void IncreaseFontScale()
	{
		SetFontScale(fontScale + fontScaleStep);
	}

	public void DecreaseFontScale()
	{
		SetFontScale(fontScale - fontScaleStep);
	}

	private void SetFontScale(float scale)
	{
		fontScale = Mathf.Clamp(scale, minFontScale, maxFontScale);
		PlayerPrefs.SetFloat("font_scale", fontScale);
	}

	private void ApplyFontScale()
	{
		foreach (GUIStyle style in skin.customStyles)
		{
			if (!baseFontSizes.ContainsKey(style))
				baseFontSizes[style] = style.fontSize;
			style.fontSize = Mathf.RoundToInt(baseFontSizes[style] * fontScale);
		}
	}

	/// <summary>
	/// Hides the 3D world behind a full screen view by turning off every renderer that is on.
	/// </summary>
	public static void HideWorld()
	{
		foreach (Object found in FindObjectsOfType(typeof(Renderer)))
		{
			Renderer renderer = (Renderer)found;
			if (renderer.enabled)
			{
				renderer.enabled = false;
				hiddenRenderers.Add(renderer);
			}
		}
	}

	/// <summary>
	/// Turns back on the renderers that HideWorld turned off, those that still exist.
	/// </summary>
	public static void ShowWorld()
	{
		foreach (Renderer renderer in hiddenRenderers)
		{
			if (renderer)
				renderer.enabled = true;
		}
		hiddenRenderers.Clear();
	}

	/// <summary>
	/// Scrolls by dragging: while the pointer is held inside rect (GUI coordinates), the scroll
	/// position follows its vertical movement since lastMouse, kept between the top and the end
	/// of content that is height tall.
	/// </summary>
	public static Vector2 GetScrollPos(Vector2 pos, Rect rect, Vector3 lastMouse, float height)
	{
		Vector3 mouse = Input.mousePosition;
		// Input has y upward, GUI rects have it downward.
		if (Input.GetMouseButton(0) && !Input.GetMouseButtonDown(0) && rect.Contains(new Vector2(mouse.x, Screen.height - mouse.y)))
		{
			pos.y += mouse.y - lastMouse.y;
		}
		pos.y = Mathf.Clamp(pos.y, 0, Mathf.Max(0, height - rect.height));
		return pos;
	}
}
