using UnityEngine;

/// <summary>
/// The view mode of the home camera: the overview that the player taps around in, or a close
/// zoom on the character. CameraFollowCharacter keeps the distance that the mode asks for.
/// </summary>
public class CameraController : MonoBehaviour {
	public enum Mode
	{
		Overview,
		CharacterZoom
	}

	public Mode mode = Mode.Overview;

	/// <summary>
	/// Part of the overview distance that the character zoom keeps.
	/// </summary>
	public float zoomDistance = 0.35f;

	/// <summary>
	/// Goes back to the overview; the camera glides back out rather than cutting.
	/// </summary>
	public void UnZoom()
	{
		mode = Mode.Overview;
	}

	/// <summary>
	/// How much of the overview distance the current mode keeps.
	/// </summary>
	public float DistanceScale
	{
		get { return mode == Mode.CharacterZoom ? zoomDistance : 1f; }
	}
}
