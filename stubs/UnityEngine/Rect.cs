// Stand-in for the Unity engine: rectangle (viewport and screen areas).
namespace UnityEngine
{
	public struct Rect
	{
		public float x { get; }
		public float y { get; }
		public float width { get; }
		public float height { get; }

		public Rect(float left, float top, float width, float height) { x = left; y = top; this.width = width; this.height = height; }
	}
}
