using UnityEngine;

/// <summary>
/// Buoyancy points, this script will apply buoyancy forces to a rigidbody in a realistic manor at a list of given points.
/// This script will behave accurately in water of different densities.
/// </summary>
[AddComponentMenu("DorreFen Toolkit/Physics/BuoyancyPoints")]
[RequireComponent(typeof(Rigidbody))]
public class BuoyancyPoints : MonoBehaviour
{
	/// <summary>
	/// Abstracts a buoyant point.
	/// </summary>
	[System.Serializable]
    public class BuoyantPoint
    {
        /// <summary>
        /// pos is a local offset that follows rotation but not scale, since it goes through
        /// TransformDirection.
        /// </summary>
        public Vector3 pos;
        public float dragInWater = 1;
        public float radius = 1f;
    }

	#region Public Variables
	/// <summary>
	/// The spheres to take into account for buoyancy.
	/// </summary>
    public BuoyantPoint[] spheres;
	
	/// <summary>
	/// Global water level.
	/// </summary>
	public const float waterLevel = 0;
	
	/// <summary>
	/// Water density.
	/// </summary>
	public const float waterDensity = 1f;
	#endregion
	
	#region Private Variables
	/// <summary>
	/// The cached rigidbody variable.
	/// </summary>
	private Rigidbody _rigidbody;
	
	/// <summary>
	/// The cached transform variable.
	/// </summary>
	private Transform _transform;
	#endregion
	
	#region Mono Methods
	/// <summary>
	/// Fixeds the update.
	/// </summary>
	void FixedUpdate()
	{
		// Each sphere is handled independently and pushes at its own point. Uneven immersion
		// therefore produces a righting torque.
		foreach (BuoyantPoint point in spheres)
        {			
			// Where in space is the hovering sphere
			Vector3 floatingPoint = _transform.position + _transform.TransformDirection(point.pos);
			
			// Slice off the spherical cap
	        float sliceHeight = waterLevel - floatingPoint.y + point.radius;
			
	        if (sliceHeight <= 0f)
	        {
				continue;
	        }
			
			float surfaceWater = 0f;
			float immersedVolume = 0f;
			
			// This is the heart of the floating math
			if (sliceHeight < 2f * point.radius)
			{
				surfaceWater = 2f * Mathf.PI * point.radius * sliceHeight;
				immersedVolume = Mathf.PI * sliceHeight * sliceHeight * (3f * point.radius - sliceHeight) / 3f;
			}
			else
			{
				surfaceWater = 4f * Mathf.PI * point.radius * point.radius;
				immersedVolume = 4f / 3f * Mathf.PI * point.radius * point.radius * point.radius;
			}
			
			// Apply gravity * volume * density of the fluid
			Vector3 force = -Physics.gravity * immersedVolume * waterDensity;
			
			// Apply drag if we're in the water
			if (point.dragInWater > 0f && surfaceWater > 0f)
			{        
				// Apply drag factor - http://en.wikipedia.org/wiki/Drag_equation - F = 1/2 * rho * C * A * v^2 
				force += -_rigidbody.velocity * 0.5f * waterDensity * surfaceWater * point.dragInWater;
			}
			
			_rigidbody.AddForceAtPosition(force, floatingPoint);
		}
	}
	
	/// <summary>
	/// Raises the draw gizmos selected event.
	/// </summary>
	void OnDrawGizmosSelected()
	{
		if (spheres == null || !enabled)
		{
			return;
		}
		
        Gizmos.color = Color.white;
		foreach (BuoyantPoint point in spheres)
        {
			Gizmos.DrawWireSphere(transform.position + transform.TransformDirection(point.pos), point.radius);
		}
		
		// Draw overall gravity vector
		Gizmos.DrawRay(rigidbody.worldCenterOfMass, Physics.gravity);
		
		Gizmos.color = Color.blue;
		// The center is local, so it is converted to a world point before drawing.
		Gizmos.DrawRay(transform.TransformPoint(CalculateBuoyantCenter()), Vector3.up);
	}
	
	/// <summary>
	/// Calculates the buoyant center.
	/// </summary>
	/// <returns>
	/// The buoyant center.
	/// </returns>
	public Vector3 CalculateBuoyantCenter()
	{
		// Averages positions weighted by radius, not volume. Radii 1 and 3 at x = 0 and x = 4 give
		// x = 3. The result is in local space. An empty array gives the zero vector.
		Vector3 center = Vector3.zero;
		float totalVolume = 0f;
		
		for (int i = 0; i < spheres.Length; i++)
		{
			totalVolume += spheres[i].radius;
		}
		
		for (int i = 0; i < spheres.Length; i++)
		{
			center += (spheres[i].radius / totalVolume) * spheres[i].pos;
		}
		
		return center;
	}
	
	/// <summary>
	/// Start this instance.
	/// </summary>
	void Start()
	{        
		_rigidbody = rigidbody;
		_transform = transform;
    }
	#endregion
}
