/*
 * Holds blend shapes as named lists of per-vertex offsets, each tied to a vertex index, which Flex
 * scales by a weight and adds to base vertices; Clear removes every shape.
 */
using UnityEngine;

public class FlexData : ScriptableObject
{		
	[System.Serializable]
	public class FlexDelta 
	{
		public float x;
		public float y;
		public float z;
		public float d;	
		public int index;
		
		public FlexDelta(float argX, float argY, float argZ, int argIndex) {
			x = argX;
			y = argY;
			z = argZ;
			d = Mathf.Sqrt((argX * argX) + (argY * argY) + (argZ * argZ));
			index = argIndex;
		}
	}
	
	[System.Serializable]
	public class FlexShape
	{
		public string name;
		public FlexDelta[] deltas;
		
		public FlexShape(string argName) {
			name = argName;
		}
	}
	
	public FlexShape[] shapes;
	
	
	public void Clear()
	{
		shapes = null;
	}
}
