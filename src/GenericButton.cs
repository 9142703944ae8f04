using UnityEngine;

/// <summary>
/// A 3D button: TouchToMouseEvent sends it the pointer's release, and it tells its listeners.
/// </summary>
public class GenericButton : MonoBehaviour {
	public event System.Action<GenericButton> OnButtonPress;

	private void OnMouseUpAsButtonCustom () {
		if (OnButtonPress != null) {
			OnButtonPress (this);
		}
	}
}
