using UnityEngine;

// zone that can effect the combat (ring outs, cover,...)
public class CombatZone : MonoBehaviour {
	// it IS the edge!
	[SerializeField] private bool isEdge;
	// how fast can we move inside this zone?
	[SerializeField] private float moveSpeed = 1f;
	// how much these effect the defense?
	[SerializeField] private float defenseModifier;
	
	public bool IsEdge {
		get { return this.isEdge; }
	}
	
	public float MoveSpeed {
		get { return this.moveSpeed; }
	}
	
	public float DefenseModifier {
		get { return this.defenseModifier; }
	}
	
	/// <summary>
	/// Only bodies with a Rigidbody count; the Warrior is looked up on that body, not on the
	/// collider's own object.
	/// </summary>
	void OnTriggerEnter(Collider col) {
		if (col.attachedRigidbody == null) {
			return;
		}
		
		Warrior warrior = col.attachedRigidbody.GetComponent<Warrior>();
		if (warrior != null) {
			warrior.AddZone(this);
		}
	}
	
	/// <summary>
	/// Mirrors OnTriggerEnter so every AddZone gets a matching RemoveZone.
	/// </summary>
	void OnTriggerExit(Collider col) {
		if (col.attachedRigidbody == null) {
			return;
		}
		
		Warrior warrior = col.attachedRigidbody.GetComponent<Warrior>();
		if (warrior != null) {
			warrior.RemoveZone(this);
		}
	}
}
