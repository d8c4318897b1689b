using UnityEngine;

/// <summary>
/// Memory/garbage free utility class that contains various geometry functions.
/// </summary>
public static class bbGeometryUtility {
    /// <summary>
    /// Returns a vector of the specified magnitude.
    /// </summary>
    public static Vector3 AtMagnitude(Vector3 argVector, float argMagnitude) {
        // A zero vector has no direction to scale, so it is returned unchanged rather than
        // dividing by zero.
        float magnitude = argVector.magnitude;
        if (magnitude == 0)
            return argVector;
        // The magnitude is reused as the scale factor, e.g. (3,4,0) at magnitude 10 gives factor
        // 10/5 = 2 and the result (6,8,0).
        magnitude = argMagnitude / magnitude;
        return new Vector3(argVector.x * magnitude, argVector.y * magnitude, argVector.z * magnitude);
    }

    /// <summary>
    /// Returns a vector of the original magnitude plus the specified magnitude.
    /// </summary>
    public static Vector3 AddedMagnitude(Vector3 argVector, float argMagnitude) {
        float magnitude = argVector.magnitude;
        if (magnitude == 0)
            return argVector;
        // Scaling by 1 + added/length lengthens the vector by the added amount; e.g. length 5 plus
        // 5 gives factor 2. A negative amount shortens it and can flip it past zero.
        magnitude = 1 + argMagnitude / magnitude;
        return new Vector3(argVector.x * magnitude, argVector.y * magnitude, argVector.z * magnitude);
    }

    /// <summary>
    /// Returns the normalized vector, keeping only the vector's largest axis.
    /// </summary>
    public static Vector3 AxisNormalized(Vector3 argVector) {
        var absX = Mathf.Abs(argVector.x);
        var absY = Mathf.Abs(argVector.y);
        var absZ = Mathf.Abs(argVector.z);
        // Strict comparisons mean ties fall through to the lower axis: equal |y| and |z| yield the
        // y-axis, equal |x| and |y| yield the x-axis.
        if (absZ > absX && absZ > absY && absZ > float.Epsilon)
            return new Vector3(0, 0, argVector.z / absZ);
        if (absY > absX && absY > float.Epsilon)
            return new Vector3(0, argVector.y / absY, 0);
        if (absX > float.Epsilon)
            return new Vector3(argVector.x / absX, 0, 0);
        return Vector3.zero;
    }

    /// <summary>
    /// Returns whether the closest point was found on a line, and stores the closest point's mu value in argMuA.
    /// </summary>
    public static bool ClosestPointLinePoint(out float argMuA, Vector3 argA1, Vector3 argA2, Vector3 argPoint) {
        // Mu is measured along A1 to A2, so 0 is A1, 1 is A2 and values outside 0..1 lie beyond
        // the ends; the result is not clamped.
        var lineDirection = argA2 - argA1;
        var sqrLineDirection = lineDirection.sqrMagnitude;
        if (bbMath.IsZero(sqrLineDirection)) {
            argMuA = 0;
            return false;
        }
        argMuA = Vector3.Dot(lineDirection, argPoint - argA1) / sqrLineDirection;
        return true;
    }

    /// <summary>
    /// Returns whether the closest point was found on a ray, and stores the closest point's mu value in argMuA.
    /// </summary>
    public static bool ClosestPointRayPoint(out float argMuA, Vector3 argRayOrigin, Vector3 argRayDirection, Vector3 argPoint) {
        // Mu is in units of the direction vector's length, so with an unnormalized direction of
        // length 2, mu 1 is two units from the origin.
        var sqrDirectionA = argRayDirection.sqrMagnitude;
        if (bbMath.IsZero(sqrDirectionA)) {
            argMuA = 0;
            return false;
        }
        argMuA = Vector3.Dot(argRayDirection, argPoint - argRayOrigin) / sqrDirectionA;
        return true;
    }

