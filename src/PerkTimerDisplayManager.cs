/*
 * Creates one timer panel for each timed perk of one chosen warrior as that perk turns active. The
 * setup is lazy: the first perk activation event finds the warrior on Combat.Instance and then
 * replays every perk the warrior owns through the same handler. Panels are stacked downward and
 * stored by perk, so each perk gets at most one.
 */
using UnityEngine;
using System.Collections.Generic;

public class PerkTimerDisplayManager : MonoBehaviour {
	public enum WarriorNumber {
		WarriorOne,
		WarriorTwo
	}

	[SerializeField] private PerkTimerDisplay displayPrefab = null;
	[SerializeField] private float yInterval = 0;
	[SerializeField] private WarriorNumber warriorNumber = WarriorNumber.WarriorOne;

	private Transform cachedTransform;
	private Warrior warrior;
	private Dictionary<Perk, PerkTimerDisplay> displays;

	private void Init () {
		// This is set before the replay loop below, so the handler calls made from that loop do
		// not run Init again.
		cachedTransform = GetComponent<Transform>();
		displays = new Dictionary<Perk, PerkTimerDisplay>();

		if (warriorNumber == WarriorNumber.WarriorOne) {
			warrior = Combat.Instance.warriorOne;
		} else {
			warrior = Combat.Instance.warriorTwo;
		}
		// The replay adds panels for perks that were already active before this component heard
		// any event.
		for (int i = 0; i < warrior.characterData.perks.Count; i++) {
			Perk perk = Perk.Get (warrior.characterData.perks[i]);
			HandlePerkActivationChanged (perk, warrior);
		}
	}

	private void OnEnable () {
		Perk.PerkActivationChanged += HandlePerkActivationChanged;
	}

	private void OnDisable () {
		Perk.PerkActivationChanged -= HandlePerkActivationChanged;
	}

	private void HandlePerkActivationChanged (Perk perk, IWarrior perkOwner) {
		if (cachedTransform == null) {
			Init ();
		}

		if (perkOwner == warrior) {
			if (perk.condition == Perk.Condition.First15Seconds ||
				perk.condition == Perk.Condition.RandomIntervals) {

				// The dictionary check keeps a later activation of the same perk from adding a
				// second panel.
				if (perk.isActive && !displays.ContainsKey (perk)) {
					Add (perk);
				}
			}
		}
	}

	private void Add (Perk perk) {
		GameObject instanceGO = Instantiate (displayPrefab.gameObject);
		instanceGO.transform.parent = cachedTransform;
		// Each new panel sits yInterval times the current count below the anchor; with yInterval
		// 0.5, the third panel goes 1.0 below.
		instanceGO.transform.position = cachedTransform.position - Vector3.up * yInterval * displays.Count;
		instanceGO.transform.localRotation = Quaternion.identity;

		PerkTimerDisplay display = instanceGO.GetComponent<PerkTimerDisplay>();
		display.Init (warrior, perk);
		displays.Add (perk, display);
	}
}
