/*
 * Slides one panel in and out to show how much time is left on a single timed perk of one warrior.
 * Init stores the warrior and perk and parks the panel at its hidden position. Reveal and Hide
 * tween the root between the two positions, and both the perk activation event and the per-frame
 * check in Update call them. While the panel is shown, the fill's x scale holds the perk's
 * remaining fraction.
 */
using UnityEngine;

[RequireComponent(typeof(ScreenAnchor))]
public class PerkTimerDisplay : MonoBehaviour {
	[SerializeField] private Transform fill = null;
	[SerializeField] private GameObject root = null;
	[SerializeField] private TextMesh text = null;
	[SerializeField] private Vector3 hideOffset = new Vector3 (-1.6f, 0, 0);

	private ScreenAnchor anchor;
	private Warrior warrior;
	private Perk perk;
	private Vector3 hidePos;
	private Vector3 showPos;
	/// <summary>
	/// Kept equal to the latest Reveal or Hide request, so repeated calls do nothing and a tween is
	/// not restarted every frame.
	/// </summary>
	private bool visible;

	private void Awake () {
		anchor = GetComponent<ScreenAnchor>();
	}

	private void OnEnable () {
		Perk.PerkActivationChanged += HandlePerkActivationChanged;
	}

	private void OnDisable () {
		Perk.PerkActivationChanged -= HandlePerkActivationChanged;
	}

	private void HandlePerkActivationChanged (Perk changedPerk, IWarrior warrior) {
		if (changedPerk == perk) {
			if (changedPerk.isActive) {
				Reveal ();
			} else {
				Hide ();
			}
		}
	}

	public void Init (Warrior warrior, Perk perk) {
		this.warrior = warrior;
		this.perk = perk;
		text.text = Perk.GetEffectText (perk, Perk.EffectTextFormat.NoCondition);
		// The shown position is read from wherever the root sits when Init runs, so that placement
		// must be final by then.
		showPos = root.transform.localPosition;
		hidePos = showPos + hideOffset;
		root.transform.localPosition = hidePos;
		anchor.referenceCamera = Combat.Instance.guiCamera;
	}

	private void Update () {
		if (Combat.state == Gamestate.Play && perk != null) {

			if (visible == false && perk.isActive == true) {
				Reveal ();
			} else if (visible == true && perk.isActive == false) {
				Hide ();
			}

			if (visible) {
				Vector3 scale = fill.localScale;

				if (perk.condition == Perk.Condition.First15Seconds) {
					// For example, at 6 seconds of combat the fill is 1 - 6/15 = 0.6, and after 15
					// seconds the clamp holds it at 0.
					scale.x = Mathf.Clamp01 (1 - Combat.Instance.combatTime / 15);
				} else if (perk.condition == Perk.Condition.RandomIntervals) {
					scale.x = Mathf.Clamp01 (warrior.RandomActivationTimeLeft / warrior.RandomPerkTime);
				}

				fill.localScale = scale;
			}
		} else if (Combat.state != Gamestate.Play && visible) {
			Hide ();
		}
	}

	private void Hide () {
		if (!visible) {
			return;
		}

		visible = false;
		// Stopping the running tween first lets a hide interrupt a reveal halfway through, with no
		// two moves fighting over the root.
		iTween.Stop (root);
		iTween.MoveTo (root, iTween.Hash (
			"position", hidePos,
			"islocal", true,
			"time", 0.35f,
			"easetype", iTween.EaseType.easeInCirc
		));
	}

	private void Reveal () {
		if (visible) {
			return;
		}

		visible = true;
		iTween.Stop (root);
		iTween.MoveTo (root, iTween.Hash (
			"position", showPos,
			"islocal", true,
			"time", 0.35f,
			"easetype", iTween.EaseType.easeOutCirc
		));
	}
}
