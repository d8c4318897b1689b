// Stand-in for the Unity engine: position, rotation and scale in a parent-child hierarchy.
using System.Collections;
using System.Collections.Generic;

namespace UnityEngine
{
	/// <summary>
	/// Keeps local position, rotation and scale with a parent link and a child list; world values
	/// are composed up the parent chain on each read, so nothing is cached.
	/// </summary>
	public class Transform : Component, IEnumerable
	{
		internal Vector3 lp, ls = Vector3.one;
		internal Quaternion lr = Quaternion.identity;
		internal Transform par;
		internal readonly List<Transform> kids = new List<Transform>();

		internal Transform() { }

		public Vector3 localPosition { get { return lp; } set { lp = value; } }
		public Vector3 localScale { get { return ls; } set { ls = value; } }

		// Setting the parent keeps the world pose, as Unity does.
		public Transform parent
		{
			get { return par; }
			set
			{
				Vector3 p = position, s = lossyScale;
				Quaternion r = rotation;
				SetParent(value);
				position = p;
				rotation = r;
				ls = par is null ? s : Div(s, par.lossyScale);
			}
		}

		internal void SetParent(Transform t)
		{
			par?.kids.Remove(this);
			par = t;
			t?.kids.Add(this);
		}

		public Vector3 position
		{
			get { return par is null ? lp : par.TransformPoint(lp); }
			set { lp = par is null ? value : par.InverseTransformPoint(value); }
		}

		public Quaternion rotation
		{
			get { return par is null ? lr : par.rotation * lr; }
			set { lr = par is null ? value : Quaternion.Inverse(par.rotation) * value; }
		}

		public Vector3 eulerAngles { get { return rotation.eulerAngles; } set { rotation = Quaternion.Euler(value); } }
		internal Vector3 lossyScale { get { return par is null ? ls : Vector3.Scale(par.lossyScale, ls); } }
		public Vector3 forward { get { return rotation * Vector3.forward; } }
		public Vector3 right { get { return rotation * Vector3.right; } }
		public Vector3 up { get { return rotation * Vector3.up; } }

		public Vector3 TransformPoint(Vector3 position)
		{
			Vector3 v = lp + lr * Vector3.Scale(ls, position);
			return par is null ? v : par.TransformPoint(v);
		}

		public Vector3 InverseTransformPoint(Vector3 position)
		{
			Vector3 v = par is null ? position : par.InverseTransformPoint(position);
			return Div(Quaternion.Inverse(lr) * (v - lp), ls);
		}

		public Vector3 TransformDirection(Vector3 direction) { return rotation * direction; }
		public Vector3 InverseTransformDirection(Vector3 direction) { return Quaternion.Inverse(rotation) * direction; }

		static Vector3 Div(Vector3 v, Vector3 s)
		{
			return new Vector3(s.x == 0 ? 0 : v.x / s.x, s.y == 0 ? 0 : v.y / s.y, s.z == 0 ? 0 : v.z / s.z);
		}

		public Matrix4x4 localToWorldMatrix
		{
			get
			{
				Matrix4x4 m = Matrix4x4.identity;
				Vector3 o = position;
				for (int j = 0; j < 4; j++)
				{
					Vector3 c = j == 3 ? o : TransformPoint(new Vector3(j == 0 ? 1 : 0, j == 1 ? 1 : 0, j == 2 ? 1 : 0)) - o;
					m[0, j] = c.x;
					m[1, j] = c.y;
					m[2, j] = c.z;
				}
				return m;
			}
		}

		public void Translate(Vector3 translation, Space relativeTo = Space.Self)
		{
			position += relativeTo == Space.World ? translation : TransformDirection(translation);
		}

		public int GetChildCount() { return kids.Count; }
		public Transform GetChild(int index) { return kids[index]; }

		// A child by name, or a path of names separated by '/'.
		public Transform Find(string name)
		{
			Transform t = this;
			foreach (string part in name.Split('/'))
				if ((t = t.kids.Find(k => k.go.nm == part)) is null) return null;
			return t;
		}

		/// <summary>
		/// Enumerates a copy of the child list taken at the call, so reparenting during a foreach
		/// does not skip children as Unity's live enumeration can.
		/// </summary>
		public IEnumerator GetEnumerator() { return kids.ToArray().GetEnumerator(); }
	}
}
