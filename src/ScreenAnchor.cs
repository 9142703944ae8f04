using UnityEngine;

/// <summary>
/// Keeps the object at a fixed point of the reference camera's view (viewport coordinates, and
/// distance in front of the camera), whatever the screen's shape.
/// </summary>
public class ScreenAnchor : MonoBehaviour {
	public Camera referenceCamera;
	public Vector2 viewportPosition = new Vector2 (0, 1);
	public float distance = 10f;

	private void LateUpdate () {
		if (referenceCamera == null) {
			return;
		}
		transform.position = referenceCamera.ViewportToWorldPoint (new Vector3 (viewportPosition.x, viewportPosition.y, distance));
	}
}
