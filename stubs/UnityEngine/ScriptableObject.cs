// Stand-in for the Unity engine: data object outside the scene (gets OnEnable when created).
namespace UnityEngine
{
	public class ScriptableObject : Object
	{
		public static T CreateInstance<T>() where T : ScriptableObject
		{
			var o = (T)New(typeof(T));
			Defaults(o);
			PlayerLoop.Call(o, "OnEnable");
			return o;
		}
	}
}
