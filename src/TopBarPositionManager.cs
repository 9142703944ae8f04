/*
 * Moves this transform right by xOffset from its starting local position while Combat.state is
 * Play, and puts it back otherwise.
 */
using UnityEngine;

public class TopBarPositionManager : MonoBehaviour {

    private Vector3 origPos;
    public float xOffset = 0.01f;

	void Start () {
        origPos = transform.localPosition;
	}

    void Update()
    {
        if (Combat.state == Gamestate.Play)
        {
            transform.localPosition = origPos + Vector3.right * xOffset;
        }
        else
        {
            transform.localPosition = origPos;
        }
    }
}
