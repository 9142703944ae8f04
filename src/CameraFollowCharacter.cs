using UnityEngine;

/// <summary>
/// Keeps the camera at a set offset from its target, gliding after it as it moves. A
/// CameraController on the same camera shortens the offset while zoomed on the character.
/// </summary>
public class CameraFollowCharacter : MonoBehaviour {
	public Transform target;

	/// <summary>
	/// The camera's place relative to the target in the overview.
	/// </summary>
	public Vector3 offset = new Vector3(0, 12, -10);

	/// <summary>
	/// How quickly the camera catches up; higher is tighter.
	/// </summary>
	public float smoothing = 5f;

	private CameraController controller;

	void Start()
	{
		controller = GetComponent<CameraController>();
	}

	void Update()
	{
		if (!target)
			return;

		float scale = controller ? controller.DistanceScale : 1f;
		Vector3 goal = target.position + offset * scale;
		transform.position = Vector3.Lerp(transform.position, goal, Mathf.Min(1f, smoothing * Time.deltaTime));
	}
}
