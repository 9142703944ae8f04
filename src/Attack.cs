using UnityEngine;

/// <summary>
/// One swing of a warrior: its type, how much damage it adds and whether it is lethal right now.
/// </summary>
public class Attack {
	public enum Type {
		Fast,
		Power,
		CarefulFast,
		CarefulPower,
		Bash
	}

	public Type type;
	public float damage;		// added to the attacker's own damage
	public float staminaCost;
	public float duration;		// seconds from start to end of the swing
	public float lethalStart;	// seconds into the swing when it starts to hurt
	public float lethalEnd;		// seconds into the swing when it stops hurting
	public bool isLethal;
	public bool hasHit;
	public float time;			// seconds since the swing started

	public Attack (Type type) {
		this.type = type;
		switch (type) {
		case Type.Fast:
			damage = 0;
			staminaCost = 3;
			duration = 0.6f;
			lethalStart = 0.2f;
			lethalEnd = 0.45f;
			break;
		case Type.Power:
			damage = 4;
			staminaCost = 6;
			duration = 1.1f;
			lethalStart = 0.55f;
			lethalEnd = 0.85f;
			break;
		case Type.CarefulFast:
			damage = -2;
			staminaCost = 2;
			duration = 0.7f;
			lethalStart = 0.3f;
			lethalEnd = 0.55f;
			break;
		case Type.CarefulPower:
			damage = 2;
			staminaCost = 5;
			duration = 1.2f;
			lethalStart = 0.6f;
			lethalEnd = 0.95f;
			break;
		default:
			damage = -4;
			staminaCost = 2;
			duration = 0.5f;
			lethalStart = 0.1f;
			lethalEnd = 0.35f;
			break;
		}
	}

	/// <summary>
	/// Moves the swing on by deltaTime; returns false once it is over.
	/// </summary>
	public bool Advance (float deltaTime) {
		time += deltaTime;
		isLethal = !hasHit && time >= lethalStart && time <= lethalEnd;
		return time < duration;
	}
}
