// Stand-in for the Unity engine: particle system (emits nothing; alive for duration + lifetime of game time after Play).
namespace UnityEngine
{
	public class ParticleSystem : Component
	{
		public float duration { get; set; } = 5;
		public float startLifetime { get; set; } = 5;
		[System.NonSerialized] float started = float.NegativeInfinity;

		bool alive { get { return Time.time < started + duration + startLifetime; } }

		public void Play() { foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) p.started = Time.time; }

		public bool IsAlive(bool withChildren)
		{
			if (!withChildren) return alive;
			foreach (ParticleSystem p in GetComponentsInChildren<ParticleSystem>()) if (p.alive) return true;
			return false;
		}
	}
}
