// Replacement for the iTween plug-in (tweens run as a component on the target), written for this project.
using System.Collections;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum EaseType { easeOutCubic, easeInCubic, easeInOutCubic, spring }

	const int Scale = 0, Move = 1, Punch = 2;

	int kind;
	float time, elapsed;
	/// <summary>
	/// A tween given no ease type eases out cubically in this stub; iTween's own default is
	/// easeOutExpo.
	/// </summary>
	EaseType ease = EaseType.easeOutCubic;
	Vector3 from, to, amount;
	Quaternion rest;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i + 1 < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void ScaleTo(GameObject target, Hashtable args)
	{
		iTween old;
		iTween tween = Begin(target, Scale, args["time"] != null ? System.Convert.ToSingle(args["time"]) : 1, out old);
		tween.from = target.transform.localScale;
		tween.to = args["scale"] != null ? (Vector3)args["scale"] : tween.from;
		// An ease type given as a name string fails this cast in this stub, whereas iTween also
		// accepts the name as a string.
		if (args["easeType"] != null)
			tween.ease = (EaseType)args["easeType"];
	}

	public static void MoveFrom(GameObject target, Vector3 position, float time)
	{
		iTween old;
		iTween tween = Begin(target, Move, time, out old);
		tween.from = position;
		tween.to = old != null ? old.to : target.transform.position;
		target.transform.position = position;
	}

	public static void PunchRotation(GameObject target, Vector3 amount, float time)
	{
		iTween old;
		iTween tween = Begin(target, Punch, time, out old);
		tween.rest = old != null ? old.rest : target.transform.rotation;
		tween.from = tween.rest.eulerAngles;
		tween.amount = amount;
	}

	public static void DrawLineGizmos(Vector3[] line)
	{
		for (int i = 1; i < line.Length; i++)
			Gizmos.DrawLine(line[i - 1], line[i]);
	}

	// A new tween of the same kind on the target replaces the running one.
	static iTween Begin(GameObject target, int kind, float time, out iTween old)
	{
		old = null;
		foreach (iTween running in target.GetComponents<iTween>())
		{
			if (running.kind != kind || !running.enabled)
				continue;
			old = running;
			running.enabled = false;
			Destroy(running);
		}
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.time = time;
		return tween;
	}

	static float Ease(EaseType ease, float t)
	{
		switch (ease)
		{
		case EaseType.easeInCubic: return t * t * t;
		case EaseType.easeInOutCubic: return t < 0.5f ? 4 * t * t * t : 1 - Mathf.Pow(2 - 2 * t, 3) / 2;
		case EaseType.spring: return 1 - Mathf.Pow(1 - t, 3) * Mathf.Cos(t * Mathf.PI * 3.5f);
		default: return 1 - Mathf.Pow(1 - t, 3);
		}
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float t = time > 0 ? Mathf.Clamp01(elapsed / time) : 1;
		if (kind == Punch)
		{
			// A shake that swings back and forth and dies away.
			Vector3 e = from + amount * (Mathf.Sin(t * Mathf.PI * 6) * (1 - t) * (1 - t));
			transform.rotation = t < 1 ? Quaternion.Euler(e.x, e.y, e.z) : rest;
		}
		else
		{
			Vector3 value = from + (to - from) * (t < 1 ? Ease(ease, t) : 1);
			if (kind == Scale)
				transform.localScale = value;
			else
				transform.position = value;
		}
		if (t >= 1)
			Destroy(this);
	}
}
