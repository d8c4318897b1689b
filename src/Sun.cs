/*
 * Draws a ring of sun-beam quads whose lit fraction follows Energy, rebuilding the mesh whenever a
 * shape property gets a new value; Energy also sets the butterfly's alpha. Start seeds energy with
 * negative infinity so the first Energy assignment always rebuilds and plays no sound.
 */
using UnityEngine;
[RequireComponent (typeof(MeshRenderer))]
[RequireComponent (typeof(MeshFilter))]
public class Sun : MonoBehaviour {

	private static Sun instance;
	public static Sun Instance{
		get {
			if(instance == null){
				// Found lazily by a scene search; if no Sun exists it stays null, so each access
				// searches again.
				instance = (Sun)GameObject.FindObjectOfType(typeof(Sun));
			}
			return instance;
		}
	}
	private MeshFilter filter;
	public MeshFilter meshFilter{
		get {
			if(filter == null){
				filter = GetComponent<MeshFilter>();
			}
			return filter;
		}
	}
	[HideInInspector]
	public int spokes = 100;
	[HideInInspector]
	public float energy = 100;
	[HideInInspector]
	public float minRadius = 2.0f;
	[HideInInspector]
	public float maxRadius = 5.0f;
	[HideInInspector]
	public float width = 0.5f;
	[HideInInspector]
	public float maxWidth = 0.5f;
	[HideInInspector]
	public float stepMultiplier = 1.0f;
	
	public tk2dSprite butterfly;
	private Mesh mesh;
	private AudioSource source;
	public float Energy{
		get {return energy;}
		set{
			if(energy != value){
				if(source != null){
					Destroy(source.gameObject);
				}
				if(energy != float.NegativeInfinity){
					if(energy>value){
						source = SoundRegistry.PlayOneShot("Sun Disappear",1.0f);
					} else if (energy<value){
						source = SoundRegistry.PlayOneShot("Sun Appear",1.0f);
					}
				}
				// The comparison uses the unclamped value, so setting 2 when energy is already 1
				// still plays the appear sound and rebuilds.
				energy = Mathf.Clamp01(value);
				butterfly.color = new Color(1,1,1,energy);
				BuildMesh();
			}
		}
	}
	public int Spokes{
		get{return spokes;}
		set{
			if(spokes != value){
				spokes = value;
				BuildMesh();
			}
		}
	}
	public float MaxRadius{
		get{return maxRadius;}
		set{
			if(maxRadius != value){
				maxRadius = value;
				BuildMesh();
			}
		}
	}
	public float MinRadius{
		get{return minRadius;}
		set{
			if(minRadius != value){
				minRadius = value;
				BuildMesh();
			}
		}
	}
	public float Width{
		get{return width;}
		set{
			if(width != value){
				width = value;
				BuildMesh();
			}
		}
	}
	public float MaxWidth{
		get{return maxWidth;}
		set{
			if(maxWidth != value){
				maxWidth = value;
				BuildMesh();
			}
		}
	}
	public float StepMultiplier{
		get{return stepMultiplier;}
		set{
			if(stepMultiplier != value){
				stepMultiplier = value;
				BuildMesh();
			}
		}
	}
	private void BuildMesh(){
		if(mesh == null){
			mesh = new Mesh();
		}
		mesh.name = "SunBeams";
		// Each spoke is one quad: four vertices and two triangles.
		int vectorCount = spokes*4;
		int triangleCount = spokes*2;
		Vector3[] vertices = new Vector3[vectorCount];
		Vector2[] uvs = new Vector2[vectorCount];
		Color[] colors = new Color[vectorCount];
		int[] trianglesVectors = new int[triangleCount*3];
		// With stepMultiplier 1, step is half the angle between spoke centres at 2*i*step, so
		// spokes span a full circle; width 1 makes adjacent beams touch.
		float step = Mathf.PI/(spokes)*stepMultiplier;
		Vector3 innerLeft;
		Vector3 outerLeft;
		Vector3 innerRight;
		Vector3 outerRight;
		// Example: energy 0.45 with 10 spokes gives filled 4.5, so spokes 0 to 3 are full, spoke 4
		// gets multiplier 0.5, and the rest collapse to zero length at minRadius.
		float filled = energy*spokes;
		float multiplier;
		int whole = Mathf.FloorToInt(filled);
		for(int i = 0;i<spokes;i++){
			if(whole >i){
				multiplier = 1.0f;
			} else if (whole <i) {
				multiplier = 0.0f;
			} else{
				multiplier = Mathf.Clamp01(filled-whole);
			}
			innerLeft.x = Mathf.Sin(i*2*step-step*width);
			innerLeft.y = Mathf.Cos(i*2*step-step*width);
			innerLeft.z = 0.0f;
			innerRight.x = Mathf.Sin(i*2*step+step*width);
			innerRight.y = Mathf.Cos(i*2*step+step*width);
			innerRight.z = 0.0f;
			// The outer edge widens from width toward maxWidth, and its radius grows from
			// minRadius toward maxRadius, as the spoke's multiplier goes from 0 to 1.
			outerLeft.x = Mathf.Sin(i*2*step-step*Mathf.Lerp(width,maxWidth,multiplier));
			outerLeft.y = Mathf.Cos(i*2*step-step*Mathf.Lerp(width,maxWidth,multiplier));
			outerLeft.z = 0.0f;
			outerRight.x = Mathf.Sin(i*2*step+step*Mathf.Lerp(width,maxWidth,multiplier));
			outerRight.y = Mathf.Cos(i*2*step+step*Mathf.Lerp(width,maxWidth,multiplier));
			outerRight.z = 0.0f;
			vertices[i*4] = innerLeft*minRadius;
			vertices[i*4+1] = outerLeft*Mathf.Lerp(minRadius,maxRadius,multiplier);
			vertices[i*4+2] = innerRight*minRadius;
			vertices[i*4+3] = outerRight*Mathf.Lerp(minRadius,maxRadius,multiplier);
			// Inner vertices are opaque and outer ones transparent, so beams fade outward.
			colors[i*4] = Color.white;
			colors[i*4+1] = new Color(1,1,1,0);
			colors[i*4+2] = Color.white;
			colors[i*4+3] = new Color(1,1,1,0);
			uvs[i*4] = Vector2.up;
			uvs[i*4+1] = Vector2.zero;
			uvs[i*4+3] = Vector2.right;
			uvs[i*4+2] = Vector2.one;
		}
		for(int i = 0;i<spokes;i++){
			// Triangles (inner-left, outer-left, inner-right) and (inner-right, outer-left,
			// outer-right) cover each quad.
			trianglesVectors[i*6] = i*4;
			trianglesVectors[i*6+1] = i*4+1;
			trianglesVectors[i*6+2] = i*4+2;
			trianglesVectors[i*6+3] = i*4+2;
			trianglesVectors[i*6+4] = i*4+1;
			trianglesVectors[i*6+5] = i*4+3;
		}
		// Clearing first keeps old triangles from referencing indices past a smaller new vertex
		// array.
		mesh.Clear();
		mesh.vertices = vertices;
		mesh.uv = uvs;
		mesh.colors = colors;
		mesh.triangles = trianglesVectors;				
		mesh.RecalculateBounds();
		mesh.RecalculateNormals();
		meshFilter.sharedMesh = mesh;
	}
	// Use this for initialization
	void Start () {
		energy = float.NegativeInfinity;
		Energy = Zennevo.Instance.NormalizedEnergy;
	}
	
}
