using UnityEngine;

/// <summary>
/// Holds the Warrior for the player's combat character.
/// </summary>
public class PlayerWarriorController : MonoBehaviour {

	public Warrior warrior;

	// Use this for initialization
	void Start () {
	
	}
	
	// Update is called once per frame
	void Update () {
	
	}

	/// <summary>
	/// Returns at once unless ScreenManager.RenderOnGUI is set.
	/// </summary>
	void OnGUI()
	{

		// Hide this away when mobile click has no UI req
		if (!ScreenManager.RenderOnGUI)
		{
			return;
		}
	}
}
