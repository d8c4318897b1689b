/*
 * Replaces the camera's projection before culling with an off-centre perspective frustum. The
 * frustum comes either from explicit near-plane extents or from the camera's FOV and aspect
 * shifted by offset. PerspectiveMatrix builds a standard glFrustum-style matrix from left, right,
 * top, bottom, near and far. ExecuteInEditMode makes the projection apply in the editor as well.
 * CopyFrom copies every setting from another instance.
 */
using UnityEngine;

[ExecuteInEditMode()]
[RequireComponent(typeof(Camera))]
[AddComponentMenu("DorreFen Toolkit/Camera/ObliqueProjection")]
public class ObliqueProjection : MonoBehaviour
{
    public bool     custom          = false;
    /// <summary>
    /// Used only when custom is true, as near-plane extents.
    /// </summary>
    public float    bottom          = -0.2f;
    public float    left            = -0.2f;
    public float    right           = 0.2f;
    public float    top             = 0.2f;
    /// <summary>
    /// Fraction of the frustum's width and height at which the view axis sits; (0.5, 0.5) gives a
    /// centred frustum.
    /// </summary>
    public Vector2  offset          = new Vector2(0.5f, 0.5f);

    private static Matrix4x4 PerspectiveMatrix(float argLeft, float argTop, float argRight, float argBottom, float argNear, float argFar)
    {
        Matrix4x4 m = new Matrix4x4();
        float x = argRight - argLeft;
        float y = argTop - argBottom;
        float z = argFar - argNear;

        // A zero width, height or depth here divides by zero and gives infinite entries.
        m[0, 0] = 2 * argNear / x;
        m[0, 1] = 0;
        m[0, 2] = (argLeft + argRight) / x;
        m[0, 3] = 0;

        m[1, 0] = 0;
        m[1, 1] = 2 * argNear / y;
        m[1, 2] = (argBottom + argTop) / y;
        m[1, 3] = 0;

        m[2, 0] = 0;
        m[2, 1] = 0;
        m[2, 2] = -(argNear + argFar) / z;
        m[2, 3] = -(2 * argNear * argFar) / z;

        m[3, 0] = 0;
        m[3, 1] = 0;
        // Copies -z into w, so the GPU's divide by w produces the perspective effect.
        m[3, 2] = -1;
        m[3, 3] = 0;

        return m;
    }

    void OnPreCull()
    {
        ApplyProjection();
    }

    public void ApplyProjection()
    {
        GL.modelview = Matrix4x4.identity;
        
        if(custom == true)
        {
            camera.projectionMatrix = PerspectiveMatrix(left, top, right, bottom, camera.near, camera.far);
        }
        else
        {
            // Near-plane height from the vertical FOV, e.g. fov 60 and near 0.3 give
            // 2*tan(30°)*0.3 ≈ 0.346.
            float cameraHeight = 2.0f * Mathf.Tan(camera.fov * 0.5f * Mathf.Deg2Rad) * camera.near;
            float cameraWidth = cameraHeight * camera.aspect;
            // With offset.x 0.5 left is -w/2 and right is w/2; with offset.x 0 left is 0, so the
            // view extends only to the right.
            float cameraZTrans = -offset.x * cameraWidth;
            // offset.y 1 puts the bottom edge at the axis; 0.5 centres it vertically.
            float cameraYTrans = -(1.0f - offset.y) * cameraHeight;
            
            camera.projectionMatrix = PerspectiveMatrix(cameraZTrans, cameraYTrans + cameraHeight, cameraZTrans + cameraWidth, cameraYTrans, camera.near, camera.far);
        }
    }

    public void CopyFrom(ObliqueProjection argProjection)
    {
        custom      = argProjection.custom;
        bottom      = argProjection.bottom;
        left        = argProjection.left;
        right       = argProjection.right;
        top         = argProjection.top;
        offset      = argProjection.offset;
    }
}
