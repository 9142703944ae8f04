using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Short notices shown over the game one after another, each for a few seconds.
/// </summary>
public class OverlayMessageManager : MonoBehaviour {
	class Message
	{
		public string title;
		public string text;

		public Message(string title, string text)
		{
			this.title = title;
			this.text = text;
		}
	}

	public static OverlayMessageManager Instance;

	/// <summary>
	/// Seconds each message stays up, on unscaled time so a pause does not hold it.
	/// </summary>
	public float showTime = 3f;

	private Queue<Message> messages = new Queue<Message>();
	private float shownFor;

	void Awake()
	{
		Instance = this;
	}

	public static void ShowMessage(string title, string text)
	{
		Instance.AddMessage(title, text);
	}

	public void AddMessage(string title, string text)
	{
		if (messages.Count == 0)
			shownFor = 0;
		messages.Enqueue(new Message(title, text));
	}

	void Update()
	{
		if (messages.Count == 0)
			return;

		shownFor += Time.unscaledDeltaTime;
		if (shownFor >= showTime)
		{
			messages.Dequeue();
			shownFor = 0;
		}
	}

	void OnGUI()
	{
		if (messages.Count == 0)
			return;

		Message message = messages.Peek();
		GUI.depth = -5;
		GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.02f, Screen.width * 0.8f, Screen.height * 0.06f), message.title);
		if (!string.IsNullOrEmpty(message.text))
			GUI.Label(new Rect(Screen.width * 0.1f, Screen.height * 0.08f, Screen.width * 0.8f, Screen.height * 0.06f), message.text);
	}
}
