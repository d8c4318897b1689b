using UnityEngine;

/// <summary>
/// Time that runs on while the game is paused (Time.timeScale 0).
/// </summary>
public class RealTime {
	public static float deltaTime {
		get { return Time.unscaledDeltaTime; }
	}
}
