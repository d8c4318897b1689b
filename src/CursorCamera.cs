/*
 * Fly camera driven by mouse look, movement axes and the scroll wheel, active only while the
 * cursor is locked. Each frame UpdateTransform turns mouse deltas into pitch and yaw and builds a
 * target rotation. The transform is eased toward that rotation. Input is then turned into a
 * horizontal move plus a height change and handed to Move. Move sphere-casts so the camera slides
 * along colliders or stops.
 */
using UnityEngine;

[RequireComponent(typeof(Camera))]
[AddComponentMenu("DorreFen Toolkit/Camera/CursorCamera")]
public class CursorCamera : MonoBehaviour
{
    public float lookMaxAngleX = 90;
    public float lookMinAngleX = -90;
    public float mouseSensitivityX = 4;
    public float mouseSensitivityY = 4;
    public float heightStep = 40;
    public LayerMask layerMask = -1;
    public float radius = 0.35f;
    public float smoothing = 8;
    public float speed = 8;

    /// <summary>
    /// Pitch in degrees, kept within lookMinAngleX to lookMaxAngleX; the yaw field below is wrapped
    /// into roughly 0 to 360.
    /// </summary>
    private float _cursorAngleX;
    private float _cursorAngleY;
    /// <summary>
    /// Scroll height not yet applied; each frame a deltaTime*smoothing share is used, e.g. 40 with
    /// deltaTime 0.02 and smoothing 8 moves 6.4 and leaves 33.6.
    /// </summary>
    private float _heightAccum;
    private Vector3 _cursorDirection = Vector3.forward;
    private Quaternion _cursorRotation = Quaternion.identity;

    public Vector3 cursorDirection
    {
        get { return _cursorDirection; }
        set
        {
            _cursorDirection = value;
            _cursorRotation = Quaternion.LookRotation(_cursorDirection);

            var euler = _cursorRotation.eulerAngles;
            // eulerAngles gives pitch in [0, 360), so values above 180 are shifted down before
            // clamping, e.g. 350 becomes -10.
            _cursorAngleX = Mathf.Clamp(euler.x > 180 ? euler.x - 360 : euler.x, lookMinAngleX, lookMaxAngleX);
            _cursorAngleY = euler.y;
        }
    }

    /// <summary>
    /// Points along the target direction, not along the smoothed transform.forward, so it can lead
    /// the visible view.
    /// </summary>
    public Ray cursorRay
    {
        get { return new Ray(transform.position, _cursorDirection); }
    }

    private void Start()
    {
        cursorDirection = transform.forward;
    }

    private void Move(Vector3 argMove)
    {
        float moveDist = argMove.magnitude;
        RaycastHit hit;
        if (Physics.SphereCast(transform.position, radius, argMove.normalized, out hit, moveDist, layerMask))
        {
            Debug.DrawRay(hit.point, hit.normal, Color.blue);
            Debug.DrawRay(hit.point, argMove, Color.red);
            // Removes the part of the move that goes into the surface so the camera slides; e.g.
            // move (1,0,-1) against normal (0,0,1) becomes (1,0,0).
            argMove = hit.normal * -Vector3.Dot(argMove, hit.normal) + argMove;
            Debug.DrawRay(hit.point, argMove, Color.green);

            // If the slid move, cast over the full original distance, still hits, the camera stays
            // put for this frame.
            if (Physics.SphereCast(transform.position, radius, argMove.normalized, out hit, moveDist, layerMask))
            {
                return;
            }
        }

        transform.Translate(argMove, Space.World);
    }

    private void OnDrawGizmos()
    {
        Gizmos.DrawWireSphere(transform.position, radius);
    }

    private void Update()
    {
        if (!Screen.lockCursor)
        {
            return;
        }

        UpdateTransform();
    }

    private void UpdateTransform()
    {
        //calc rotation
        float moveY = Input.GetAxis("Mouse Y");
        float moveX = Input.GetAxis("Mouse X");
        var moveZ = Input.GetAxis("Vertical");
        var moveW = Input.GetAxis("Horizontal");
        _heightAccum += heightStep*Input.GetAxis("Mouse ScrollWheel");

        if (Mathf.Abs(moveY) > float.Epsilon)
        {
            // Subtracting makes upward mouse motion lower the pitch angle, which in Unity tilts
            // the view up.
            _cursorAngleX -= moveY*mouseSensitivityX;
            if (_cursorAngleX > lookMaxAngleX)
            {
                _cursorAngleX = lookMaxAngleX;
            }
            if (_cursorAngleX < lookMinAngleX)
            {
                _cursorAngleX = lookMinAngleX;
            }
        }

        if (Mathf.Abs(moveX) > float.Epsilon)
        {
            _cursorAngleY += moveX*mouseSensitivityY;

            // One wrap per frame is enough only while a single frame's yaw change stays under 360.
            if (_cursorAngleY > 360)
            {
                _cursorAngleY -= 360;
            }
            if (_cursorAngleY < 0)
            {
                _cursorAngleY += 360;
            }
        }

        _cursorRotation = Quaternion.Euler(_cursorAngleX, _cursorAngleY, 0);
        _cursorDirection = _cursorRotation*Vector3.forward;
        // Eases toward the target by deltaTime*smoothing of the gap, e.g. 0.016*8 ≈ 0.13 per
        // frame; Quaternion.Lerp clamps values above 1, which snaps.
        transform.rotation = Quaternion.Lerp(transform.rotation, _cursorRotation, Time.deltaTime*smoothing);
        
        Vector3 flatDirection;
        //calc movement direction
        Vector3 moveDirection = Vector3.zero;
        if (Mathf.Abs(moveZ) > float.Epsilon)
        {
            // The y component is zeroed and the vector normalized, so pitch changes neither
            // altitude nor walking speed.
            flatDirection = transform.forward;
            flatDirection.y = 0;
            flatDirection.Normalize();
            moveDirection += flatDirection*moveZ;
        }

        if (Mathf.Abs(moveW) > float.Epsilon)
        {
            flatDirection = transform.right;
            flatDirection.y = 0;
            flatDirection.Normalize();
            moveDirection += flatDirection*moveW;
        }

        if (Mathf.Abs(_heightAccum) > 0.001f)
        {
            moveDirection.y = _heightAccum*Time.deltaTime*smoothing;
            _heightAccum -= moveDirection.y;
        }

        // Height was already scaled per frame above, so only the flat move is scaled by
        // speed*deltaTime.
        Move(new Vector3(moveDirection.x*speed*Time.deltaTime, moveDirection.y, moveDirection.z*speed*Time.deltaTime));
    }
}
