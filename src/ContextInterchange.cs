using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Links two motion contexts so the character can pass between them directly.
/// </summary>
public class ContextInterchange : MonoBehaviour {
	public MotionContext contextA;
	public MotionContext contextB;

	static List<ContextInterchange> instances = new List<ContextInterchange>();

	// True when an enabled interchange links the pair, either way round.
	public static bool Linked(MotionContext a, MotionContext b) {
		foreach (ContextInterchange i in instances) {
			if (i != null && (i.contextA == a && i.contextB == b || i.contextA == b && i.contextB == a))
				return true;
		}
		return false;
	}

	void OnEnable() {
		instances.Add(this);
	}

	void OnDisable() {
		instances.Remove(this);
	}
}
