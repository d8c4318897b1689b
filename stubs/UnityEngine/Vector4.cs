// Stand-in for the Unity engine: 4D vector.
namespace UnityEngine
{
	public struct Vector4
	{
		public float x, y, z, w;

		public Vector4(float x, float y, float z) { this.x = x; this.y = y; this.z = z; w = 0; }
	}
}
