/*
 * Plays animation clips on this object's Animation component from the number keys. On key release,
 * keys 1 to 9 pick slots 0 to 8 of animations and key 0 picks slot 9, and PlayAnim then sets the
 * speed and starts or blends that clip by name.
 */
using UnityEngine;

public class AnimTester : MonoBehaviour {
	public float animSpeed = 1.0f;
	public AnimationClip[] animations;
	public bool blend;

	void Update () {
		// Each line checks the array length and the slot before reading input, so an array shorter
		// than ten, or a null slot, leaves that key doing nothing.
		if (animations.Length > 0 && animations[0] != null && Input.GetKeyUp(KeyCode.Alpha1)) PlayAnim(animations[0].name);
		if (animations.Length > 1 && animations[1] != null && Input.GetKeyUp(KeyCode.Alpha2)) PlayAnim(animations[1].name);
		if (animations.Length > 2 && animations[2] != null && Input.GetKeyUp(KeyCode.Alpha3)) PlayAnim(animations[2].name);
		if (animations.Length > 3 && animations[3] != null && Input.GetKeyUp(KeyCode.Alpha4)) PlayAnim(animations[3].name);
		if (animations.Length > 4 && animations[4] != null && Input.GetKeyUp(KeyCode.Alpha5)) PlayAnim(animations[4].name);
		if (animations.Length > 5 && animations[5] != null && Input.GetKeyUp(KeyCode.Alpha6)) PlayAnim(animations[5].name);
		if (animations.Length > 6 && animations[6] != null && Input.GetKeyUp(KeyCode.Alpha7)) PlayAnim(animations[6].name);
		if (animations.Length > 7 && animations[7] != null && Input.GetKeyUp(KeyCode.Alpha8)) PlayAnim(animations[7].name);
		if (animations.Length > 8 && animations[8] != null && Input.GetKeyUp(KeyCode.Alpha9)) PlayAnim(animations[8].name);
		if (animations.Length > 9 && animations[9] != null && Input.GetKeyUp(KeyCode.Alpha0)) PlayAnim(animations[9].name);
	}

	private void PlayAnim(string anim) {
		// Clamp writes back into the field, so a speed of 0 becomes 0.01 and 250 becomes 100.
		animSpeed = Mathf.Clamp (animSpeed, 0.01f, 100.0f);
		GetComponent<Animation>()[anim].speed = animSpeed;
		if (GameVersion.ShouldDebug()) {
			Debug.Log (anim);
		}
		if (blend) {
			GetComponent<Animation>().Blend (anim);
		} else {
			GetComponent<Animation>().Play (anim);
		}
	}
}