    /// <summary>
    /// Returns whether the closest points were found on the lines, and stores the points mu values in argMuA and argMuB.
    /// </summary>
    public static bool ClosestPointsLineLine(out float argMuA, out float argMuB, Vector3 argA1, Vector3 argA2, Vector3 argB1, Vector3 argB2) {
        var directionA = argA2 - argA1;
        var directionB = argB2 - argB1;
        // A degenerate line has no direction, so both mu values are reported as 0 with false.
        if (bbMath.IsZero(directionB) || bbMath.IsZero(directionA)) {
            argMuA = argMuB = 0;
            return false;
        }
        var aToB = argA1 - argB1;
        var b = Vector3.Dot(aToB, directionB);
        var c = Vector3.Dot(directionB, directionA);
        var d = Vector3.Dot(aToB, directionA);
        var directionBSqrd = Vector3.Dot(directionB, directionB);
        var directionASqrd = Vector3.Dot(directionA, directionA);
        // e is |A|²|B|² minus (A·B)², which is zero when the lines are parallel and the closest
        // points are not unique.
        var e = directionASqrd * directionBSqrd - c * c;
        if (bbMath.IsZero(e)) {
            argMuA = argMuB = 0;
            return false;
        }
        argMuA = (b * c - d * directionBSqrd) / e;
        // Mu B follows from mu A, so it must be computed after it.
        argMuB = (b + c * argMuA) / directionBSqrd;
        return true;
    }

    /// <summary>
    /// Returns whether the closest points were found on the rays, and stores the points mu values in argMuA and argMuB.
    /// </summary>
    public static bool ClosestPointsRayRay(out float argMuA, out float argMuB, Vector3 argRayAOrigin, Vector3 argRayADirection, Vector3 argRayBOrigin, Vector3 argRayBDirection) {
        // The directions are used unnormalized, so each mu is in units of its own direction's
        // length.
        if (bbMath.IsZero(argRayBDirection) || bbMath.IsZero(argRayADirection)) {
            argMuA = argMuB = 0;
            return false;
        }
        var aToB = argRayAOrigin - argRayBOrigin;
        var b = Vector3.Dot(aToB, argRayBDirection);
        var c = Vector3.Dot(argRayBDirection, argRayADirection);
        var d = Vector3.Dot(aToB, argRayADirection);
        var directionBSqrd = Vector3.Dot(argRayBDirection, argRayBDirection);
        var directionASqrd = Vector3.Dot(argRayADirection, argRayADirection);
        var e = directionASqrd * directionBSqrd - c * c;
        if (bbMath.IsZero(e)) {
            argMuA = argMuB = 0;
            return false;
        }
        argMuA = (b * c - d * directionBSqrd) / e;
        argMuB = (b + c * argMuA) / directionBSqrd;
        return true;
    }

    /// <summary>
    /// Returns a normalized forward vector for the supplied euler angles.
    /// </summary>
    public static Vector3 EulerAnglesToForward(float argX, float argY, float argZ)
    {
        float angleSin;
        float angleCos;
        var forward = new Vector3();
        // X
        var angle = argX * Mathf.Deg2Rad;
        angleSin = Mathf.Sin(angle);
        angleCos = Mathf.Cos(angle);

        // Y
        angle = argY * Mathf.Deg2Rad;
        var angleYSin = Mathf.Sin(angle);
        var angleYCos = Mathf.Cos(angle);

        // Rotate
        forward.x = angleYSin * angleCos;
        // Positive X pitch tilts forward downward, matching Unity's left-handed convention; e.g. X
        // = 90 gives (0,-1,0).
        forward.y = -angleSin;
        forward.z = angleYCos * angleCos;

        return forward;
    }

    /// <summary>
    /// Output vectors contain normalized forward, right and up vectors for the supplied euler angles.
    /// </summary>
    public static void EulerAnglesToVectors(out Vector3 argForward, out Vector3 argRight, out Vector3 argUp, float argX, float argY, float argZ)
    {
        float angleSin;
        float angleCos;
        float angle;

        // X
        angle = argX * Mathf.Deg2Rad;
        angleSin = Mathf.Sin(angle);
        angleCos = Mathf.Cos(angle);

        // Y
        angle = argY * Mathf.Deg2Rad;
        var angleYSin = Mathf.Sin(angle);
        var angleYCos = Mathf.Cos(angle);

        // Z
        angle = argZ * Mathf.Deg2Rad;
        var angleZSin = Mathf.Sin(angle);
        var angleZCos = Mathf.Cos(angle);

        // Basic rotation
        argForward.x = angleYSin * angleCos;
        argForward.y = -angleSin;
        argForward.z = angleYCos * angleCos;

        // Advanced rotation
        argRight.x = angleZSin * angleSin * angleYSin + angleZCos * angleYCos;
        argRight.y = angleZSin * angleCos;
        argRight.z = angleZSin * angleSin * angleYCos - angleZCos * angleYSin;
        argUp.x = angleZCos * angleSin * angleYSin - angleZSin * angleYCos;
        argUp.y = angleZCos * angleCos;
        argUp.z = angleZCos * angleSin * angleYCos + angleZSin * angleYSin;
    }

