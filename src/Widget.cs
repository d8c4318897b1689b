using UnityEngine;

/// <summary>
/// A GUI element drawn by its renderer; colour tints the renderer's material.
/// </summary>
public class Widget : MonoBehaviour {
	public Color colour {
		get { return renderer.material.color; }
		set { renderer.material.color = value; }
	}
}
