/*
 * Blends named shape offsets into a private copy of this object's mesh each frame. Awake copies
 * the skinned or filtered mesh, keeps its starting vertices, and calls Validate to give one
 * FlexValue weight per shape in flexData. Update then rebuilds the vertices from that base, adding
 * each shape's deltas scaled by its weight. The component turns itself off when its renderer
 * leaves every camera's view and back on when it is seen again, so the rebuild stops while
 * offscreen.
 */
using UnityEngine;

[AddComponentMenu("Rigging/Flex")]
public class Flex : MonoBehaviour {
	
	[System.Serializable]
	public class FlexValue
	{
		[SerializeField]
		private float _currentValue;
		public float minValue;
		public float maxValue = 1;
		
		public FlexValue()
		{
			minValue = 0;
			maxValue = 1;
		}

		public float currentValue
		{
			get
			{
				return _currentValue;
			}
			set
			{
				// Every write is clamped, so writing 1.5 with the default 0 to 1 range stores 1.
				_currentValue = Mathf.Clamp(value, minValue, maxValue);
			}
		}
	}
	
	public FlexData flexData;
	public FlexValue[] values;
	
	public bool demo = true;
	
	private Vector3[] baseVertices;
	private Vector3[] vertices;
	
	private Mesh mesh;
	
	void Awake()
	{
		SkinnedMeshRenderer skin = GetComponent<SkinnedMeshRenderer>();
		
		if (skin != null)
		{
			// A copy is edited instead of the shared asset, so other users of that mesh keep their
			// shape.
			mesh = (Mesh)GameObject.Instantiate(skin.sharedMesh);
			mesh.name = "ShapeKey-" + mesh.name;
			skin.sharedMesh = mesh;
		}
		else
		{
			MeshFilter meshFilter = GetComponent<MeshFilter>();
			
			if (meshFilter != null)
			{
				mesh = meshFilter.mesh = (Mesh)GameObject.Instantiate(meshFilter.sharedMesh);
			}
			else
			{
				enabled = false;
				return;
			}
		}
		
		// mesh.vertices returns a new array on each call, so the working array and the base array
		// are separate.
		vertices = mesh.vertices;
		baseVertices = mesh.vertices;
		
		Validate();
	}
	
	void OnBecameInvisible()
	{
		enabled = false;
	}
	
	void OnBecameVisible()
	{
		enabled = true;
	}
	
	void OnGUI()
	{
		if (demo)
		{
			GUILayout.BeginVertical("box", GUILayout.Width(100));
			
			for (int i = 0; i < values.Length; i++)
			{
				GUILayout.BeginHorizontal();
				GUILayout.Label(flexData.shapes[i].name, GUILayout.Width(100));
				values[i].currentValue = GUILayout.HorizontalSlider(values[i].currentValue, 0, 1, GUILayout.Width(100));
				GUILayout.EndHorizontal();
			}
			
			GUILayout.EndVertical();
		}
	}
	
	void Update()
	{
		if (Input.GetKeyDown(KeyCode.F2))
		{
			demo = !demo;
		}
			
		UpdateShapes();
	}
	
	void UpdateShapes()
	{
		// Reset
		for (int j = 0; j < vertices.Length; j ++)
		{
			// Without this reset the deltas would be added again on top of last frame's result.
			vertices[j] = baseVertices[j];
		}
		
		for (int i = 0; i < values.Length; i ++)
		{			
			if (values[i].currentValue != 0)
			{
				foreach (FlexData.FlexDelta delta in flexData.shapes[i].deltas)
				{
					vertices[delta.index].x += delta.x * values[i].currentValue;
					vertices[delta.index].y += delta.y * values[i].currentValue;
					vertices[delta.index].z += delta.z * values[i].currentValue;
				}
			}
		}
		
		mesh.vertices = vertices;
	}
	
	public void Validate()
	{		
		if (values != null && flexData != null && flexData.shapes != null && values.Length == flexData.shapes.Length)
		{
			return;
		}
		
		if (flexData == null || flexData.shapes == null)
		{
			return;
		}
		
		values = bbArrayUtility<FlexValue>.Resized(values, flexData.shapes.Length);
		
		for (int i = 0; i < values.Length; i ++)
		{
			if (values[i] == null)
			{
				values[i] = new FlexValue();
			}
		}
	}
}