    /// <summary>
    /// Returns a vector that has been rotated from the z-axis by the supplied angle (x-axis) and multiplied by magnitude.
    /// </summary>
    public static Vector3 FromEulerAngleX(float argAngle, float argMagnitude) {
        var angle = argAngle * Mathf.Deg2Rad;
        return new Vector3(0, Mathf.Sin(angle) * argMagnitude, Mathf.Cos(angle) * argMagnitude);
    }

    /// <summary>
    /// Returns a vector that has been rotated from the z-axis by the supplied angle (y-axis) and multiplied by magnitude.
    /// </summary>
    public static Vector3 FromEulerAngleY(float argAngle, float argMagnitude) {
        var angle = argAngle * Mathf.Deg2Rad;
        return new Vector3(Mathf.Sin(angle) * argMagnitude, 0, Mathf.Cos(angle) * argMagnitude);
    }

    /// <summary>
    /// Returns a 2d vector that has been rotated from the y-axis by the supplied angle (z-axis) and multiplied by magnitude.
    /// </summary>
    public static Vector3 FromEulerAngleZ(float argAngle, float argMagnitude) {
        var angle = argAngle * Mathf.Deg2Rad;
        // Zero degrees points along +y and positive angles turn toward +x; e.g. 90 at magnitude 2
        // gives (2,0,0).
        return new Vector3(Mathf.Sin(angle) * argMagnitude, Mathf.Cos(angle) * argMagnitude, 0);
    }

    /// <summary>
    /// Returns whether the ray intersected the plane, and stores the mu value so the point can be determined using PointOnLine.
    /// </summary>
    public static bool IntersectRayPlane(out float argMu, Vector3 argRayOrigin, Vector3 argRayDirection, Vector3 argPlaneNormal, float argPlaneDistance) {
        // The plane is the set of points p where dot(normal, p) equals argPlaneDistance.
        var dotDiretion = Vector3.Dot(argPlaneNormal, argRayDirection);
        // A direction parallel to the plane never meets it, so it is reported as no intersection.
        if (Mathf.Abs(dotDiretion) < float.Epsilon) {
            argMu = 0;
            return false;
        }
        // Mu may be negative when the plane lies behind the origin; the caller must check the
        // sign.
        argMu = (argPlaneDistance - Vector3.Dot(argPlaneNormal, argRayOrigin)) / dotDiretion;
        return true;
    }

    /// <summary>
    /// Returns whether the ray intersects the sphere.
    /// </summary>
    public static bool IntersectRaySphere(out float argMu, Vector3 argRayOrigin, Vector3 argRayDirection, Vector3 argSphereOrigin, float argSphereRadius) {
        // This overload treats the direction as normalized; with an unnormalized direction the mu
        // is wrong.
        var argRayDistance = argRayOrigin - argSphereOrigin;
        var b = Vector3.Dot(argRayDistance, argRayDirection);
        var c = Vector3.Dot(argRayDistance, argRayDistance) - argSphereRadius * argSphereRadius;
        var d = b * b - c;
        // A tangent hit (d equal to 0) counts as a miss here, unlike the two-root overload.
        if (d > 0) {
            // The smaller root is the entry point; it is negative when the origin is inside or
            // past the sphere.
            argMu = -b - Mathf.Sqrt(d);
            return true;
        }
        argMu = 0;
        return false;
    }

