/*
 * Init subscribes to both warriors' wound and death events. Update polls each warrior for a newly
 * broken shield or newly started exhaustion, comparing against flags kept from the previous frame,
 * and every report goes through AddLine. Lines age by frame time and are dropped when their time
 * runs out, or oldest first when more than maxLines are held. Release unsubscribes; it runs before
 * each new Init and on destroy, so a reused display stops hearing from the old fighters.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// The running log of the fight: wounds, broken shields, exhaustion, falls and deaths, newest
/// last, each line shown for a few seconds. Written to the TextMesh when one is set, else drawn
/// as labels.
/// </summary>
public class CombatStatusDisplayText : MonoBehaviour {
	public TextMesh textMesh;
	public int maxLines = 4;
	public float lineTime = 4f;

	private class Line {
		public string text;
		public float timeLeft;
	}

	private List<Line> lines = new List<Line> ();
	private Warrior warriorOne;
	private Warrior warriorTwo;
	private bool wasBrokenOne;
	private bool wasBrokenTwo;
	private bool wasExhaustedOne;
	private bool wasExhaustedTwo;

	public void Init (Warrior w1, Warrior w2) {
		Release ();
		warriorOne = w1;
		warriorTwo = w2;
		// Unity's object test skips a warrior that is null or destroyed, both here and in Release
		// and Update.
		if (warriorOne) {
			warriorOne.OnWound += OnWoundOne;
			warriorOne.OnWarriorDeath += OnDeath;
		}
		if (warriorTwo) {
			warriorTwo.OnWound += OnWoundTwo;
			warriorTwo.OnWarriorDeath += OnDeath;
		}
		lines.Clear ();
	}

	private void OnDestroy () {
		Release ();
	}

	private void Release () {
		if (warriorOne) {
			warriorOne.OnWound -= OnWoundOne;
			warriorOne.OnWarriorDeath -= OnDeath;
		}
		if (warriorTwo) {
			warriorTwo.OnWound -= OnWoundTwo;
			warriorTwo.OnWarriorDeath -= OnDeath;
		}
	}

	private string NameOf (Warrior warrior) {
		if (warrior && warrior.characterData != null) {
			return warrior.characterData.name;
		}
		return "Someone";
	}

	/// <summary>
	/// Reported only while the warrior is still alive, so a wound event that arrives after death
	/// adds no line.
	/// </summary>
	private void OnWoundOne () {
		if (warriorOne.IsAlive) {
			AddLine (NameOf (warriorOne) + " is wounded!");
		}
	}

	private void OnWoundTwo () {
		if (warriorTwo.IsAlive) {
			AddLine (NameOf (warriorTwo) + " is wounded!");
		}
	}

	private void OnDeath (Warrior dead) {
		AddLine (NameOf (dead) + " falls!");
	}

	/// <summary>
	/// A fighter went over the edge.
	/// </summary>
	public void RegisterCliffFall (Warrior warrior, string message) {
		AddLine (NameOf (warrior) + " " + message);
	}

	/// <summary>
	/// With maxLines 4 and four lines shown, a fifth line removes index 0, the oldest. With
	/// maxLines at 0 or below, every new line is removed at once.
	/// </summary>
	public void AddLine (string text) {
		lines.Add (new Line { text = text, timeLeft = lineTime });
		while (lines.Count > maxLines) {
			lines.RemoveAt (0);
		}
		WriteText ();
	}

	private void Update () {
		if (warriorOne) {
			Watch (warriorOne, ref wasBrokenOne, ref wasExhaustedOne);
		}
		if (warriorTwo) {
			Watch (warriorTwo, ref wasBrokenTwo, ref wasExhaustedTwo);
		}

		bool changed = false;
		// The loop walks backwards so that RemoveAt does not shift the next line to be checked
		// into an index already passed.
		for (int i = lines.Count - 1; i >= 0; i--) {
			lines[i].timeLeft -= Time.deltaTime;
			if (lines[i].timeLeft <= 0) {
				lines.RemoveAt (i);
				changed = true;
			}
		}
		if (changed) {
			WriteText ();
		}
	}

	private void Watch (Warrior warrior, ref bool wasBroken, ref bool wasExhausted) {
		if (warrior.IsBroken && !wasBroken) {
			AddLine (NameOf (warrior) + "'s shield breaks!");
		}
		wasBroken = warrior.IsBroken;
		// Counts only during Play and while alive. Outside Play the flag falls back to false, so a
		// warrior who is still exhausted when play resumes is reported again.
		bool exhausted = Combat.state == Gamestate.Play && warrior.IsAlive && warrior.IsExhausted;
		if (exhausted && !wasExhausted) {
			AddLine (NameOf (warrior) + " is exhausted");
		}
		wasExhausted = exhausted;
	}

	/// <summary>
	/// Only the TextMesh needs rebuilding; OnGUI reads lines directly each frame.
	/// </summary>
	private void WriteText () {
		if (textMesh == null) {
			return;
		}
		string text = "";
		for (int i = 0; i < lines.Count; i++) {
			text += (i > 0 ? "\n" : "") + lines[i].text;
		}
		textMesh.text = text;
	}

	private void OnGUI () {
		if (!ScreenManager.RenderOnGUI || textMesh) {
			return;
		}
		for (int i = 0; i < lines.Count; i++) {
			GUI.Label (new Rect (Screen.width * 0.3f, Screen.height * (0.6f + 0.05f * i), Screen.width * 0.4f, Screen.height * 0.05f), lines[i].text);
		}
	}
}
