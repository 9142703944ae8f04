using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A panel with a fighter's name, level, clan, religion, hearts and perks, on the left or the
/// right of the screen. Perks that do not work against the other fighter are marked.
/// Shown in the arena intro and while the game is paused; while paused, the left one offers to resume.
/// </summary>
public class CharacterStatDisplay {
	public enum Orientation {
		Left,
		Right
	}

	private CharacterData data;
	private CharacterData other;
	private Orientation orientation;
	private Texture background;
	private Panel panel;

	/// <summary>
	/// Draws the panel on the OnGUI pass while it is open.
	/// </summary>
	private class Panel : MonoBehaviour {
		public CharacterStatDisplay display;

		private void OnGUI () {
			if (display != null && ScreenManager.RenderOnGUI) {
				display.Draw ();
			}
		}
	}

	public CharacterStatDisplay (CharacterData data, CharacterData other, Orientation orientation, Texture background) {
		this.data = data;
		this.other = other;
		this.orientation = orientation;
		this.background = background;
	}

	public void Open () {
		if (!panel) {
			GameObject go = new GameObject ("CharacterStatDisplay " + orientation);
			panel = go.AddComponent<Panel> ();
			panel.display = this;
		}
		panel.gameObject.SetActive (true);
	}

	public void Close () {
		if (panel) {
			panel.gameObject.SetActive (false);
		}
	}

	private List<string> GetLines () {
		List<string> lines = new List<string> ();
		lines.Add (data.name);
		lines.Add ("Level " + data.level);
		lines.Add (data.clan + ", " + data.religion);
		int hearts = 1 + Mathf.RoundToInt (Perk.GetMaximumEffectStrength (Perk.EffectType.Health, data));
		lines.Add ("Hearts " + Mathf.Max (0, hearts - data.wounds) + "/" + hearts);

		List<Perk> perks = new List<Perk> ();
		for (int i = 0; i < data.perks.Count; i++) {
			perks.Add (Perk.Get (data.perks[i]));
		}
		if (data.equipmentPerks != null) {
			perks.AddRange (data.equipmentPerks);
		}
		if (data.homeUpgrades != null) {
			perks.AddRange (data.homeUpgrades);
		}
		for (int i = 0; i < perks.Count; i++) {
			Perk perk = perks[i];
			if (perk == null || perk.effectType == Perk.EffectType.None) {
				continue;
			}
			string line = perk.name + ": " + Perk.GetEffectText (perk, Perk.EffectTextFormat.Full);
			if (other != null && !perk.IsActiveBeforeCombat (data, other, true)) {
				line += " (not against " + other.name + ")";
			}
			lines.Add (line);
		}
		return lines;
	}

	private void Draw () {
		float width = Screen.width * 0.3f;
		float lineHeight = Screen.height * 0.045f;
		float x = orientation == Orientation.Left ? Screen.width * 0.02f : Screen.width * 0.68f;
		float y = Screen.height * 0.15f;
		List<string> lines = GetLines ();

		if (background) {
			GUI.DrawTexture (new Rect (x, y, width, lineHeight * (lines.Count + 1)), background);
		}
		for (int i = 0; i < lines.Count; i++) {
			GUI.Label (new Rect (x + width * 0.05f, y + lineHeight * (i + 0.5f), width * 0.9f, lineHeight), lines[i]);
		}
		// The pause button only pauses: the player's panel is the way back.
		if (Game.IsPaused && orientation == Orientation.Left) {
			if (GUI.Button (new Rect (x + width * 0.05f, y + lineHeight * (lines.Count + 1.5f), width * 0.9f, lineHeight * 1.5f), "Resume")) {
				Game.IsPaused = false;
			}
		}
	}
}
