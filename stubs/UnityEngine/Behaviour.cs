// Stand-in for the Unity engine: a component that can be enabled and disabled.
namespace UnityEngine
{
	public class Behaviour : Component
	{
		internal bool en = true;

		public bool enabled
		{
			get { return en; }
			set
			{
				if (en == value) return;
				en = value;
				PlayerLoop.Refresh(this);
			}
		}
	}
}
