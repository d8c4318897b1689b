/// <summary>
/// Names three of Unity's initialization callbacks: Awake, Start and OnEnable.
/// </summary>
public enum bbInitializationEvent {
	Awake,
	Start,
	OnEnable
}
