/*
 * A draggable slider whose handle moves along local x between minPos and maxPos, mapped linearly
 * onto minValue to maxValue. Awake looks for a camera on this object or an ancestor and disables
 * the slider if there is none. Update starts a drag when the mouse is pressed over the handle's
 * collider. While dragging, it projects the mouse ray onto a plane through the slider facing that
 * camera, clamps the hit, and moves the handle and value together.
 */
using UnityEngine;

[AddComponentMenu("GUI/Slider")]
public class GuiSlider : MonoBehaviour {
	public Collider handle;
	public float minPos, maxPos;
	public float minValue, maxValue;
	public float depth = 0.1f;
	float currentValue;
	bool mouseDown;
	Plane hitPlane;
	Camera guiCamera;

	public float Value {
		set {
			currentValue = value;
			// Not clamped: for a range of 0 to 10, a value of 5 gives 0.5 (midway), while 15 puts
			// the handle past maxPos.
			float scale = (value-minValue) / (maxValue-minValue);
			handle.transform.localPosition = Vector3.Lerp (Vector3.right*minPos, Vector3.right*maxPos, scale);
		}
		get {
			return currentValue;
		}
	}

	void OnDrawGizmosSelected () {
		Gizmos.color = Color.red;
		Gizmos.DrawLine (transform.position + Vector3.right*minPos, transform.position + Vector3.right*maxPos);
		Gizmos.DrawCube (transform.position + Vector3.right*minPos, Vector3.one*0.1f);
		Gizmos.DrawCube (transform.position + Vector3.right*maxPos, Vector3.one*0.1f);
	}

	void Awake () {
		for (var t = transform; t != null; t = t.parent) {
			if (t.camera != null) {
				guiCamera = t.camera;
				break;
			}
		}
		
		if (guiCamera == null) {
			// Update uses guiCamera without a null check, so it must not run.
			enabled = false;
		}
	}
	
	void Update () {
		RaycastHit hit;
		bool isOver = handle.Raycast (guiCamera.ScreenPointToRay (Input.mousePosition), out hit, float.PositiveInfinity);
		if (isOver && Input.GetMouseButtonDown (0) && !mouseDown) {
			mouseDown = true;
			hitPlane = new Plane (-guiCamera.transform.forward, transform.position);
            SoundRegistry.PlayOneShot("Click", 1f);
		}
		if (Input.GetMouseButtonUp (0)) {
			mouseDown = false;
		}
		if (mouseDown) {
			// Rebuilt each frame so it follows any movement of the camera or slider.
			hitPlane = new Plane (-guiCamera.transform.forward, transform.position);
			var v3 = handle.transform.localPosition;
			float point;
			var ray = guiCamera.ScreenPointToRay (Input.mousePosition);
			hitPlane.Raycast (ray, out point);
			v3 = transform.InverseTransformPoint (ray.GetPoint (point));
			v3.x = Mathf.Clamp (v3.x, minPos, maxPos);
			v3.y = 0;
			v3.z = depth;
			// For positions -1 to 1, x of 0 yields the value halfway between minValue and
			// maxValue.
			currentValue = Mathf.Lerp (minValue, maxValue, (v3.x - minPos) / (maxPos - minPos));
			handle.transform.localPosition = v3;
		}
	}
}