    /// <summary>
    /// Returns whether an intersection was found, and stores the farther intersection's mu value in argMu1 and the closer intersection's mu value in argMu2.
    /// </summary>
    public static bool IntersectRaySphere(out float argMu1, out float argMu2, Vector3 argRayOrigin, Vector3 argRayDirection, Vector3 argSphereOrigin, float argSphereRadius) {
        var sqrdDirection = argRayDirection.sqrMagnitude;
        if (Mathf.Abs(sqrdDirection) > float.Epsilon)
        {
            var b = 2 * Vector3.Dot(argRayDirection, argRayOrigin - argSphereOrigin);
            // These steps expand |origin - center|² term by term.
            var c = argSphereOrigin.sqrMagnitude;
            c += argRayOrigin.sqrMagnitude;
            c -= 2 * Vector3.Dot(argSphereOrigin, argRayOrigin);
            c -= argSphereRadius * argSphereRadius;
            // Standard quadratic discriminant b² - 4ac with a = |direction|².
            var d = b * b - 4 * sqrdDirection * c;
            if (d >= 0) {
                var sqrtD = Mathf.Sqrt(d);
                // 0.5 / a stands for the 1 / 2a of the quadratic formula, computed once for both
                // roots.
                var muMultiplier = 0.5f / sqrdDirection;
                argMu1 = (-b + sqrtD) * muMultiplier;
                argMu2 = (-b - sqrtD) * muMultiplier;
                return true;
            }
        }
        argMu1 = 0;
        argMu2 = 0;
        return false;
    }

    /// <summary>
    /// Returns the point on a line, as defined by two points, using a mu value.
    /// </summary>
    public static Vector3 PointOnLine(Vector3 argP1, Vector3 argP2, float argMu) {
        return new Vector3(argP1.x + (argP2.x - argP1.x) * argMu, argP1.y + (argP2.y - argP1.y) * argMu, argP1.z + (argP2.z - argP1.z) * argMu);
    }

    /// <summary>
    /// Returns a point that has been projected onto a plane.
    /// </summary>
    public static Vector3 ProjectPointOnPlane(Vector3 argPoint, Vector3 argPlaneNormal, float argPlaneDistance) {
        if (bbMath.IsZero(argPlaneNormal))
            return Vector3.zero;
        // Dividing by |normal|² lets the normal be unnormalized; e.g. normal (0,2,0), distance 4
        // and point (1,5,1) give (1,2,1), where 2·2 equals 4.
        var distance = (argPlaneDistance - Vector3.Dot(argPlaneNormal, argPoint)) / -Vector3.Dot(argPlaneNormal, argPlaneNormal);
        return argPoint - argPlaneNormal * distance;
    }

    /// <summary>
    /// Returns a vector reflected from a plane.
    /// </summary>
    public static Vector3 Reflect(Vector3 argVector, Vector3 argNormal) {
        // Assumes a unit normal; otherwise the reflection is scaled by |normal|².
        return 2 * (argNormal * -Vector3.Dot(argVector, argNormal)) + argVector;
    }

    /// <summary>
    /// Returns a vector reflected from a plane, using argBounce to determine the percentage of bounce. 1 is total bounce.
    /// </summary>
    public static Vector3 ReflectWithBounce(Vector3 argVector, Vector3 argNormal, float argBounce) {
        var normalDirectionDot = -Vector3.Dot(argVector, argNormal);
        var normalDirection = argNormal * normalDirectionDot;
        // Bounce 1 gives a full mirror reflection, 0 removes the normal component so the vector
        // slides along the plane.
        return (1 + argBounce) * normalDirection + argVector;
    }

    /// <summary>
    /// Returns the three axis distance squared between the two points.
    /// </summary>
    public static float SqrDistance(Vector3 argPointA, Vector3 argPointB) {
        var x = argPointB.x - argPointA.x;
        var y = argPointB.y - argPointA.y;
        var z = argPointB.z - argPointA.z;
        return x * x + y * y + z * z;
    }

    /// <summary>
    /// Returns the distance squared between the two points on the x,y plane.
    /// </summary>
    public static float SqrDistanceXY(Vector3 argPointA, Vector3 argPointB) {
        var x = argPointB.x - argPointA.x;
        var y = argPointB.y - argPointA.y;
        return x * x + y * y;
    }

    /// <summary>
    /// Returns the distance squared between the two points on the x,z plane.
    /// </summary>
    public static float SqrDistanceXZ(Vector3 argPointA, Vector3 argPointB) {
        var x = argPointB.x - argPointA.x;
        var z = argPointB.z - argPointA.z;
        return x * x + z * z;
    }

    /// <summary>
    /// Returns the distance squared between the two points on the y,z plane.
    /// </summary>
    public static float SqrDistanceYZ(Vector3 argPointA, Vector3 argPointB) {
        var y = argPointB.y - argPointA.y;
        var z = argPointB.z - argPointA.z;
        return y * y + z * z;
    }

