using UnityEngine;
using System.Collections;

/// <summary>
/// A full-screen overlay in front of the camera: alpha 1 hides the scene, 0 shows it. Fades run in
/// real time, so they also work while the game is paused; a new fade takes over from a running one.
/// </summary>
public class CameraFader : MonoBehaviour {
	public static CameraFader Instance;

	// The overlay; this object's own renderer when not set.
	public Renderer overlay;

	int fadeId;

	void Awake() {
		Instance = this;
		if (overlay == null)
			overlay = renderer;
	}

	public Coroutine FadeIn(float time) {
		return StartCoroutine(Fade(0f, time));
	}

	public Coroutine FadeOut(float time) {
		return StartCoroutine(Fade(1f, time));
	}

	IEnumerator Fade(float alpha, float time) {
		int id = ++fadeId;
		Color start = overlay.material.color;
		Color end = start;
		end.a = alpha;
		for (float phase = 0f; phase < 1f && time > 0f; phase += RealTime.deltaTime / time) {
			overlay.material.color = Color.Lerp(start, end, phase);
			yield return null;
			if (id != fadeId)
				yield break;
		}
		overlay.material.color = end;
	}
}
