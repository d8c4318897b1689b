using UnityEngine;

/// <summary>
/// Zooms the camera it sits on: zoom 0 gives the widest field of view, 1 the closest.
/// </summary>
public class CameraController : MonoBehaviour {
	public float widestFov = 60f;
	public float closestFov = 30f;
	public float zoom = 0f;

	public void AdjustCameraZoom(float amount) {
		zoom = Mathf.Clamp01(zoom + amount);
		camera.fov = Mathf.Lerp(widestFov, closestFov, zoom);
	}
}
