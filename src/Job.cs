using UnityEngine;
using System;
using System.Collections;

/// <summary>
/// Runs a coroutine on its own hidden runner object, so it goes on whatever happens to the object
/// that made it, and tells when it is done: JobComplete(true) when the coroutine ran to its end,
/// JobComplete(false) when it failed with an exception.
/// </summary>
public class Job {
	private class JobRunner : MonoBehaviour { }

	private static JobRunner runner;

	public event Action<bool> JobComplete;

	private bool running;

	private IEnumerator routine;

	private Job(IEnumerator routine)
	{
		this.routine = routine;
	}

	public static Job Make(IEnumerator routine)
	{
		return new Job(routine);
	}

	public void Start()
	{
		if (running)
			return;

		if (!runner)
		{
			GameObject go = new GameObject("JobRunner");
			UnityEngine.Object.DontDestroyOnLoad(go);
			runner = go.AddComponent<JobRunner>();
		}
		running = true;
		runner.StartCoroutine(Run());
	}

	private IEnumerator Run()
	{
		bool success = true;
		while (true)
		{
			try
			{
				if (!routine.MoveNext())
					break;
			}
			catch (Exception e)
			{
				Debug.LogError("Job failed: " + e);
				success = false;
				break;
			}
			yield return routine.Current;
		}

		running = false;
		if (JobComplete != null)
			JobComplete(success);
	}
}
