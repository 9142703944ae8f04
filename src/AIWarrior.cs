using UnityEngine;

/// <summary>
/// Fights for the opponent through the same calls the player's input makes: attacks Combat allows,
/// the guard and the bash, and steps back to keep its distance. It reacts to the player's attacks
/// after a short delay, by guarding or by the attack type that beats the player's; higher levels
/// react more often and decide faster. The choices are drawn with UnityEngine.Random.
/// </summary>
public class AIWarrior : MonoBehaviour {
	public Warrior warrior;
	public float preferredDistance = 2.5f;

	private bool started;
	private float nextDecision;
	private float guardTime;
	private float reactionTime;
	private bool foeWasAttacking;
	private bool reactionPending;

	public void Init () {
		if (warrior == null) {
			warrior = GetComponent<Warrior> ();
		}
		started = true;
		nextDecision = Random.Range (1f, 2f);
	}

	private int Level {
		get { return warrior.characterData != null ? warrior.characterData.level : 0; }
	}

	private void Update () {
		if (!started || warrior == null || Combat.Instance == null || Combat.state != Gamestate.Play || Game.IsPaused || !warrior.IsAlive) {
			return;
		}
		Warrior foe = Combat.Instance.GetOther (warrior);
		if (foe == null || !foe.IsAlive) {
			return;
		}
		float deltaTime = Time.deltaTime;

		// A new attack of the foe: react after a moment.
		bool foeAttacking = foe.state == Warrior.State.Attacking;
		if (foeAttacking && !foeWasAttacking) {
			reactionPending = true;
			reactionTime = Random.Range (0.1f, 0.4f);
		}
		foeWasAttacking = foeAttacking;

		if (warrior.IsGuardUp) {
			guardTime -= deltaTime;
			if (guardTime <= 0 && !foeAttacking) {
				if (foe.IsGuardUp && Random.value < 0.5f) {
					warrior.SetAction (Warrior.Action.Bash);
				} else {
					warrior.ReleaseGuard ();
				}
				nextDecision = Random.Range (0.2f, 0.6f);
			}
			return;
		}

		if (reactionPending) {
			reactionTime -= deltaTime;
			if (reactionTime <= 0) {
				reactionPending = false;
				if (foeAttacking && warrior.state == Warrior.State.Idle) {
					React (foe);
					return;
				}
			}
		}

		// The pause between decisions runs only while standing, so swings do not follow back to back.
		if (warrior.state != Warrior.State.Idle) {
			return;
		}
		nextDecision -= deltaTime;
		if (nextDecision > 0) {
			return;
		}
		nextDecision = Random.Range (0.4f, 1.2f) / (1 + Level * 0.05f);
		Decide (foe);
	}

	private void React (Warrior foe) {
		float skill = Mathf.Clamp01 (0.35f + Level * 0.04f);
		float roll = Random.value;
		if (roll < skill * 0.6f && !warrior.IsBroken) {
			Guard ();
		} else if (roll < skill) {
			warrior.SetAction (GetCounter (foe.attack.type));
		}
	}

	private void Decide (Warrior foe) {
		float distance = Mathf.Sqrt (CharacterMover.GetPlanarDistanceSqr (warrior.transformPointer.position, foe.transformPointer.position));

		if (warrior.IsExhausted) {
			// Gets its breath back at a distance.
			if (distance < preferredDistance && !warrior.IsAtEdge) {
				warrior.SetAction (Warrior.Action.StepBack);
			}
			return;
		}
		if (foe.IsGuardUp && !warrior.IsBroken && Random.value < 0.5f) {
			warrior.SetAction (Warrior.Action.Bash);
			return;
		}
		if (distance < warrior.minMoveDistance + 0.3f && Random.value < 0.3f && !warrior.IsAtEdge) {
			warrior.SetAction (Warrior.Action.StepBack);
			return;
		}
		if (warrior.IsTired && Random.value < 0.5f) {
			// Saves strength.
			return;
		}

		float roll = Random.value;
		if (roll < 0.4f) {
			warrior.SetAction (Warrior.Action.Fast);
		} else if (roll < 0.65f) {
			warrior.SetAction (Warrior.Action.Power);
		} else if (roll < 0.9f || !Combat.useCarefulPower) {
			warrior.SetAction (Warrior.Action.CarefulFast);
		} else {
			warrior.SetAction (Warrior.Action.CarefulPower);
		}
	}

	private void Guard () {
		guardTime = Random.Range (0.6f, 1.4f);
		warrior.Guard ();
	}

	/// <summary>
	/// The action whose attack type beats the given one by Combat's domination rules.
	/// </summary>
	private static Warrior.Action GetCounter (Attack.Type type) {
		switch (type) {
		case Attack.Type.Fast:
			return Warrior.Action.Power;
		case Attack.Type.Power:
			return !Combat.useCarefulPower || Random.value < 0.5f ? Warrior.Action.CarefulFast : Warrior.Action.CarefulPower;
		case Attack.Type.CarefulFast:
			return !Combat.useCarefulPower || Random.value < 0.5f ? Warrior.Action.Fast : Warrior.Action.CarefulPower;
		default:
			return Warrior.Action.Fast;
		}
	}
}
