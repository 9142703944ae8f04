using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A place in an arena scene where a fight can be held: chosen by Combat when the adventure
/// choice has a tag equal to its id. It places both fighters and may change the camera.
/// </summary>
public class CombatLocation : MonoBehaviour {
	public static List<CombatLocation> Locations = new List<CombatLocation> ();

	public Adventure.Tag id;
	public Transform playerOnePos;
	public Transform playerTwoPos;

	public bool overrideCameraSettings;
	public float cameraBaseDistance = 6f;
	public float cameraFocusHeight = 1.2f;
	public float cameraIntroSpeed = 1f;

	/// <summary>
	/// Objects shown only when the fight is held here.
	/// </summary>
	public GameObject[] locationDetails;

	private void OnEnable () {
		if (!Locations.Contains (this)) {
			Locations.Add (this);
		}
	}

	private void OnDisable () {
		Locations.Remove (this);
	}

	public void EnableLocationDetails () {
		if (locationDetails == null) {
			return;
		}
		for (int i = 0; i < locationDetails.Length; i++) {
			if (locationDetails[i]) {
				locationDetails[i].SetActive (true);
			}
		}
	}
}
