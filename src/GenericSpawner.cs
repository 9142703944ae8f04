/*
 * Spawns copies of a prefab at a transform, taking them from an ObjectRecycler pool or
 * instantiating them, and can push each one with force and torque. spawnCount is a running total
 * that every spawn increments, and maxAmount caps it unless maxAmount is negative. Timed batches
 * run as a coroutine, under a Job or on this component, with one object per spawnInterval, and
 * raise OnStopSpawning when they end. OnSpawnObject fires for each object.
 */
using UnityEngine;
using System;
using System.Collections;

[AddComponentMenu("GenericToolBox/GenericSpawner")]
public class GenericSpawner : MonoBehaviour {
	public Job job { get; private set; }

	public delegate void ObjectSpawnedHandler(GameObject spawnedObject);
	public event ObjectSpawnedHandler OnSpawnObject;
	public event Action OnStopSpawning;

	public GameObject objectToSpawn;
	public float spawnInterval;
	public Transform spawnPosition;
	public bool destroyWhenEmpty;
	public int _spawnCount;
	public int spawnCount {
		get {
			return _spawnCount;
		}
		// Negative values are ignored and leave the count unchanged.
		set {
			if (value >= 0)
				_spawnCount = value;
		}
	}
	public bool useObjectRecycler = true;
	public bool useJobManager = true;
	public int objectsAtStart = 1;
	public int maxAmount = -1;
	public bool addForceAtSpawn;
	public Space forceSpace = Space.Self;
	public Vector3 forceAmount = Vector3.forward;
	public ForceMode forceMode = ForceMode.Impulse;
	public Vector3 torqueAmount;
	public ObjectRecycler recycler;
	public bool spawnAtStart;

	void Start() {
		if (useObjectRecycler) {
			recycler = new ObjectRecycler(objectToSpawn, objectsAtStart);
		}
		if (spawnAtStart) {
			// With the default maxAmount of -1, this starts a batch with no end.
			SpawnAmount(maxAmount);
		}
	}

	public void Reset() {
		spawnCount = 0;
	}

	public int GetSpawnsLeft() {
		// With maxAmount 5 and spawnCount 3 this returns 2; a negative maxAmount means no cap.
		if (maxAmount < 0)
			return int.MaxValue;
		return maxAmount - spawnCount;
	}

	public GameObject SpawnAt(Transform spawnLocation) {
		spawnCount++;
		GameObject spawnedObject;
		if (useObjectRecycler) {
			// The pool is also built here in case SpawnAt runs before Start.
			if (recycler == null) {
				recycler = new ObjectRecycler(objectToSpawn, objectsAtStart);
			}
			spawnedObject = recycler.NextFree();
			var rc = spawnedObject.GetComponent<RecyclerConnection>();
			if (rc == null) {
				rc = spawnedObject.AddComponent<RecyclerConnection>();
			}
			rc.recycler = recycler;
		} else {
			spawnedObject = Instantiate(objectToSpawn);
		}

		spawnedObject.transform.position = spawnLocation.position;
		spawnedObject.transform.rotation = spawnLocation.rotation;

		// Listeners see the object already placed, but before any force is applied.
		if (OnSpawnObject != null)
			OnSpawnObject(spawnedObject);

		if (addForceAtSpawn) {
			if(spawnedObject.GetComponent<Rigidbody>()) {
				if (forceSpace == Space.Self) {
					spawnedObject.GetComponent<Rigidbody>().AddRelativeForce(forceAmount, forceMode);
					spawnedObject.GetComponent<Rigidbody>().AddRelativeTorque(torqueAmount, forceMode);
				} else {
					spawnedObject.GetComponent<Rigidbody>().AddForce(forceAmount, forceMode);
					spawnedObject.GetComponent<Rigidbody>().AddTorque(torqueAmount, forceMode);
				}
			} else {
				if (GameVersion.ShouldDebug())
					Debug.LogWarning("Trying to add force, but no rigidbody is attached to " + spawnedObject.name);
			}
		}

		if (destroyWhenEmpty) {
			if (maxAmount > 0) {
				if (spawnCount >= maxAmount) {
					if (recycler != null)
						recycler.ClearInactiveObjects();
					// This removes only this component, not its game object, and it happens only
					// when maxAmount is positive.
					Destroy(this);
				}
			}
		}

		return spawnedObject;
	}

	public GameObject Spawn() {
		if (spawnPosition != null) {
			return SpawnAt(spawnPosition);
		} else {
			return SpawnAt(this.transform);
		}
	}

	public void SpawnAmount(int amount) {
		SpawnAmountAt(amount, spawnPosition == null ? transform : spawnPosition);
	}

	public void SpawnAmountAt(int amount, Transform location) {
		if (useJobManager) {
			job = Job.Make(SpawnAmountAtCoroutine(amount, location));
			job.Start();
			job.JobComplete += (bool success) => {
				// A finished coroutine has raised OnStopSpawning itself; only a failed one has not.
				if (!success && OnStopSpawning != null)
					OnStopSpawning();
			};
		} else { StartCoroutine(SpawnAmountAtCoroutine(amount, location)); }
	}

	IEnumerator SpawnAmountAtCoroutine(int amount, Transform location) {
		int spawned = 0;
		// A negative amount keeps spawning until maxAmount stops it, or forever when maxAmount is
		// negative too. The loop also compares the running total spawnCount with amount, so with
		// spawnCount already 3 a request for 3 spawns nothing.
		while (spawnCount < amount || amount < 0) {
			if (maxAmount >= 0 && spawnCount >= maxAmount) break;
			if (amount >= 0 && spawned >= amount) break;
			SpawnAt(location);
			spawned ++;
			// The wait follows every spawn, the last included, so OnStopSpawning fires one
			// interval after the final object.
			yield return new WaitForSeconds(spawnInterval);
		}
		if (OnStopSpawning != null)
			OnStopSpawning();
	}
}
