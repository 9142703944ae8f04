// Stands in for the iTween tween plug-in: MoveTo and RotateTo on a GameObject, Stop, Hash and the
// ease types the game uses. Each tween is a component on the moved object that moves or turns it a
// little every frame, by time or by speed, and removes itself when it has arrived.
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType
	{
		linear,
		easeInCirc,
		easeOutCirc
	}

	enum TweenType
	{
		Move,
		Rotate
	}

	static readonly List<iTween> running = new List<iTween>();

	TweenType type;
	bool isLocal;
	Vector3 from;
	Vector3 to;
	float duration;
	float elapsed;
	EaseType easeType;
	bool stopped;

	/// <summary>
	/// Builds the argument table from pairs of key and value.
	/// </summary>
	public static Hashtable Hash(params object[] args)
	{
		Hashtable table = new Hashtable(args.Length / 2);
		for (int i = 0; i + 1 < args.Length; i += 2)
		{
			table[args[i]] = args[i + 1];
		}
		return table;
	}

	/// <summary>
	/// Moves the object to "position" (or to the given "x", "y", "z"), in "time" seconds or at
	/// "speed" units a second, in local space when "islocal" is set.
	/// </summary>
	public static void MoveTo(GameObject target, Hashtable args)
	{
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Vector3 start = local ? target.transform.localPosition : target.transform.position;
		Vector3 end = args.Contains("position") ? (Vector3)args["position"] : start;
		end = ReadAxes(args, end);
		float time = GetDuration(args, Vector3.Distance(start, end));
		Launch(target, TweenType.Move, local, start, end, time, args);
	}

	/// <summary>
	/// Turns the object to the euler angles "rotation" (or the given "x", "y", "z"), each axis the
	/// short way round, in "time" seconds or at "speed" degrees a second.
	/// </summary>
	public static void RotateTo(GameObject target, Hashtable args)
	{
		bool local = args.Contains("islocal") && (bool)args["islocal"];
		Vector3 start = local ? target.transform.localEulerAngles : target.transform.eulerAngles;
		Vector3 end = args.Contains("rotation") ? (Vector3)args["rotation"] : start;
		end = ReadAxes(args, end);
		end = new Vector3(start.x + ShortAngle(start.x, end.x), start.y + ShortAngle(start.y, end.y), start.z + ShortAngle(start.z, end.z));
		float time = GetDuration(args, Vector3.Distance(start, end));
		Launch(target, TweenType.Rotate, local, start, end, time, args);
	}

	/// <summary>
	/// Stops every tween running on the object, leaving it where it is.
	/// </summary>
	public static void Stop(GameObject target)
	{
		for (int i = running.Count - 1; i >= 0; i--)
		{
			if (running[i].gameObject == target)
				running[i].Finish();
		}
	}

	static Vector3 ReadAxes(Hashtable args, Vector3 value)
	{
		if (args.Contains("x")) value.x = ToFloat(args["x"]);
		if (args.Contains("y")) value.y = ToFloat(args["y"]);
		if (args.Contains("z")) value.z = ToFloat(args["z"]);
		return value;
	}

	static float GetDuration(Hashtable args, float distance)
	{
		if (args.Contains("speed"))
		{
			float speed = ToFloat(args["speed"]);
			return speed > 0 ? distance / speed : 0;
		}
		return args.Contains("time") ? ToFloat(args["time"]) : 1f;
	}

	static float ToFloat(object value)
	{
		return System.Convert.ToSingle(value, System.Globalization.CultureInfo.InvariantCulture);
	}

	static float ShortAngle(float from, float to)
	{
		float delta = (to - from) % 360f;
		if (delta > 180f) delta -= 360f;
		if (delta < -180f) delta += 360f;
		return delta;
	}

	static void Launch(GameObject target, TweenType type, bool local, Vector3 start, Vector3 end, float time, Hashtable args)
	{
		// A new tween of the same kind replaces the one already running on the object.
		for (int i = running.Count - 1; i >= 0; i--)
		{
			if (running[i].gameObject == target && running[i].type == type)
				running[i].Finish();
		}

		iTween tween = target.AddComponent<iTween>();
		tween.type = type;
		tween.isLocal = local;
		tween.from = start;
		tween.to = end;
		tween.duration = time;
		tween.easeType = args.Contains("easetype") ? ParseEase(args["easetype"]) : EaseType.linear;
		running.Add(tween);
	}

	static EaseType ParseEase(object value)
	{
		if (value is EaseType)
			return (EaseType)value;
		return (EaseType)System.Enum.Parse(typeof(EaseType), value.ToString());
	}

	void Update()
	{
		if (stopped)
			return;

		elapsed += Time.deltaTime;
		float t = duration > 0 ? Mathf.Clamp(elapsed / duration, 0f, 1f) : 1f;
		Apply(from + (to - from) * Ease(t));
		if (t >= 1f)
			Finish();
	}

	void Apply(Vector3 value)
	{
		if (type == TweenType.Move)
		{
			if (isLocal) transform.localPosition = value;
			else transform.position = value;
		}
		else
		{
			if (isLocal) transform.localEulerAngles = value;
			else transform.eulerAngles = value;
		}
	}

	float Ease(float t)
	{
		switch (easeType)
		{
			case EaseType.easeInCirc:
				return 1f - (float)System.Math.Sqrt(1f - t * t);
			case EaseType.easeOutCirc:
				return (float)System.Math.Sqrt(1f - (t - 1f) * (t - 1f));
			default:
				return t;
		}
	}

	void Finish()
	{
		stopped = true;
		running.Remove(this);
		Destroy(this);
	}

	void OnDestroy()
	{
		running.Remove(this);
	}
}
