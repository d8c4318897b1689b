// Stand-in for the Unity engine: 4x4 matrix (column vectors, elements stored column by column).
using System.Runtime.CompilerServices;

namespace UnityEngine
{
	public struct Matrix4x4
	{
		public float m00, m10, m20, m30, m01, m11, m21, m31, m02, m12, m22, m32, m03, m13, m23, m33;

		public float this[int row, int column]
		{
			get { return Unsafe.Add(ref m00, Index(row, column)); }
			set { Unsafe.Add(ref m00, Index(row, column)) = value; }
		}

		static int Index(int row, int column)
		{
			if ((uint)row > 3 || (uint)column > 3) throw new System.IndexOutOfRangeException();
			return row + column * 4;
		}

		public static Matrix4x4 identity { get { Matrix4x4 m = new Matrix4x4(); m.m00 = m.m11 = m.m22 = m.m33 = 1; return m; } }
	}
}
