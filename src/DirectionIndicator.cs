using UnityEngine;

/// <summary>
/// A pointer that shows the way to a place: it appears at a starting point, faces the target and
/// flies to it, then hides on arrival.
/// </summary>
public class DirectionIndicator : MonoBehaviour {
	/// <summary>
	/// Flying speed in units per second.
	/// </summary>
	public float speed = 10f;

	/// <summary>
	/// Height above the target's position where the flight ends.
	/// </summary>
	public float heightAboveTarget = 2f;

	private Transform target;

	public void MoveTo(Vector3 from, Transform target)
	{
		this.target = target;
		transform.position = from;
		gameObject.SetActive(true);
	}

	void Update()
	{
		if (!target)
		{
			gameObject.SetActive(false);
			return;
		}

		Vector3 goal = target.position + Vector3.up * heightAboveTarget;
		transform.LookAt(goal);
		transform.position = Vector3.MoveTowards(transform.position, goal, speed * Time.deltaTime);
		if (Vector3.Distance(transform.position, goal) < 0.01f)
		{
			target = null;
			gameObject.SetActive(false);
		}
	}
}
