/*
 * Helpers for Unity objects. Destruct removes or switches off a behaviour or its game object, as
 * chosen by bbDestructMode. GetComponentInAncestor checks a game object and then each parent in
 * turn for a component type. The PostMessage overloads send a named message, with or without one
 * parameter, to a component or game object through the Unity messaging call chosen by
 * bbMessageDelivery.
 */
using System;
using UnityEngine;

/// <summary>
/// The Destroy modes remove the object, while the Disable modes keep it and only switch it off.
/// </summary>
public enum bbDestructMode {
	DestroyBehaviour,
	DestroyGameObject,
	DisableBehaviour,
	DisableGameObjectRecursive
}

/// <summary>
/// None matches no case in PostMessage, so nothing is sent.
/// </summary>
public enum bbMessageDelivery {
	BroadcastMessage,
	SendMessage,
	SendMessageUpwards,
	None
}

public class bbGameObjectUtility {
	public bbGameObjectUtility()  {
	}

	public static void Destruct( Behaviour argBehaviour, bbDestructMode argDestructMode )  {
		switch( argDestructMode ) {
		case bbDestructMode.DestroyBehaviour:
			// Destroy is requested through UnityEngine.Object, and Unity carries it out after the
			// current update, not at once.
			MonoBehaviour.Destroy( argBehaviour );
			break;
		case bbDestructMode.DestroyGameObject:
			MonoBehaviour.Destroy( argBehaviour.gameObject );
			break;
		case bbDestructMode.DisableBehaviour:
			argBehaviour.enabled = false;
			break;
		case bbDestructMode.DisableGameObjectRecursive:
			argBehaviour.gameObject.SetActiveRecursively( false );
			break;
		}
	}

	/**
	* Works like GetComponentInChild, except walks up the hierarchy rather than down.
	*/
	public static Component GetComponentInAncestor( GameObject argGameObject, Type argComponentType )  {
		var goNode = argGameObject;
		var component = goNode.GetComponent( argComponentType );
		// The search stops at the first match, starting with the object itself; past the root with
		// no match it returns null.
		while( component == null )  {
			goNode = ( goNode.transform.parent != null ? goNode.transform.parent.gameObject : null );
			if( goNode == null )  {
				break;
			}
			component = goNode.GetComponent( argComponentType );
		}
		return component;
	}

	public static void PostMessage( Component argComponent, bbMessageDelivery argDelivery, string argMethodName )  {
		switch( argDelivery ) {
		case bbMessageDelivery.BroadcastMessage:
			// DontRequireReceiver lets the call pass without error when no script has a method of
			// that name.
			argComponent.BroadcastMessage( argMethodName, SendMessageOptions.DontRequireReceiver );
			break;
		case bbMessageDelivery.SendMessage:
			argComponent.SendMessage( argMethodName, SendMessageOptions.DontRequireReceiver );
			break;
		case bbMessageDelivery.SendMessageUpwards:
			argComponent.SendMessageUpwards( argMethodName, SendMessageOptions.DontRequireReceiver );
			break;
		}
	}

	/// <summary>
	/// Same dispatch as the overload above, passing argParameter to the receiving method.
	/// </summary>
	public static void PostMessage( Component argComponent, bbMessageDelivery argDelivery, string argMethodName, object argParameter ) {
		switch( argDelivery ) {
		case bbMessageDelivery.BroadcastMessage:
			argComponent.BroadcastMessage( argMethodName, argParameter, SendMessageOptions.DontRequireReceiver );
			break;
		case bbMessageDelivery.SendMessage:
			argComponent.SendMessage( argMethodName, argParameter, SendMessageOptions.DontRequireReceiver );
			break;
		case bbMessageDelivery.SendMessageUpwards:
			argComponent.SendMessageUpwards( argMethodName, argParameter, SendMessageOptions.DontRequireReceiver );
			break;
		}
	}


	/// <summary>
	/// Same three deliveries, called on a GameObject directly instead of through one of its
	/// components.
	/// </summary>
	public static void PostMessage( GameObject argGameObject, bbMessageDelivery argDelivery, string argMethodName )  {
		switch( argDelivery ) {
		case bbMessageDelivery.BroadcastMessage:
			argGameObject.BroadcastMessage( argMethodName, SendMessageOptions.DontRequireReceiver );
			break;
		case bbMessageDelivery.SendMessage:
			argGameObject.SendMessage( argMethodName, SendMessageOptions.DontRequireReceiver );
			break;
		case bbMessageDelivery.SendMessageUpwards:
			argGameObject.SendMessageUpwards( argMethodName, SendMessageOptions.DontRequireReceiver );
			break;
		}
	}


	public static void PostMessage( GameObject argGameObject, bbMessageDelivery argDelivery, string argMethodName, object argParameter ) {
		switch( argDelivery ) {
		case bbMessageDelivery.BroadcastMessage:
			argGameObject.BroadcastMessage( argMethodName, argParameter, SendMessageOptions.DontRequireReceiver );
			break;
		case bbMessageDelivery.SendMessage:
			argGameObject.SendMessage( argMethodName, argParameter, SendMessageOptions.DontRequireReceiver );
			break;
		case bbMessageDelivery.SendMessageUpwards:
			argGameObject.SendMessageUpwards( argMethodName, argParameter, SendMessageOptions.DontRequireReceiver );
			break;
		}
	}
}
