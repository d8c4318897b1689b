/// <summary>
/// Names eight Unity physics callbacks: trigger, collision, controller hit and joint break.
/// </summary>
public enum bbPhysicsEvent {
	OnTriggerEnter,
	OnTriggerStay,
	OnTriggerExit,
	OnCollisionEnter,
	OnCollisionStay,
	OnCollisionExit,
	OnControllerColliderHit,
	OnJointBreak
}
