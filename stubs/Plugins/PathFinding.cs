// Replacement for the path-finding plug-in (terrains, path manager, navigation and steering agents), written for this project.
using UnityEngine;

public abstract class PathTerrainComponent : MonoBehaviour { }
public class PathGridComponent : PathTerrainComponent { }
public class PathNexusComponent : PathTerrainComponent { }

public class PathManagerComponent : MonoBehaviour
{
	public PathTerrainComponent m_pathTerrainComponent;
}

public class PathAgentComponent : MonoBehaviour
{
	public PathManagerComponent m_pathManager;

	public PathManagerComponent PathManager
	{
		get { return m_pathManager; }
		set { m_pathManager = value; }
	}
}

// Drives its object straight at the goal each fixed step; only an enabled steering agent moves.
public abstract class PathSteeringAgentBase : MonoBehaviour
{
	public float m_maxSpeed = 1;

	bool active;
	GameObject goalObject;
	Vector3 goal;

	internal void Seek(GameObject target, Vector3 position)
	{
		active = true;
		goalObject = target;
		goal = position;
	}

	internal void Stop()
	{
		if (!active)
			return;
		active = false;
		goalObject = null;
		Rigidbody body = Body;
		if (body != null)
			body.velocity = Vector3.zero;
	}

	Rigidbody Body
	{
		get
		{
			Rigidbody body = GetComponent<Rigidbody>();
			return body != null && !body.isKinematic ? body : null;
		}
	}

	protected void OnDisable()
	{
		Stop();
	}

	protected void FixedUpdate()
	{
		if (!active)
			return;
		if (goalObject)
			goal = goalObject.transform.position;
		Vector3 position = transform.position;
		float distance = Vector3.Distance(position, goal);
		float step = m_maxSpeed * Time.deltaTime;
		Rigidbody body = Body;
		if (distance <= 0.01f || distance <= step)
		{
			transform.position = goal;
			Stop();
			SendMessageUpwards("OnNavigationRequestSucceeded", SendMessageOptions.DontRequireReceiver);
		}
		else if (body != null)
			body.velocity = (goal - position) / distance * m_maxSpeed;
		else
			transform.position = position + (goal - position) / distance * step;
	}
}

// Takes a goal and hands it to the steering agent of its kind on the same object. A request with no
// path manager to plan on (a PathAgentComponent on the object or an ancestor) or no steering agent
// returns false; the failure message follows in this agent's next Update, as a planner would report it.
public abstract class PathNavigationAgentBase<TSteering> : MonoBehaviour where TSteering : PathSteeringAgentBase
{
	public bool m_usePathSmoothing = true;

	bool failed;

	public bool MoveToPosition(Vector3 targetPosition, float replanInterval)
	{
		return Request(null, targetPosition);
	}

	public bool MoveToGameObject(GameObject target, float replanInterval)
	{
		return Request(target, target.transform.position);
	}

	public void CancelActiveRequest()
	{
		failed = false;
		TSteering steering = GetComponent<TSteering>();
		if (steering != null)
			steering.Stop();
	}

	bool Request(GameObject target, Vector3 position)
	{
		CancelActiveRequest();
		TSteering steering = GetComponent<TSteering>();
		for (Transform t = transform; t != null && steering != null; t = t.parent)
		{
			PathAgentComponent agent = t.GetComponent<PathAgentComponent>();
			if (agent != null && agent.PathManager != null)
			{
				steering.Seek(target, position);
				return true;
			}
		}
		failed = true;
		return false;
	}

	protected void Update()
	{
		if (!failed)
			return;
		failed = false;
		SendMessageUpwards("OnNavigationRequestFailed", SendMessageOptions.DontRequireReceiver);
	}
}

public class NavigationAgentComponent : PathNavigationAgentBase<SteeringAgentComponent> { }
public class SteeringAgentComponent : PathSteeringAgentBase { }
public class PathNexusNavigationAgent : PathNavigationAgentBase<PathNexusSteeringAgent> { }
public class PathNexusSteeringAgent : PathSteeringAgentBase { }
