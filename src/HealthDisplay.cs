using UnityEngine;
using System.Collections;

/// <summary>
/// Draws one heart per point of health, full or empty from the warrior's wounds, and rebuilds them
/// only when the heart count changes.
/// </summary>
public class HealthDisplay : MonoBehaviour {
	public GameObject heartPrefab;
	public Mesh	fullMesh;
	public Mesh emptyMesh;
	public Warrior	warrior;
	public int	heartCount;

	private MeshFilter[] heartFilters;
	private bool hasInitializedOnce = false;
	public int direction = 1;
	public float xDiff = 0.02f;

	private void OnEnable() {
		// OnDisable removed the wound handler; Init adds it only on the first build.
		if (hasInitializedOnce && warrior) {
			warrior.OnWound += TakeWound;
		}

		Warrior.OnWarriorInit += Init;
	}

	private void OnDisable() {
		if (warrior) {
			warrior.OnWound -= TakeWound;
		}

		Warrior.OnWarriorInit -= Init;
	}

	private void TakeWound () {
		SetHearts();
	}

	public void Init(Warrior initializingWarrior) {
		// Somehow the event handler isn't unsubscribed, so this gets called a bunch of times after reset.

		if (warrior == null || initializingWarrior != warrior) {
			return;
		}

		// One base heart plus the strongest Health perk, rounded; e.g. strength 2.4 gives 3
		// hearts, and with 1 wound 2 are full.
		int hearts = 1 + Mathf.RoundToInt(Perk.GetMaximumEffectStrength(Perk.EffectType.Health, warrior.characterData));
		int living = hearts - warrior.characterData.wounds;

		if (!hasInitializedOnce) {
			// Since we eventually call this every round, I want to avoid growing the array or instantiating
			// GameObjects every round. So just initialize the array once to the size we need.
			// We don't expect the health count to decrease, but are okay with that and avoid growing the array for that case.

			warrior.OnWound += TakeWound;

			if (heartFilters == null || heartFilters.Length != hearts) {
				heartFilters = new MeshFilter[hearts];
			}

			Vector3 heartPos = transform.position;
			int dir = direction;

			// Direction 0 centres the row: it starts half the row's width left of the anchor and
			// runs rightward.
			if (direction == 0) {
				dir = 1;
				heartPos -= transform.right * xDiff * (hearts - 1) * 0.5f;
			}

			for (int i = 0; i < hearts; i++) {
				heartFilters[i] = ((GameObject)Instantiate(heartPrefab, heartPos, transform.rotation)).GetComponent<MeshFilter>();

				MeshFilter filter = heartFilters[i];
				filter.transform.parent = transform;
				// First loop places a heart then steps, so heart 0 sits on the start point.
				heartPos += transform.right * dir * xDiff;
				
				if (living > i) {
					filter.mesh = fullMesh;
				} else {
					filter.mesh = emptyMesh;
				}
			}
		} else if (hearts != heartFilters.Length) {
			// Count changed after the first build: old hearts are destroyed before new ones
			// replace them.
			for (int i = 0; i < heartFilters.Length; i++) {
				Destroy(heartFilters[i].gameObject);
			}

			if (heartFilters == null || heartFilters.Length != hearts) {
				heartFilters = new MeshFilter[hearts];
			}

			Vector3 heartPos = transform.position;
			int dir = direction;
			
			if (direction == 0) {
				dir = 1;
				heartPos -= transform.right * xDiff * (hearts + 1) * 0.5f;
			}

			for (int i = 0; i < hearts; i++) {
				// This loop steps before placing, so a rebuilt row of direction 1 or -1 is shifted one
				// xDiff from the first build.
				heartPos += transform.right * dir * xDiff;
				heartFilters[i] = ((GameObject)Instantiate(heartPrefab, heartPos, transform.rotation)).GetComponent<MeshFilter>();

				MeshFilter filter = heartFilters[i];
				filter.transform.parent = transform;

				if (living > i) {
					filter.mesh = fullMesh;
				} else {
					filter.mesh = emptyMesh;
				}
			}
		}

		this.heartCount = heartFilters.Length;
		hasInitializedOnce = true;
	}

	public void SetHearts() {
		if (warrior == null || warrior.characterData == null) {
			return;
		}

		int hearts = 1 + Mathf.RoundToInt(Perk.GetMaximumEffectStrength(Perk.EffectType.Health, warrior.characterData));
		int living = hearts - warrior.characterData.wounds;

		// Skips slots that are absent or destroyed, so a count that grew since the last build
		// doesn't throw here.
		for (int i = 0; i < hearts; i++) {
			if (heartFilters == null || i >= heartFilters.Length || !heartFilters[i] || heartFilters[i].mesh == null) {
				continue;
			}

			if (living <= i) {
				heartFilters[i].mesh = emptyMesh;
			} else if (living > i) {
				heartFilters[i].mesh = fullMesh;
			}
		}
	}

	private IEnumerator PulsateToEmpty(Renderer heart) {
		for (int i = 0; i < 8; i++) {
			if (i % 2 == 0) {
				heart.enabled = false;
			} else {
				heart.enabled = true;
			}

			yield return new WaitForSeconds(0.5f);
		}

		heart.enabled = true;
	}
}