    /// <summary>
    /// Returns the squared distance from the point to the closest point on a line segment.
    /// </summary>
    public static float SqrDistanceLineSegmentPoint(Vector3 argA1, Vector3 argA2, Vector3 argPoint) {
        var lineDirection = argA2 - argA1;
        var sqrDirection = lineDirection.sqrMagnitude;
        // A zero-length segment returns the squared distance to its point.
        if (bbMath.IsZero(sqrDirection))
            return (argPoint - argA1).sqrMagnitude;
        // Clamping mu to 0..1 keeps the closest point on the segment rather than the infinite
        // line.
        var mu = Mathf.Clamp(Vector3.Dot(lineDirection, argPoint - argA1) / sqrDirection, 0, 1);
        return (argPoint - (argA1 + lineDirection * mu)).sqrMagnitude;
    }

    /// <summary>
    /// Returns whether a point is within a rect.
    /// </summary>
    public static bool TestRect(Vector3 argPoint, float argMinX, float argMinY, float argMaxX, float argMaxY) {
        return argPoint.x >= argMinX && argPoint.x <= argMaxX && argPoint.y >= argMinY && argPoint.y <= argMaxY;
    }

    /// <summary>
    /// Returns the euler angles required to rotate from the z-axis into the specified vector.
    /// </summary>
    public static Vector3 ToEulerAngles(Vector3 argVector) {
        var euler = new Vector3();
        // A straight up or down vector has no yaw; up maps to X = 270 because positive X pitches
        // downward.
        if (argVector.x == 0 && argVector.z == 0) {
            euler.x = argVector.y > 0 ? 270f : 90f;
            return euler;
        }
        if (argVector.z != 0)
            euler.y = Mathf.Atan2(argVector.x, argVector.z) * Mathf.Rad2Deg;
        else
            euler.y = argVector.x > 0 ? 90f : 270f;
        // Pitch is the negated elevation above the x,z plane, so upward vectors give negative X.
        euler.x = -Mathf.Atan2(argVector.y, Mathf.Sqrt(argVector.z * argVector.z + argVector.x * argVector.x)) * Mathf.Rad2Deg;
        return euler;
    }

    /// <summary>
    /// Returns the x euler angle required to rotate from the z-axis into the specified vector.
    /// </summary>
    public static float ToEulerAngleX(Vector3 argVector) {
        if (argVector.y == 0 && argVector.z == 0)
            return 0;
        if (argVector.z != 0) {
                // Negative atan2 results are shifted by 360 so the angle falls in 0..360.
                return Mathf.Atan2(argVector.y, argVector.z) >= 0 ? Mathf.Atan2(argVector.y, argVector.z) * Mathf.Rad2Deg : 360f + Mathf.Atan2(argVector.y, argVector.z) * Mathf.Rad2Deg;
        }
        return argVector.y > 0 ? 90f : 270f;
    }

    /// <summary>
    /// Returns the y euler angle required to rotate from the z-axis into the specified vector.
    /// </summary>
    public static float ToEulerAngleY(Vector3 argVector) {
        if (argVector.x == 0 && argVector.z == 0)
            return 0;
        if (argVector.z != 0) {
            return Mathf.Atan2(argVector.x, argVector.z) >= 0 ? Mathf.Atan2(argVector.x, argVector.z) * Mathf.Rad2Deg : 360f + Mathf.Atan2(argVector.x, argVector.z) * Mathf.Rad2Deg;
        }
        return argVector.x > 0 ? 90f : 270f;
    }

    /// <summary>
    /// Returns the z euler angle required to rotate from the y-axis into the specified vector.
    /// </summary>
    public static float ToEulerAngleZ(Vector3 argVector) {
        if (argVector.x == 0 && argVector.y == 0)
            return 0;
        if (argVector.y != 0) {
            return Mathf.Atan2(argVector.x, argVector.y) >= 0 ? Mathf.Atan2(argVector.x, argVector.y) * Mathf.Rad2Deg : 360f + Mathf.Atan2(argVector.x, argVector.y) * Mathf.Rad2Deg;
        }
        return argVector.x > 0 ? 90f : 270f;
    }

    /// <summary>
    /// Transforms an array of vertices by direction in local space into world space.
    /// </summary>
    public static void TransformDirection(Vector3[] argVerts, Transform argTransform) {
        TransformDirection(argVerts, argTransform, false);
    }
    
