using UnityEngine;

/// <summary>
/// Films the duel from the side: it looks at the point between the fighters, at baseFocusHeight,
/// from baseDistance plus half their spacing. In the intro it swings in from further away at
/// moveSpeedIntro.
/// </summary>
public class CombatCamera : MonoBehaviour {
	public float baseDistance = 6f;
	public float baseFocusHeight = 1.2f;
	public float moveSpeedIntro = 1f;
	public float followSpeed = 3f;

	private float introOffset = 8f;

	private void LateUpdate () {
		if (Combat.Instance == null || Combat.state == Gamestate.Over) {
			return;
		}
		Warrior one = Combat.Instance.warriorOne;
		Warrior two = Combat.Instance.warriorTwo;
		if (one == null || two == null) {
			return;
		}

		Vector3 a = one.transformPointer.position;
		Vector3 b = two.transformPointer.position;
		Vector3 focus = (a + b) * 0.5f + Vector3.up * baseFocusHeight;
		Vector3 across = b - a;
		across.y = 0;
		if (across.sqrMagnitude < 0.0001f) {
			across = Vector3.right;
		}
		Vector3 side = Vector3.Cross (Vector3.up, across.normalized);

		if (Combat.state == Gamestate.Intro) {
			introOffset = Mathf.Max (0, introOffset - moveSpeedIntro * Time.deltaTime);
		} else {
			introOffset = 0;
		}
		float distance = baseDistance + across.magnitude * 0.5f + introOffset;
		Vector3 target = focus + side * distance + Vector3.up * distance * 0.25f;

		transform.position = Vector3.Lerp (transform.position, target, Mathf.Clamp01 (followSpeed * Time.deltaTime));
		transform.LookAt (focus);
	}
}
