// Stand-in for the Unity engine: textures; a movie texture is blank and ready at once.
namespace UnityEngine
{
	public class Texture : Object { }

	public class Texture2D : Texture { }

	public sealed class MovieTexture : Texture
	{
		internal MovieTexture() { }
		public AudioClip audioClip { get; internal set; }
		public float duration { get; internal set; }
		public bool isReadyToPlay { get { return true; } }
		[System.NonSerialized] float end = float.NegativeInfinity;
		public bool isPlaying { get { return Time.time < end; } }

		public void Play() { end = Time.time + duration; }
	}
}
