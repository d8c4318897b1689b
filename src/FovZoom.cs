/*
 * Eases the camera field of view between fovDefault and fovZoom. The zoom button is either held or
 * toggled. Setting zoom only picks a target FOV; Update moves the camera toward it.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("DorreFen Toolkit/Camera/FovZoom")]
public class FovZoom : MonoBehaviour
{
	public float fovDefault;
	public float fovZoom = 20;
	public float smoothing = 10;
	public bool	 zoomButtonToggle = false;
	public string zoomButton = "Fire2";
	
	private Camera _camera;
	private float _fovTarget;
	private bool _zoom = false;
	
	public bool zoom
	{
		get { return _zoom; }
		set
		{
			if(_zoom == value)
				return;
			_zoom = value;
			
			// The target changes only when the zoom state flips, not on every frame the button is
			// held.
			_fovTarget = _zoom ? fovZoom : fovDefault;
		}
	}
	
	void Start()
	{
		_camera = GetComponent<Camera>();
		_fovTarget = _camera.fov;
		// A value of zero or less means the camera's starting FOV is used as the default.
		if(fovDefault <= 0)
			fovDefault = _camera.fov;
	}

	void Update()
	{
		if(zoomButton.Length > 0)
		{
			if(zoomButtonToggle == true)
			{
				if (Input.GetButtonDown(zoomButton))
					zoom = !_zoom;
			}
			else
			{
				zoom = Input.GetButton(zoomButton);
			}
		}
		if(_fovTarget == _camera.fov)
			return;
		// Within 0.1 degrees the FOV snaps exactly, so the equality check above stops further
		// updates.
		if(Mathf.Abs(_fovTarget - _camera.fov) > 0.1f)
			_camera.fov = Mathf.Lerp(_camera.fov, _fovTarget, Time.deltaTime * smoothing);
		else
			_camera.fov = _fovTarget;
	}
}
