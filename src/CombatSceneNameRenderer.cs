using UnityEngine;

/// <summary>
/// Shows the name of the arena and of the two fighters while the fight is being introduced, then
/// gives way to both stat panels (Combat's OpenStatsDisplays); the fight starting hides it at
/// once. Made from the "SceneNameRender" prefab. Written to a TextMesh in the prefab when there
/// is one, else drawn as a label.
/// </summary>
public class CombatSceneNameRenderer : MonoBehaviour {
	public float showTime = 2.5f;

	private Combat combat;
	private TextMesh textMesh;
	private string text = "";
	private float timeLeft;

	public void Init (Combat combat) {
		this.combat = combat;
		textMesh = GetComponentInChildren<TextMesh> ();
		string sceneName = UnityEngine.SceneManagement.SceneManager.GetActiveScene ().name;
		// "Arena-Hillfort" reads "Hillfort".
		int dash = sceneName.IndexOf ('-');
		if (dash >= 0 && dash < sceneName.Length - 1) {
			sceneName = sceneName.Substring (dash + 1);
		}
		text = sceneName;
		CharacterData player = Player.GetCharacterData ();
		// Generic opponents ("_…") get their name later in Combat.Start.
		if (player != null && Combat.opponent != null && !Combat.opponent.name.StartsWith ("_")) {
			text += "\n" + player.name + " vs " + Combat.opponent.name;
		}
		timeLeft = showTime;
		if (textMesh) {
			textMesh.text = text;
		}
	}

	public void ForceHide () {
		timeLeft = 0;
		if (textMesh) {
			textMesh.text = "";
		}
		gameObject.SetActive (false);
	}

	private void Update () {
		if (timeLeft > 0) {
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0) {
				if (combat) {
					combat.SendMessage ("OpenStatsDisplays", SendMessageOptions.DontRequireReceiver);
				}
				ForceHide ();
			}
		}
	}

	private void OnGUI () {
		if (!ScreenManager.RenderOnGUI || textMesh || timeLeft <= 0) {
			return;
		}
		GUI.Label (new Rect (Screen.width * 0.25f, Screen.height * 0.4f, Screen.width * 0.5f, Screen.height * 0.1f), text);
	}
}
