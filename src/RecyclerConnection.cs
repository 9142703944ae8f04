using UnityEngine;

/// <summary>
/// Put on an object handed out by an ObjectRecycler: the pool it belongs to.
/// </summary>
public class RecyclerConnection : MonoBehaviour {
	public ObjectRecycler recycler;
}
