/*
 * On Start, spawns a random variant of the named registry entry, copies this object's position,
 * rotation and scale onto it, optionally reparents it and gives it and all its children this
 * object's layer, then may remove this component or its object.
 */
using UnityEngine;

[AddComponentMenu("DorreFen Toolkit/Object Registry/Registered Object Spawner")]
public class RegisterObjectSpawner : MonoBehaviour
{					
	public enum Action
	{
		Add,
		AddAsSibling,
		AddAsChild
	}
	
	public enum PostAction
	{
		Nothing,
		RemoveObject,
		RemoveComponent
	}
	
	public string objectName = string.Empty;
	
	public Action action;
	
	public PostAction postAction;
	
	public bool propigateLayers;
	
	#region Methods
	
	void Start()
	{			
		if (objectName != string.Empty)
		{
			GameObject gameObject = ObjectRegistry.Spawn(objectName);
			
			if (gameObject != null)
			{
				gameObject.transform.position   = transform.position;
				gameObject.transform.rotation   = transform.rotation;
				gameObject.transform.localScale = transform.localScale;
		
				if (action == Action.AddAsChild) {
					gameObject.transform.parent = transform;
				} else if (action == Action.AddAsSibling) {
					gameObject.transform.parent = transform.parent;
				}

				if (propigateLayers)
				{
					Transform[] transforms = gameObject.GetComponentsInChildren<Transform>(true);
					
					foreach (Transform transform in transforms)
					{
						// The local gameObject and loop variable shadow the component's members,
						// so this. is needed to read the spawner's own layer.
						transform.gameObject.layer = this.gameObject.layer;
					}					
				}
			}
		}

		if (postAction == PostAction.RemoveComponent)
		{
			Destroy(this);
		}
		else if (postAction == PostAction.RemoveObject)
		{
			// The local gameObject is scoped to the block above, so here the name means this
			// spawner's own object.
			Destroy(gameObject);
		}
	}
	#endregion	
}