    /// <summary>
    /// Transforms an array of vertices by direction from worldspace into local space (argInverse = true) or local space into worldspace (argInverse = false).
    /// </summary>
    public static void TransformDirection(Vector3[] argVerts, Transform argTransform, bool argInverse) {
        if (argVerts == null)
            return;
        int i;
        var length = argVerts.Length;
        // Directions ignore position and scale; only rotation is applied.
        if (argInverse) 
            for (i = 0; i < length; ++i)
                argVerts[i] = argTransform.InverseTransformDirection(argVerts[i]);
         else 
            for (i = 0; i < length; ++i)
                argVerts[i] = argTransform.TransformDirection(argVerts[i]);
    }

    /// <summary>
    /// Returns an array of vertices transformed by direction in local space into world space.
    /// </summary>
    public static Vector3[] TransformedDirection(Vector3[] argVerts, Transform argTransform) {
        return TransformedDirection(argVerts, argTransform, false);
    }

    /// <summary>
    /// Transforms an array of vertices by direction from world space into local space (argInverse = true) or local space into worldspace (argInverse = false) and returns the result.
    /// </summary>
    public static Vector3[] TransformedDirection(Vector3[] argVerts, Transform argTransform, bool argInverse) {
        if (argVerts == null)
            return new Vector3[0];
        int i;
        var length = argVerts.Length;
        var result = new Vector3[length];
        if (argInverse)
            for (i = 0; i < length; ++i)
                result[i] = argTransform.InverseTransformDirection(argVerts[i]);
         else 
            for (i = 0; i < length; ++i)
                result[i] = argTransform.TransformDirection(argVerts[i]);
        return result;
    }

    /// <summary>
    /// Returns an array of vertices transformed by position in local space into world space.
    /// </summary>
    public static Vector3[] TransformedPoint(Vector3[] argVerts, Transform argTransform) {
        return TransformedPoint(argVerts, argTransform, false);
    }

    /// <summary>
    /// Transforms an array of vertices by position from world space into local space (argInverse = true) or local space into worldspace (argInverse = false) and returns the result.
    /// </summary>
    public static Vector3[] TransformedPoint(Vector3[] argVerts, Transform argTransform, bool argInverse) {
        if (argVerts == null)
            return new Vector3[0];
        int i;
        var length = argVerts.Length;
        // A new array leaves the input untouched; the plural-ending methods return copies, the
        // others overwrite in place.
        var result = new Vector3[length];
        if (argInverse)
            for (i = 0; i < length; ++i)
                result[i] = argTransform.InverseTransformPoint(argVerts[i]);
         else 
            for (i = 0; i < length; ++i)
                result[i] = argTransform.TransformPoint(argVerts[i]);
        return result;
    }

    /// <summary>
    /// Transforms an array of vertices by position in local space into world space.
    /// </summary>
    public static void TransformPoint(Vector3[] argVerts, Transform argTransform) {
        TransformPoint(argVerts, argTransform, false);
    }

    /// <summary>
    /// Transforms an array of vertices by position from world space into local space (argInverse = true) or local space into worldspace (argInverse = false).
    /// </summary>
    public static void TransformPoint(Vector3[] argVerts, Transform argTransform, bool argInverse) {
        if (argVerts == null)
            return;
        int i;
        var length = argVerts.Length;
        if (argInverse)
            for (i = 0; i < length; ++i)
                argVerts[i] = argTransform.InverseTransformPoint(argVerts[i]);
        else
            for (i = 0; i < length; ++i)
                argVerts[i] = argTransform.TransformPoint(argVerts[i]);
    }

    /// <summary>
    /// Translates an array of vertices by the supplied amount.
    /// </summary>
    public static void Translate(Vector3[] argVerts, Vector3 argValue) {
        if (argVerts == null)
            return;
        int i;
        var length = argVerts.Length;
        for (i = 0; i < length; ++i)
            argVerts[i] += argValue;
    }

    /// <summary>
    /// Translates and returns an array of vertices by the supplied amount.
    /// </summary>
    public static Vector3[] Translated(Vector3[] argVerts, Vector3 argValue) {
        if (argVerts == null)
            return new Vector3[0];
        int i;
        var length = argVerts.Length;
        var result = new Vector3[length];
        for (i = 0; i < length; ++i)
            result[i] = argVerts[i] + argValue;
        return result;
    }
}
