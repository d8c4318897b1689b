using UnityEngine;

/// <summary>
/// Helpers over poly lines given as arrays of points.
/// </summary>
public class bbPolyLineUtility {
	public bbPolyLineUtility()  {
	}

	/// <summary>
	/// The points of a Catmull-Rom curve through every knot: argSegments points per span, starting
	/// at its first knot, and the last knot at the end. A closed curve also spans from the last
	/// knot back to the first. The end tangents of an open curve repeat the end knots.
	/// </summary>
	public static Vector3[] CatmullRomSpline( Vector3[] argKnots, int argSegments, bool argClosed )  {
		int n = argKnots.Length;
		if ( n < 2 || argSegments < 1 )  {
			return (Vector3[])argKnots.Clone();
		}
		int spans = argClosed ? n : n - 1;
		Vector3[] points = new Vector3[ spans * argSegments + 1 ];
		for ( int i = 0; i < spans; ++i )  {
			Vector3 p0 = argKnots[ Knot( i - 1, n, argClosed ) ];
			Vector3 p1 = argKnots[ i ];
			Vector3 p2 = argKnots[ Knot( i + 1, n, argClosed ) ];
			Vector3 p3 = argKnots[ Knot( i + 2, n, argClosed ) ];
			for ( int s = 0; s < argSegments; ++s )  {
				float t = (float)s / argSegments;
				points[ i * argSegments + s ] = 0.5f * ( 2f * p1 + ( p2 - p0 ) * t
					+ ( 2f * p0 - 5f * p1 + 4f * p2 - p3 ) * ( t * t )
					+ ( 3f * p1 - p0 - 3f * p2 + p3 ) * ( t * t * t ) );
			}
		}
		points[ points.Length - 1 ] = argKnots[ argClosed ? 0 : n - 1 ];
		return points;
	}

	static int Knot( int argIndex, int argCount, bool argClosed )  {
		if ( argClosed )  {
			return ( argIndex + argCount ) % argCount;
		}
		return Mathf.Clamp( argIndex, 0, argCount - 1 );
	}

	/// <summary>
	/// Moves from argCurrent toward argPath[argNextPoint] and on through the later points while
	/// argDistance lasts. Gives where it stops and the direction of the last leg moved along, and
	/// returns how many points were reached; reaching the last one brings argNextPoint to
	/// argPath.Length.
	/// </summary>
	public static int MoveOnPath( out Vector3 argPosition, out Vector3 argDirection, Vector3[] argPath, int argNextPoint, Vector3 argCurrent, float argDistance )  {
		argPosition = argCurrent;
		argDirection = Vector3.zero;
		int reached = 0;
		for ( int i = argNextPoint; i < argPath.Length; ++i )  {
			Vector3 leg = argPath[ i ] - argPosition;
			float length = leg.magnitude;
			if ( length > 0f )  {
				argDirection = leg / length;
			}
			if ( length > argDistance )  {
				argPosition += argDirection * argDistance;
				return reached;
			}
			argPosition = argPath[ i ];
			argDistance -= length;
			++reached;
		}
		return reached;
	}
}
