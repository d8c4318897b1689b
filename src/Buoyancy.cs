using UnityEngine;

/// <summary>
/// Buoyancy, this script will apply buoyancy forces to a rigidbody in a realistic manor.
/// This script will behave accurately in water of different densities.
/// </summary>
[RequireComponent(typeof(Rigidbody))]
[AddComponentMenu("DorreFen Toolkit/Physics/Buoyancy")]
public class Buoyancy : MonoBehaviour
{
	#region Public Variables
	/// <summary>
	/// Global water level.
	/// </summary>
    public static float waterLevel = 0;
	
	/// <summary>
	/// The water density.
	/// </summary>
	public const float waterDensity = 1f;
    
	/// <summary>
	/// The center.
	/// </summary>
    public Vector3 center;
	
	/// <summary>
	/// If set to <c>true</c> then we apply buoyancy forces at the center instead of at the center of mass.
	/// </summary>
	public bool applyForceAtCenter;
	
	/// <summary>
	/// If set to <c>true</c> then the buoyant will apply gravity to the attached rigidbody allowing objects
	/// with gravity disabled to not sink in water.
	/// </summary>
    public bool applyGravityToRigidbody = true;
    
	/// <summary>
	/// A multiplier for the amount of drag applied to the object when submerged.
	/// </summary>
    public float dragInWater = 1f;
	
	/// <summary>
	/// A multiplier which effects the gravity.
	/// </summary>
    public float gravityMultiplier = 1f;
	
	/// <summary>
	/// The simplified radius of the buoyant shape.
	/// </summary>
    public float radius = 1f;
	#endregion
	
	#region Private Variables
	/// <summary>
	/// The cached rigidbody.
	/// </summary>
    private Rigidbody _rigidbody;
	
	/// <summary>
	/// The cached transform.
	/// </summary>
    private Transform _transform;
	
	/// <summary>
	/// The surface water.
	/// </summary>
    private float _surfaceWater = 1f;
	#endregion
	
	#region Accessors
	/// <summary>
	/// Gets the total submerged surface area.
	/// </summary>
	/// <value>
	/// The surface water.
	/// </value>
    public float surfaceWater
    {
        get
        {
            return _surfaceWater;
        }
    }
	#endregion
    
	#region Internal
	/// <summary>
	/// Calculates the ideal buoyancy radius for immersion at mid-depth. This has a 
	/// neutral buoyancy on the object resulting in equal bouyant forces up and down.
	/// </summary>
	/// <returns>
	/// The neutral buoyancy radius.
	/// </returns>
    public float CalculateNeutralBuoyancyRadius()
    {
        // Radius of a sphere whose volume equals the mass: 4/3·π·r³ = m gives r = (3m/4π)^(1/3).
        // With waterDensity 1, full immersion lifts exactly the mass. Mass 1 gives r ≈ 0.62.
        return Mathf.Pow((3.0f * rigidbody.mass) / (4.0f * Mathf.PI), 1.0f / 3.0f);
    }
	#endregion
    
	#region Inspector Buttons
	/// <summary>
	/// Move the center of buoyancy to the object's center of mass. This is not
	/// always where you want to place it so experiment around.
	/// </summary>
    [ContextMenu("Move center to center of mass")]
    public void MoveCenterToCenterOfMass()
    {
        center = rigidbody.centerOfMass;
    }
    
	/// <summary>
	/// Sets the radius to the object's neutral buoyancy radius. This radius
	/// is a good starting point for robust bouyant objects.
	/// </summary>
    [ContextMenu("Set neutral buoyancy radius")]
    public void SetNeutralBuoyancyRadius()
    {
        radius = CalculateNeutralBuoyancyRadius();
    }
	#endregion
	
	#region Mono Methods
	/// <summary>
	/// Fixeds the update.
	/// </summary>
    void FixedUpdate()
    {		
		if (applyGravityToRigidbody)
		{
			// F = -1 * mass * G - mass * G
			_rigidbody.AddForce(Physics.gravity * (rigidbody.useGravity ? gravityMultiplier - 1 : gravityMultiplier), ForceMode.Acceleration);
		}
				
		// Where in space is the hovering center
		Vector3 floatingPoint = _transform.position + _transform.TransformDirection(center);
				
		// Slice off the spherical cap
        float sliceHeight = waterLevel - floatingPoint.y + radius;
		
		_surfaceWater = 0.0f;
        // Fully above water, no buoyancy or drag is applied. The gravity step above has already
        // run.
        if (sliceHeight <= 0)
        {
			return;
        }
			
		float immersedVolume = 0.0f;
		
		// This is the heart of the floating math
		if (sliceHeight < 2 * radius)
		{
			// Spherical cap area 2πrh and volume πh²(3r-h)/3. At r = 1 and h = 1 the volume is
			// 2π/3 ≈ 2.09, exactly half the sphere.
			_surfaceWater = 2 * Mathf.PI * radius * sliceHeight;
			immersedVolume = Mathf.PI * sliceHeight * sliceHeight * (3.0f * radius - sliceHeight) / 3.0f;
		}
		else
		{
			// Once fully submerged, volume and area stop growing, so lift no longer rises with
			// depth.
			_surfaceWater = 4.0f * Mathf.PI * radius * radius;
			immersedVolume = 4.0f / 3.0f * Mathf.PI * radius * radius * radius;
		}
		
		// Apply gravity * volume * density of the fluid
		Vector3 force = -Physics.gravity * gravityMultiplier * immersedVolume * waterDensity;
		
		// Apply drag if we're in the water
		if (dragInWater > 0.0f && _surfaceWater > 0.0f)
		{        
			// Apply drag factor - F = 1/2 * rho * Cd * A * v^2 
			force += -_rigidbody.velocity * 0.5f * waterDensity * _surfaceWater * dragInWater;
		}
		
		if (applyForceAtCenter) {
			// Pushing at the buoyancy center rather than the center of mass lets an offset center
			// produce torque.
			_rigidbody.AddForceAtPosition(force, floatingPoint);
		} else {
			_rigidbody.AddForce(force);
		}
	}
	
	/// <summary>
	/// Raises the draw gizmos event.
	/// </summary>
    void OnDrawGizmos()
    {
		if (!enabled)
		{
			return;
		}
		
        Gizmos.color = Color.white;
        Gizmos.DrawWireSphere(transform.position + transform.TransformDirection(center), radius);
		
		// Draw overall gravity vector
		Gizmos.DrawRay(rigidbody.worldCenterOfMass, Physics.gravity);
    }
	
	/// <summary>
	/// Start this instance.
	/// </summary>
    void Start()
    {
		// Cache for speed
        _rigidbody = rigidbody;
        // FixedUpdate relies on these cached references, set here.
        _transform = transform;
    }
	#endregion
}
