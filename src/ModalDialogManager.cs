using UnityEngine;
using System;
using System.Collections.Generic;

/// <summary>
/// Popup dialogs with a title, a text and up to three buttons, drawn over every other screen.
/// Pressing a button closes the popup and then runs that button's action. Popups asked for while
/// one is open wait their turn.
/// </summary>
public class ModalDialogManager : MonoBehaviour {
	class Popup
	{
		public string title;
		public string text;
		public List<string> buttons = new List<string>();
		public List<Action> actions = new List<Action>();

		public void AddButton(string label, Action action)
		{
			if (label == null)
				return;
			buttons.Add(label);
			actions.Add(action);
		}
	}

	public static ModalDialogManager Instance;

	private List<Popup> popups = new List<Popup>();

	void Awake()
	{
		Instance = this;
	}

	/// <summary>
	/// Shows a popup. A button is left out when its label is null; an action may be null when the
	/// button only closes the popup.
	/// </summary>
	public void ShowPopup(string title, string text, string button1, Action action1 = null, string button2 = null, Action action2 = null, string button3 = null, Action action3 = null)
	{
		Popup popup = new Popup();
		popup.title = title;
		popup.text = text;
		popup.AddButton(button1, action1);
		popup.AddButton(button2, action2);
		popup.AddButton(button3, action3);
		popups.Add(popup);
	}

	void OnGUI()
	{
		// Drawn even while RenderOnGUI is off, since the sign-in forms turn it off and use popups.
		if (popups.Count == 0)
			return;

		Popup popup = popups[0];
		GUI.depth = -20;

		Rect box = new Rect(Screen.width * 0.2f, Screen.height * 0.25f, Screen.width * 0.6f, Screen.height * 0.5f);
		GUI.Label(new Rect(box.x, box.y, box.width, box.height * 0.2f), popup.title);
		GUI.Label(new Rect(box.x, box.y + box.height * 0.2f, box.width, box.height * 0.5f), popup.text);

		float buttonWidth = box.width / popup.buttons.Count;
		for (int i = 0; i < popup.buttons.Count; i++)
		{
			if (GUI.Button(new Rect(box.x + buttonWidth * i, box.y + box.height * 0.75f, buttonWidth, box.height * 0.25f), popup.buttons[i]))
			{
				// Closed before the action runs, so the action may open the next popup.
				popups.Remove(popup);
				if (popup.actions[i] != null)
					popup.actions[i]();
				break;
			}
		}
	}
}
