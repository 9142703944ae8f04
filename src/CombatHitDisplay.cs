using UnityEngine;

/// <summary>
/// Tells for a moment how the last hit was won: unopposed, a draw, on dominance, or a beaten
/// attack type. Written to the TextMesh when one is set, else drawn as a label.
/// </summary>
public class CombatHitDisplay : MonoBehaviour {
	public enum HitResultType {
		None,
		Unopposed,
		Draw,
		Dominance,
		Beat
	}

	public enum Winner {
		Player,
		Opponent
	}

	public TextMesh textMesh;
	public float showTime = 1.5f;

	private string message = "";
	private float timeLeft;

	public void Show (HitResultType resultType, Winner winner, Attack.Type type1, Attack.Type type2, float dominance1, float dominance2) {
		string who = winner == Winner.Player ? "You" : "Opponent";
		Attack.Type winnerType = winner == Winner.Player ? type1 : type2;
		Attack.Type loserType = winner == Winner.Player ? type2 : type1;

		switch (resultType) {
		case HitResultType.Draw:
			message = "Draw!";
			break;
		case HitResultType.Dominance:
			message = who + " dominate" + (winner == Winner.Player ? "" : "s") + "! (" + dominance1.ToString ("0.#") + " vs " + dominance2.ToString ("0.#") + ")";
			break;
		case HitResultType.Beat:
			message = GetTypeName (winnerType) + " beats " + GetTypeName (loserType) + "!";
			break;
		default:
			// Show comes after the blow is taken: a guard still up held it.
			Warrior receiver = Combat.Instance == null ? null : (winner == Winner.Player ? Combat.Instance.warriorTwo : Combat.Instance.warriorOne);
			if (receiver && receiver.IsGuardUp) {
				message = (winner == Winner.Player ? "Opponent blocks!" : "You block!");
			} else {
				message = (winner == Winner.Player ? "You hit!" : "You are hit!");
			}
			break;
		}

		timeLeft = showTime;
		if (textMesh) {
			textMesh.text = message;
			textMesh.gameObject.SetActive (true);
		}
	}

	private static string GetTypeName (Attack.Type type) {
		switch (type) {
		case Attack.Type.Fast:
			return "Fast attack";
		case Attack.Type.Power:
			return "Power attack";
		case Attack.Type.CarefulFast:
			return "Careful attack";
		case Attack.Type.CarefulPower:
			return "Careful power attack";
		default:
			return "Shield bash";
		}
	}

	private void Update () {
		if (timeLeft > 0) {
			timeLeft -= Time.deltaTime;
			if (timeLeft <= 0 && textMesh) {
				textMesh.text = "";
			}
		}
	}

	private void OnGUI () {
		if (!ScreenManager.RenderOnGUI || textMesh || timeLeft <= 0) {
			return;
		}
		GUI.Label (new Rect (Screen.width * 0.3f, Screen.height * 0.2f, Screen.width * 0.4f, Screen.height * 0.06f), message);
	}
}
