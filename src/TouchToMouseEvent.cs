using UnityEngine;

/// <summary>
/// Sends the release of a touch or of the mouse button to the collider under it, as
/// OnMouseUpAsButtonCustom; this is how the 3D buttons are pressed.
/// </summary>
public class TouchToMouseEvent : MonoBehaviour {
	public Camera cam;

	private void Update () {
		if (Input.touchCount > 0) {
			Touch[] touches = Input.touches;
			for (int i = 0; i < touches.Length; i++) {
				if (touches[i].phase == TouchPhase.Ended) {
					SendRelease (touches[i].position);
				}
			}
		} else if (Input.GetMouseButtonUp (0)) {
			SendRelease (Input.mousePosition);
		}
	}

	private void SendRelease (Vector3 screenPosition) {
		Camera camera = cam ? cam : Camera.main;
		if (camera == null) {
			return;
		}
		RaycastHit hit;
		if (Physics.Raycast (camera.ScreenPointToRay (screenPosition), out hit)) {
			hit.collider.gameObject.SendMessage ("OnMouseUpAsButtonCustom", SendMessageOptions.DontRequireReceiver);
		}
	}
}
