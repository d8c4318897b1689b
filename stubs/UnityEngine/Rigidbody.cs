// Stand-in for the Unity engine: rigid body moved by gravity, forces and torques each fixed step.
namespace UnityEngine
{
	public class Rigidbody : Component
	{
		public float mass = 1;
		public bool useGravity = true, isKinematic;
		[System.NonSerialized] public Vector3 velocity;
		[System.NonSerialized] Vector3 spin, accel, push, torque;

		// Mean of the centers of the object's colliders (the transform's origin when it has none).
		public Vector3 worldCenterOfMass
		{
			get
			{
				Vector3 s = Vector3.zero;
				Collider[] cs = gameObject.GetComponents<Collider>();
				foreach (Collider c in cs) s += c.bounds.center;
				return cs.Length == 0 ? transform.position : s / cs.Length;
			}
		}
		public Vector3 centerOfMass { get { return Quaternion.Inverse(transform.rotation) * (worldCenterOfMass - transform.position); } }

		public void AddForce(Vector3 force) { AddForce(force, ForceMode.Force); }
		public void AddForce(Vector3 force, ForceMode mode)
		{
			if (mode == ForceMode.Force || mode == ForceMode.Impulse) force /= mass;
			if (mode == ForceMode.Force || mode == ForceMode.Acceleration) accel += force;
			else push += force;
		}
		public void AddForceAtPosition(Vector3 force, Vector3 position)
		{
			AddForce(force);
			AddTorque(Vector3.Cross(position - worldCenterOfMass, force));
		}
		public void AddTorque(Vector3 torque) { this.torque += torque; }

		// Semi-implicit Euler; the inertia is a solid sphere's as wide as the colliders' bounds (radius 0.5 without), turning about the center of mass.
		internal void Step(float dt)
		{
			if (!isKinematic)
			{
				float r = 0;
				foreach (Collider c in gameObject.GetComponents<Collider>())
				{
					Vector3 e = c.bounds.extents;
					r = System.Math.Max(r, System.Math.Max(e.x, System.Math.Max(e.y, e.z)));
				}
				if (r == 0) r = 0.5f;
				velocity += push + (accel + (useGravity ? Physics.gravity : Vector3.zero)) * dt;
				spin += torque * (dt / (0.4f * mass * r * r));
				Vector3 center = worldCenterOfMass + velocity * dt;
				transform.position += velocity * dt;
				float w = spin.magnitude;
				if (w > 0)
				{
					Quaternion q = Quaternion.AngleAxis(w * dt * Mathf.Rad2Deg, spin / w);
					transform.rotation = q * transform.rotation;
					transform.position = center + q * (transform.position - center);
				}
			}
			accel = push = torque = Vector3.zero;
		}
	}
}
