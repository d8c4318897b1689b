/*
 * Tags a pooled copy: records when it was last enabled and returns it to its prototype's container
 * on recycle.
 */
using System;
using UnityEngine;

public class ObjectFactoryInstance : MonoBehaviour {

	[NonSerialized]
	public float age;
	[NonSerialized]
	public ObjectFactory.ObjectFactoryPrototype prototype;

	void OnEnable() {
		age = Time.time;
	}

	void OnRecycle() {
		if(prototype != null) transform.parent = prototype.container;
	}
} // ObjectFactoryInstance
