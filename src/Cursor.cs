using UnityEngine;

/// <summary>
/// Shows or hides the system mouse cursor.
/// </summary>
public class Cursor {
	public static bool showCursor {
		get { return Screen.showCursor; }
		set { Screen.showCursor = value; }
	}
}
