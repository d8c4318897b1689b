/*
 * Keeps a list of colliders whose tag is in tags, with no duplicates, and sends the enter and exit
 * messages to triggeredObject. SendMessages sends a message to each listed collider that has a
 * clear line to this object.
 */
using UnityEngine;
using System.Collections.Generic;

[RequireComponent(typeof(SphereCollider))]
public class TriggerCollector : MonoBehaviour {
	public string[] tags;
	public GameObject triggeredObject;
	public string triggerEnterMessage;
	public string triggerExitMessage;
	
	[HideInInspector]
	public List<Collider> colliders;
	
	public LayerMask raycastLayers;
	
	public bool ignoreDoubleTriggers;
	public bool useOnStay;
	
	public List<Collider> Colliders
	{
		get	{
			return colliders;
		}
	}

	/// <summary>
	/// Collects the component T from each listed collider and skips colliders that lack one.
	/// </summary>
	public T[] GetOfType<T>() where T : Component
	{
		List<T> list = new List<T>();
		T template = null;
		foreach(Collider c in colliders)
		{
			template = c.GetComponent<T>();
			if(template != null)
			{
				list.Add(template);
			}
		}
		return list.ToArray();
	}
	
	void OnTriggerStay(Collider other)
	{
		// With useOnStay, the enter logic runs every stay; the duplicate check stops repeat adds,
		// but the enter message is sent again.
		if(useOnStay) OnTriggerEnter(other);
	}
	
	void OnTriggerEnter(Collider other)
	{
		// Contacts between two triggers are ignored when ignoreDoubleTriggers is set.
		if(collider.isTrigger && other.isTrigger && ignoreDoubleTriggers)
		{
			return;
		}
		if(bbArrayUtility<string>.CountValues(tags, other.tag) > 0)
		{
			if(colliders.Find(s=>s == other) == null) colliders.Add(other);
			if(triggeredObject != null && triggerEnterMessage != string.Empty)
				triggeredObject.SendMessage(triggerEnterMessage, other.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	void OnTriggerExit(Collider other)
	{
		if(bbArrayUtility<string>.CountValues(tags, other.tag) > 0)
		{
			colliders.RemoveAll(s=>s == other);
			if(triggeredObject != null && triggerExitMessage != string.Empty)
				triggeredObject.SendMessage(triggerExitMessage, other.gameObject, SendMessageOptions.DontRequireReceiver);
		}
	}
	
	public void ResetColliders()
	{
		colliders.Clear();
	}
	
	public bool SendMessages(string message)
	{
		if(colliders == null) return false;
		bool didSendMessage = false;
		foreach(Collider c in colliders)
		{
			// A hit on raycastLayers means the line is blocked, so that collider gets no message.
			if(Physics.Linecast(c.transform.position, transform.position, (int)raycastLayers))
			{
				
			}
			else
			{
				Debug.DrawLine(c.transform.position, transform.position, Color.yellow, 1);
				c.SendMessage(message, SendMessageOptions.DontRequireReceiver);
				didSendMessage = true;
			}
		}
		return didSendMessage;
	}
	
	
	void Start()
	{
		// The list is created in Start, so the trigger handlers expect Start to have run.
		colliders = new List<Collider>();
	}
}
