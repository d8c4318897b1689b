using UnityEngine;

/// <summary>
/// Only the physics callback matching triggerMode calls Trigger, and all others are ignored.
/// </summary>
[AddComponentMenu("DorreFen Toolkit/Physics/TriggerMessage")]
public class TriggerMessage : MonoBehaviour
{
	[System.Serializable]
	public class TriggerInfo 
	{
		public bbMessageDelivery delivery;
		public GameObject receiver;
		public string message;
	}
	
	#region Public Variables
	/// <summary>
	/// Determines weather to send a message to its self or to external game objects.
	/// </summary>
	public TriggerInfo[] triggers;
	
	/// <summary>
	/// The mode of which to check for the trigger action.
	/// </summary>
	public bbPhysicsEvent triggerMode = bbPhysicsEvent.OnTriggerEnter;
	
	/// <summary>
	/// The mode of which to destroy this computer once the trigger action has been processed.
	/// </summary>
	public bbDestructMode destructMode = bbDestructMode.DestroyGameObject;
	#endregion
	
	#region Methods
	/// <summary>
	/// Triggers the computer.
	/// </summary>
	public void Trigger()
	{					
		// A null array returns before destruction. An empty array still reaches the destruct step.
		if (triggers == null)
		{
			return;
		}
		
		// Messages go out in array order, all before the self-destruct below.
		foreach (TriggerInfo trigger in triggers)
		{
			//Send the message
			bbGameObjectUtility.PostMessage(trigger.receiver, trigger.delivery, trigger.message);
		}
		
		//Destroy self
		bbGameObjectUtility.Destruct(this, destructMode);	
	}
	#endregion
	
	#region Physics Events
	/// <summary>
	/// Raises the collision enter event.
	/// </summary>
	/// <param name='collision'>
	/// Collision.
	/// </param>
	void OnCollisionEnter(Collision collision)
	{
		if (triggerMode == bbPhysicsEvent.OnCollisionEnter)
		{
			Trigger();
		}
	}
	
	/// <summary>
	/// Raises the collision exit event.
	/// </summary>
	/// <param name='collision'>
	/// Collision.
	/// </param>
	void OnCollisionExit(Collision collision)
	{
		if (triggerMode == bbPhysicsEvent.OnCollisionExit)
		{
			Trigger();
		}
	}
	
	/// <summary>
	/// Raises the collision stay event.
	/// </summary>
	/// <param name='collision'>
	/// Collision.
	/// </param>
	void OnCollisionStay(Collision collision)
	{
		if (triggerMode == bbPhysicsEvent.OnCollisionStay)
		{
			Trigger();
		}
	}
	
	/// <summary>
	/// Raises the controller collider hit event.
	/// </summary>
	/// <param name='hit'>
	/// Hit.
	/// </param>
	void OnControllerColliderHit(ControllerColliderHit hit)
	{
		if (triggerMode == bbPhysicsEvent.OnControllerColliderHit)
		{
			Trigger();
		}
	}
	
	void OnDrawGizmos()
	{		
		// A translucent blue unit cube at the position, ignoring rotation and scale.
		Gizmos.color = new Color(0, 0, 1, 0.3f);
		Gizmos.DrawCube(transform.position, Vector3.one);
	}
	
	/// <summary>
	/// Raises the joint break event.
	/// </summary>
	/// <param name='breakForce'>
	/// Break force.
	/// </param>
	void OnJointBreak(float breakForce)
	{
		if (triggerMode == bbPhysicsEvent.OnJointBreak)
		{
			Trigger();
		}
	}
	
	/// <summary>
	/// Raises the trigger enter event.
	/// </summary>
	/// <param name='argOther'>
	/// Arg other.
	/// </param>
	void OnTriggerEnter(Collider argOther)
	{
		if (triggerMode == bbPhysicsEvent.OnTriggerEnter)
		{
			Trigger();
		}
	}
	
	/// <summary>
	/// Raises the trigger exit event.
	/// </summary>
	/// <param name='argOther'>
	/// Arg other.
	/// </param>
	void OnTriggerExit(Collider argOther)
	{
		if (triggerMode == bbPhysicsEvent.OnTriggerExit)
		{
			Trigger();
		}
	}
	
	/// <summary>
	/// Raises the trigger stay event.
	/// </summary>
	/// <param name='argOther'>
	/// Arg other.
	/// </param>
	void OnTriggerStay(Collider argOther)
	{
		if (triggerMode == bbPhysicsEvent.OnTriggerStay)
		{
			Trigger();
		}
	}
	#endregion
}
