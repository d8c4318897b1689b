// Stand-in for the Unity engine: ray with a unit direction.
namespace UnityEngine
{
	public struct Ray
	{
		public Vector3 origin { get; }
		Vector3 dir;
		internal Vector3 direction { get { return dir; } }

		public Ray(Vector3 origin, Vector3 direction) { this.origin = origin; dir = direction.normalized; }

		public Vector3 GetPoint(float distance) { return origin + dir * distance; }
	}
}
