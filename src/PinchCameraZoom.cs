/*
*   This script provides support for zooming a camera based on a finger pinch movement.
*   Add it to the camera you wish to be pinched-zoomed.
*/

using UnityEngine;

[RequireComponent(typeof(CameraController))]
public class PinchCameraZoom : MonoBehaviour
{
    /// <summary>
    /// Mouse position from the previous frame while the middle button is held, used to rebuild last
    /// frame's pinch distance.
    /// </summary>
    Vector2 lastPos;
 
    public bool Pinching {
        get { return pinching; }
    }
 
    /// <summary>
    /// SmoothDamp velocity state, kept as a field so it carries between calls.
    /// </summary>
    private float dampVelocityY;
    CameraController controller;
 
    /// <summary>
    /// Divides the pixel change in pinch distance; with the default 200, fingers spreading by 100
    /// pixels give a zoom step of 0.5.
    /// </summary>
    public float zoomRate = 200.0f;
 
    /// <summary>
    /// Static, so every instance shares it; set true while two or more touches are down and cleared
    /// once fewer remain.
    /// </summary>
    private static bool pinching = true;
 
    float DampMotion( float currentDistance, float distance )
    {
        return Mathf.SmoothDamp( 
            currentDistance,
            distance,
            ref dampVelocityY,
            0.3f ); 
    }
 
    void SetZoom( float zoom )
    {
        controller.AdjustCameraZoom (zoom);
    }
 
    void Start()
    {
        controller = GetComponent<CameraController>();
    }

    void Update()
    {
        // Seeding lastPos on the press frame makes the first held frame produce zero zoom.
        if (Input.GetMouseButtonDown (2) &&
            !Input.multiTouchEnabled) {
            lastPos = Input.mousePosition;
        }

        if (Input.touchCount > 1 ||
            (Input.GetMouseButton (2) &&
             !Input.multiTouchEnabled)) {
            Vector2 zero = Vector3.zero;
            Vector2 p0_last_pos = zero;
            Vector2 p1_last_pos = zero;
            Vector2 p0_pos = zero;
            Vector2 p1_pos = zero;
            if (Input.touchCount > 1) {
                pinching = true;
                Touch p0 = Input.touches [0];
                Touch p1 = Input.touches [1];
                p0_pos = p0.position;
                p1_pos = p1.position;
                // Previous-frame touch positions come from subtracting this frame's movement.
                p0_last_pos = p0.position - p0.deltaPosition;
                p1_last_pos = p1.position - p1.deltaPosition;
            } else if (!Input.multiTouchEnabled) {
                p0_pos = Input.mousePosition;
                // Mirrors the mouse through the screen centre, so moving away from the centre acts
                // like spreading two fingers.
                p1_pos = -p0_pos + 
                    new Vector2( Screen.width, Screen.height );
                p0_last_pos = p0_pos + (lastPos - p0_pos);
                p1_last_pos = -p0_last_pos +
                    new Vector2( Screen.width, Screen.height );

                lastPos = p0_pos;
            }

            float currentPinch = (p0_pos - p1_pos).sqrMagnitude;
            float lastPinch = ( p0_last_pos - p1_last_pos ).sqrMagnitude;
            // Positive when the points move apart, negative when they close.
            float pinch = Mathf.Sqrt( currentPinch ) -
                Mathf.Sqrt( lastPinch );
            
            SetZoom( pinch / zoomRate );
        }

        if( pinching &&
            Input.touchCount < 2 )
        {
            pinching = false;
        }
    }
}
