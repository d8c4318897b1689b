/*
 * Posts one configured message to its own GameObject at a chosen lifecycle point (Awake, Start or
 * OnEnable) and then removes itself. The static Add attaches and configures the component at
 * runtime. Each Unity callback checks the configured event and calls PostMessage, which sends
 * through bbGameObjectUtility with or without the parameter and then destroys the component.
 */
using UnityEngine;

[AddComponentMenu("DorreFen Toolkit/GameObject/InitializationMessage")]

public class InitializationMessage : MonoBehaviour {

	public bbMessageDelivery delivery;
	public string message;
	public string messageParameter;
	
	public bbInitializationEvent initialization = bbInitializationEvent.Start;

	/// <summary>
	/// Shorthand that passes an empty parameter, which PostMessage treats as having no parameter.
	/// </summary>
	public static void Add(GameObject argGameObject, bbInitializationEvent argInitialization, bbMessageDelivery argDelivery, string argMessage) {InitializationMessage.Add(argGameObject, argInitialization, argDelivery, argMessage, "");}
	public static void Add(
			GameObject					argGameObject,
			bbInitializationEvent	argInitialization,
			bbMessageDelivery					argDelivery,
			string							argMessage,
			string							argMessageParameter) {
		InitializationMessage aInitializationMessage = argGameObject.AddComponent<InitializationMessage>();
		
		aInitializationMessage.initialization = argInitialization;
		aInitializationMessage.delivery = argDelivery;
		aInitializationMessage.message = argMessage;
		aInitializationMessage.messageParameter = argMessageParameter;
		// On an active object AddComponent has already run Awake and OnEnable, so those events post now.
		if(argInitialization != bbInitializationEvent.Start && argGameObject.active)
			aInitializationMessage.PostMessage();
	}
	
	public void PostMessage() {
		if(delivery != bbMessageDelivery.None && message.Length > 0) {
			if(messageParameter.Length > 0)
				bbGameObjectUtility.PostMessage(gameObject, delivery, message, messageParameter);
			else
				bbGameObjectUtility.PostMessage(gameObject, delivery, message);
		}
		// The component removes itself whether or not anything was sent, so it acts once.
		Destroy(this);
	}
	
	void Awake() {if(initialization == bbInitializationEvent.Awake) PostMessage();}
	void Start() {if(initialization == bbInitializationEvent.Start) PostMessage();}
	void OnEnable() {if(initialization == bbInitializationEvent.OnEnable) PostMessage();}
} // InitializationMessage
