using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A clickable item with a collider under a GUI camera. Once a frame TestAll casts the mouse
/// through each item's camera and, when the left button is released, calls the clickAction of the
/// nearest item hit. Every item's Update calls it, so menus work without a player.
/// </summary>
public class GuiItem : MonoBehaviour {
	public delegate void ActionFunc(GuiItem clickedItem);

	[System.NonSerialized]
	public ActionFunc clickAction;

	public tk2dSprite icon;

	static List<GuiItem> items = new List<GuiItem>();
	static int testedFrame = -1;
	static bool overItem;

	public void SetIconSprite(string spriteName) {
		if (icon != null)
			icon.SetSprite(spriteName);
	}

	public static bool TestAll() {
		// Later calls in the same frame give the first call's answer.
		if (testedFrame == Time.frameCount)
			return overItem;
		testedFrame = Time.frameCount;
		GuiItem nearest = null;
		float distance = float.PositiveInfinity;
		foreach (GuiItem item in items) {
			Camera guiCamera = item == null ? null : item.GuiCamera();
			if (guiCamera == null || item.collider == null || !item.collider.enabled)
				continue;
			Ray ray = guiCamera.ScreenPointToRay(Input.mousePosition);
			RaycastHit hit;
			if (item.collider.Raycast(ray, out hit, distance)) {
				nearest = item;
				distance = (hit.point - ray.origin).magnitude;
			}
		}
		overItem = nearest != null;
		if (overItem && Input.GetMouseButtonUp(0) && nearest.clickAction != null)
			nearest.clickAction(nearest);
		return overItem;
	}

	// The nearest camera up the hierarchy.
	Camera GuiCamera() {
		for (Transform t = transform; t != null; t = t.parent) {
			if (t.camera != null)
				return t.camera;
		}
		return null;
	}

	void OnEnable() {
		items.Add(this);
	}

	void OnDisable() {
		items.Remove(this);
	}

	void Update() {
		TestAll();
	}
}
