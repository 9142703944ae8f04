using UnityEngine;

/// <summary>
/// A weapon or shield in a warrior's hand; hitCol marks the part that lands the blow.
/// </summary>
public class Weapon : MonoBehaviour {
	public Collider hitCol;
}
