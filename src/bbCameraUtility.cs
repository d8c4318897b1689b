/*
 * Computes camera placement and plane picking. FrameWorldPoints finds where a camera with a given
 * rotation, field of view and aspect must stand so that a set of points fits the view.
 * ScreenPointOnPlane casts a ray from a screen point onto a plane. The MouseOnPlane overloads pass
 * the current mouse position to ScreenPointOnPlane, and with no camera given it falls back to the
 * main camera.
 */
using UnityEngine;

public class bbCameraUtility {
	public bbCameraUtility()  {
	}

	public static bool FrameWorldPoints( out Vector3 argPosition, Quaternion argRotation, float argFov, float argAspect, float argPadding, Vector3[] argPoints )  {
		if ( argPoints == null || argPoints.Length < 1 )  {
			argPosition = Vector3.zero;
			return false;
		}
		// Points are rotated into camera space so the bounding box lines up with the view; the
		// center keeps the smallest z, so distance is measured back from the front of the point
		// set.
		var rotationInverse = Quaternion.Inverse( argRotation );
		Vector3 rectPointInverse;
		Vector3 rectMin = rotationInverse * argPoints[ 0 ], rectMax = rotationInverse * argPoints[ 0 ];
		for ( int iPointIndex = 1, nPoints = argPoints.Length; iPointIndex < nPoints; ++iPointIndex )  {
			rectPointInverse = rotationInverse * argPoints[ iPointIndex ];
			rectMin = Vector3.Min( rectMin, rectPointInverse );
			rectMax = Vector3.Max( rectMax, rectPointInverse );
		}
		rectMin.x -= argPadding;
		rectMin.y -= argPadding;
		rectMax.x += argPadding;
		rectMax.y += argPadding;
		var width = ( rectMax.x - rectMin.x ) * 0.5f;
		var height = ( rectMax.y - rectMin.y ) * 0.5f;
		var rectCenter = rectMin;
		rectCenter.x += width;
		rectCenter.y += height;
		float distance;
		// The wider axis of the padded box decides the distance; e.g. half-width 4, half-height 1,
		// aspect 1.5 gives 4 > 1.5, so distance = 4 / (tan(fov/2) * 1.5), using the horizontal
		// half-angle tangent.
		if ( ( width / height ) > argAspect )  {
			distance = width / ( Mathf.Tan( argFov * 0.5f * Mathf.Deg2Rad ) * argAspect );
		} else  {
			distance = height / Mathf.Tan( argFov * 0.5f * Mathf.Deg2Rad );
		}
		rectCenter = argRotation * rectCenter;
		argPosition = rectCenter - argRotation * Vector3.forward * distance;
		return true;
	}

	public static bool ScreenPointOnPlane( out Vector3 argWorldPoint, Camera argCamera, Vector3 argScreenPoint, Plane argPlane )  {

		if ( argCamera == null )  {
			argCamera = Camera.mainCamera;
		}

		if ( argScreenPoint.z < argCamera.nearClipPlane )  {
			argScreenPoint.z = argCamera.nearClipPlane;
		}

		var aRayCursor = argCamera.ScreenPointToRay( argScreenPoint );
		float fDistance;
		if ( argPlane.Raycast( aRayCursor, out fDistance ) )  {
			argWorldPoint = aRayCursor.GetPoint( fDistance );
			return true;
		}
		// On a miss the ray origin is returned together with false, so callers must check the
		// result.
		argWorldPoint = aRayCursor.origin;
		return false;
	}

	public static bool MouseOnPlane( out Vector3 argWorldPoint, Camera argCamera, Plane argPlane )  {
		return ScreenPointOnPlane( out argWorldPoint, argCamera, Input.mousePosition, argPlane );
	}

	public static bool MouseOnPlane( out Vector3 argWorldPoint, Plane argPlane )  {
		return ScreenPointOnPlane( out argWorldPoint, null, Input.mousePosition, argPlane );
	}

	public static bool MouseOnPlane( out Vector3 argWorldPoint, Vector3 argPlaneNormal, float argPlaneDistance )  {
		return ScreenPointOnPlane( out argWorldPoint, null, Input.mousePosition, new Plane( argPlaneNormal, argPlaneDistance ) );
	}
}
