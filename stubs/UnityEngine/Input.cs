// Stand-in for the Unity engine: input (keys, mouse, buttons, axes, touches), set by the host.
using System.Collections.Generic;
using System.Linq;

namespace UnityEngine
{
	public sealed class Input
	{
		static readonly HashSet<KeyCode> hostKeys = new HashSet<KeyCode>(), keys = new HashSet<KeyCode>(), lastKeys = new HashSet<KeyCode>();
		static readonly HashSet<string> hostButtons = new HashSet<string>(), buttons = new HashSet<string>(), lastButtons = new HashSet<string>();
		static readonly Dictionary<string, float> hostAxes = new Dictionary<string, float>(), axes = new Dictionary<string, float>();
		static Touch[] touchList = new Touch[0];
		static bool wasReset;

		/// <summary>
		/// The host can set this here, while in Unity mousePosition is read-only.
		/// </summary>
		public static Vector3 mousePosition { get; set; }
		public static bool multiTouchEnabled { get; set; }
		public static Touch[] touches { get { return touchList; } set { touchList = value ?? new Touch[0]; } }
		public static int touchCount { get { return touchList.Length; } }

		/// <summary>
		/// Unity's Input has no such setters, while here the host sets keys, buttons and axes, and
		/// reads see them only after the next BeginFrame copies them.
		/// </summary>
		public static void SetKey(KeyCode key, bool down) { if (down) hostKeys.Add(key); else hostKeys.Remove(key); }
		public static void SetMouseButton(int button, bool down) { SetKey(KeyCode.Mouse0 + button, down); }
		public static void SetButton(string name, bool down) { if (down) hostButtons.Add(name); else hostButtons.Remove(name); }
		public static void SetAxis(string name, float value) { hostAxes[name] = value; }

		public static bool GetKey(KeyCode key) { return keys.Contains(key); }
		public static bool GetKeyDown(KeyCode key) { return keys.Contains(key) && !lastKeys.Contains(key); }
		internal static bool GetKeyUp(KeyCode key) { return !keys.Contains(key) && lastKeys.Contains(key); }
		public static bool GetMouseButton(int button) { return GetKey(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonDown(int button) { return GetKeyDown(KeyCode.Mouse0 + button); }
		public static bool GetMouseButtonUp(int button) { return GetKeyUp(KeyCode.Mouse0 + button); }
		/// <summary>
		/// An unknown button name reads false here, while Unity throws for a button that is not set
		/// up.
		/// </summary>
		public static bool GetButton(string name) { return buttons.Contains(name); }
		public static bool GetButtonDown(string name) { return buttons.Contains(name) && !lastButtons.Contains(name); }
		/// <summary>
		/// Values come back exactly as the host set them, with 0 for an unknown name, while Unity
		/// smooths keyboard axes and throws for an axis that is not set up.
		/// </summary>
		public static float GetAxis(string name) { float v; return axes.TryGetValue(name, out v) ? v : 0; }

		public static bool anyKey { get { return keys.Count > 0 || buttons.Count > 0; } }
		public static bool anyKeyDown { get { return keys.Any(k => !lastKeys.Contains(k)) || buttons.Any(b => !lastButtons.Contains(b)); } }

		// Everything reads released and zero for the rest of this frame; keys still held then give no Down next frame.
		public static void ResetInputAxes()
		{
			keys.Clear(); buttons.Clear(); axes.Clear();
			wasReset = true;
		}

		internal static void BeginFrame()
		{
			Copy(lastKeys, wasReset ? hostKeys : keys); Copy(keys, hostKeys);
			Copy(lastButtons, wasReset ? hostButtons : buttons); Copy(buttons, hostButtons);
			axes.Clear();
			foreach (var a in hostAxes) axes[a.Key] = a.Value;
			wasReset = false;
		}

		static void Copy<T>(HashSet<T> to, HashSet<T> from) { to.Clear(); to.UnionWith(from); }

		// Keyboard keys (not mouse buttons) pressed this frame, in KeyCode order.
		internal static List<KeyCode> KeysDown()
		{
			return keys.Where(k => k < KeyCode.Mouse0 && !lastKeys.Contains(k)).OrderBy(k => k).ToList();
		}

		internal static void Reset()
		{
			hostKeys.Clear(); keys.Clear(); lastKeys.Clear();
			hostButtons.Clear(); buttons.Clear(); lastButtons.Clear();
			hostAxes.Clear(); axes.Clear();
			touchList = new Touch[0];
			mousePosition = Vector3.zero;
			multiTouchEnabled = false;
			wasReset = false;
		}
	}

	public struct Touch
	{
		public Vector2 position { get; set; }
		public Vector2 deltaPosition { get; set; }
		public TouchPhase phase { get; set; }
	}

	public enum TouchPhase { Began, Moved, Stationary, Ended, Canceled }

	public enum KeyCode
	{
		None = 0, Backspace = 8, Tab = 9, Clear = 12, Return = 13, Pause = 19, Escape = 27, Space = 32,
		Exclaim, DoubleQuote, Hash, Dollar, Ampersand = 38, Quote, LeftParen, RightParen, Asterisk, Plus, Comma, Minus, Period, Slash,
		Alpha0, Alpha1, Alpha2, Alpha3, Alpha4, Alpha5, Alpha6, Alpha7, Alpha8, Alpha9,
		Colon, Semicolon, Less, Equals, Greater, Question, At,
		LeftBracket = 91, Backslash, RightBracket, Caret, Underscore, BackQuote,
		A, B, C, D, E, F, G, H, I, J, K, L, M, N, O, P, Q, R, S, T, U, V, W, X, Y, Z,
		Delete = 127,
		Keypad0 = 256, Keypad1, Keypad2, Keypad3, Keypad4, Keypad5, Keypad6, Keypad7, Keypad8, Keypad9,
		KeypadPeriod, KeypadDivide, KeypadMultiply, KeypadMinus, KeypadPlus, KeypadEnter, KeypadEquals,
		UpArrow, DownArrow, RightArrow, LeftArrow, Insert, Home, End, PageUp, PageDown,
		F1, F2, F3, F4, F5, F6, F7, F8, F9, F10, F11, F12, F13, F14, F15,
		Numlock = 300, CapsLock, ScrollLock, RightShift, LeftShift, RightControl, LeftControl, RightAlt, LeftAlt,
		RightApple, LeftApple, LeftWindows, RightWindows, AltGr, Help = 315, Print, SysReq, Break, Menu,
		Mouse0 = 323, Mouse1, Mouse2, Mouse3, Mouse4, Mouse5, Mouse6
	}
}
