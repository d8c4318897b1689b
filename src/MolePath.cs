/*
 * Holds several motion paths as arrays of points in the object's local space and selects one with
 * currentPath. Point edits rebuild the selected array and write it back through the CurrentPath
 * setter; gizmos draw the path in place.
 */
using UnityEngine;

public class MolePath : MonoBehaviour {
	[System.Serializable]
	public class MotionPath {
		public Vector3[] points;
	}

	public MotionPath[] paths;
	
	[HideInInspector]
	public int currentPath = 0;
	
	public Vector3[] CurrentPath {
		get {
			// The clamp is written back into currentPath. For example, 5 with three paths becomes
			// 2.
			currentPath = Mathf.Clamp(currentPath, 0, paths.Length-1);
			if (currentPath < paths.Length) {
				return paths[currentPath].points;
			} else {
				return null;
			}
		}
		set {
			paths[currentPath].points = value;
		}
	}
	
	/// <summary>
	/// Converts every point through the transform, so the path moves with the object; unlike
	/// CurrentPath, this doesn't clamp currentPath.
	/// </summary>
	public Vector3[] CurrentWorldPath {
		get {
			Vector3[] worldpath = new Vector3[paths[currentPath].points.Length];
			for (int i=0; i<worldpath.Length; i++) {
				worldpath[i] = transform.TransformPoint(paths[currentPath].points[i]);
			}
			return worldpath;
		}
	}
	
	public void AddPoint(Vector3 vector) {
		// Each edit builds a new array and assigns it back rather than changing the array in
		// place.
		CurrentPath = bbArrayUtility<Vector3>.Appended(CurrentPath, vector);
	}
	
	public void InsertPoint(Vector3 vector, int index) {
		CurrentPath = bbArrayUtility<Vector3>.Inserted(CurrentPath, index, vector);
	}
	
	public void RemovePoint(int index) {
		CurrentPath = bbArrayUtility<Vector3>.Deleted(CurrentPath, index, 1);
	}
	
	void OnDrawGizmos() {
		// Local points are drawn under the object's transform, and a small sphere marks the first
		// point.
		Gizmos.matrix = transform.localToWorldMatrix;
		iTween.DrawLineGizmos(paths[currentPath].points);
		Gizmos.DrawSphere(CurrentPath[0], 0.05f);
	}

	// Use this for initialization
	void Start () {	}
	
	// Update is called once per frame
	void Update () {	}
}
