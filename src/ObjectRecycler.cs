using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A pool of copies of one object. Inactive copies are free: NextFree hands one out active, and
/// makes a new copy when all are in use. Deactivating a copy gives it back.
/// </summary>
public class ObjectRecycler {
	private GameObject prefab;
	private List<GameObject> objects = new List<GameObject>();

	public ObjectRecycler(GameObject prefab, int count)
	{
		this.prefab = prefab;
		for (int i = 0; i < count; i++)
		{
			GameObject go = Make();
			go.SetActive(false);
		}
	}

	private GameObject Make()
	{
		GameObject go = Object.Instantiate(prefab);
		objects.Add(go);
		return go;
	}

	public GameObject NextFree()
	{
		// Copies destroyed elsewhere drop out of the pool.
		objects.RemoveAll(go => !go);

		foreach (GameObject go in objects)
		{
			if (!go.activeSelf)
			{
				go.SetActive(true);
				return go;
			}
		}

		GameObject made = Make();
		made.SetActive(true);
		return made;
	}

	/// <summary>
	/// Destroys the free copies and forgets them; copies in use stay.
	/// </summary>
	public void ClearInactiveObjects()
	{
		for (int i = objects.Count - 1; i >= 0; i--)
		{
			if (!objects[i] || !objects[i].activeSelf)
			{
				if (objects[i])
					Object.Destroy(objects[i]);
				objects.RemoveAt(i);
			}
		}
	}
}
