/*
 * Returns the calling method as "Type.Method", read from the stack frame one level up.
 */
using UnityEngine;
using System.Diagnostics;

public class bbDebugUtility {
	public bbDebugUtility() {
	}

	public static string GetCurrentMethodName()  {
		var stackFrame = new StackFrame( 1, true );
		return stackFrame.GetMethod().ReflectedType.Name + "." + stackFrame.GetMethod().Name;
	}
}
