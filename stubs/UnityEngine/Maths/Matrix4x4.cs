// Stand-in for UnityEngine.Matrix4x4 (Unity engine): column-vector 4x4 matrices (mRowColumn fields), TRS
// composition, inverse and point/vector transforms.
using System;
using System.Globalization;

namespace UnityEngine
{
	public struct Matrix4x4 : IEquatable<Matrix4x4>
	{
		public float m00, m10, m20, m30;
		public float m01, m11, m21, m31;
		public float m02, m12, m22, m32;
		public float m03, m13, m23, m33;

		// Element access by column-major index (row + column * 4), for the loops below.
		float Get(int index)
		{
			// Unity exposes this lookup as the public indexers this[index] and this[row, column];
			// here it is private, so code outside the struct can reach elements only through the
			// named fields and GetColumn.
			switch (index)
			{
				case 0: return m00;
				case 1: return m10;
				case 2: return m20;
				case 3: return m30;
				case 4: return m01;
				case 5: return m11;
				case 6: return m21;
				case 7: return m31;
				case 8: return m02;
				case 9: return m12;
				case 10: return m22;
				case 11: return m32;
				case 12: return m03;
				case 13: return m13;
				case 14: return m23;
				case 15: return m33;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}

		void Set(int index, float value)
		{
			switch (index)
			{
				case 0: m00 = value; break;
				case 1: m10 = value; break;
				case 2: m20 = value; break;
				case 3: m30 = value; break;
				case 4: m01 = value; break;
				case 5: m11 = value; break;
				case 6: m21 = value; break;
				case 7: m31 = value; break;
				case 8: m02 = value; break;
				case 9: m12 = value; break;
				case 10: m22 = value; break;
				case 11: m32 = value; break;
				case 12: m03 = value; break;
				case 13: m13 = value; break;
				case 14: m23 = value; break;
				case 15: m33 = value; break;
				default: throw new IndexOutOfRangeException("Invalid matrix index!");
			}
		}

		float Get(int row, int column) => Get(row + column * 4);
		void Set(int row, int column, float value) => Set(row + column * 4, value);

		public static Matrix4x4 identity
		{
			get
			{
				var m = new Matrix4x4();
				m.m00 = m.m11 = m.m22 = m.m33 = 1f;
				return m;
			}
		}

		public Vector4 GetColumn(int i) => new Vector4(Get(0, i), Get(1, i), Get(2, i), Get(3, i));

		// Translation * Rotation * Scale.
		public static Matrix4x4 TRS(Vector3 pos, Quaternion q, Vector3 s)
		{
			float xx = q.x * q.x, yy = q.y * q.y, zz = q.z * q.z;
			float xy = q.x * q.y, xz = q.x * q.z, yz = q.y * q.z;
			float wx = q.w * q.x, wy = q.w * q.y, wz = q.w * q.z;
			var m = new Matrix4x4();
			m.m00 = (1f - 2f * (yy + zz)) * s.x;
			m.m10 = 2f * (xy + wz) * s.x;
			m.m20 = 2f * (xz - wy) * s.x;
			m.m01 = 2f * (xy - wz) * s.y;
			m.m11 = (1f - 2f * (xx + zz)) * s.y;
			m.m21 = 2f * (yz + wx) * s.y;
			m.m02 = 2f * (xz + wy) * s.z;
			m.m12 = 2f * (yz - wx) * s.z;
			m.m22 = (1f - 2f * (xx + yy)) * s.z;
			m.m03 = pos.x;
			m.m13 = pos.y;
			m.m23 = pos.z;
			m.m33 = 1f;
			return m;
		}

		// The inverse by cofactors; a singular matrix gives the zero matrix.
		public Matrix4x4 inverse
		{
			// Only this property form exists here; Unity also offers the static Matrix4x4.Inverse,
			// plus the transpose and determinant properties.
			get
			{
				var a = new double[16];
				for (int i = 0; i < 16; i++)
					a[i] = Get(i % 4, i / 4);
				// a[r + 4c] = m[r, c]
				double A(int r, int c) => a[r + 4 * c];
				var inv = new double[16];
				for (int r = 0; r < 4; r++)
				{
					for (int c = 0; c < 4; c++)
					{
						// cofactor of element (c, r) goes to inv(r, c)
						double minor = Minor3(A, c, r);
						double sign = ((r + c) & 1) == 0 ? 1.0 : -1.0;
						inv[r + 4 * c] = sign * minor;
					}
				}
				double det = 0;
				for (int c = 0; c < 4; c++)
					det += A(0, c) * inv[c + 4 * 0];
				var m = new Matrix4x4();
				if (Math.Abs(det) < 1e-30)
					return m;
				for (int i = 0; i < 16; i++)
					m.Set(i % 4, i / 4, (float)(inv[i] / det));
				return m;
			}
		}

		// Determinant of the 3x3 matrix left after removing row skipR and column skipC.
		static double Minor3(Func<int, int, double> a, int skipR, int skipC)
		{
			var rows = new int[3];
			var cols = new int[3];
			for (int i = 0, n = 0; i < 4; i++)
				if (i != skipR)
					rows[n++] = i;
			for (int i = 0, n = 0; i < 4; i++)
				if (i != skipC)
					cols[n++] = i;
			double M(int r, int c) => a(rows[r], cols[c]);
			return M(0, 0) * (M(1, 1) * M(2, 2) - M(1, 2) * M(2, 1))
				- M(0, 1) * (M(1, 0) * M(2, 2) - M(1, 2) * M(2, 0))
				+ M(0, 2) * (M(1, 0) * M(2, 1) - M(1, 1) * M(2, 0));
		}

		// Full projective transform of a point (divides by w).
		public Vector3 MultiplyPoint(Vector3 p)
		{
			float x = m00 * p.x + m01 * p.y + m02 * p.z + m03;
			float y = m10 * p.x + m11 * p.y + m12 * p.z + m13;
			float z = m20 * p.x + m21 * p.y + m22 * p.z + m23;
			float w = m30 * p.x + m31 * p.y + m32 * p.z + m33;
			w = 1f / w;
			return new Vector3(x * w, y * w, z * w);
		}

		// Affine transform of a point (the bottom row is ignored).
		public Vector3 MultiplyPoint3x4(Vector3 p)
			=> new Vector3(
				m00 * p.x + m01 * p.y + m02 * p.z + m03,
				m10 * p.x + m11 * p.y + m12 * p.z + m13,
				m20 * p.x + m21 * p.y + m22 * p.z + m23);

		// A direction: rotation and scale only.
		public Vector3 MultiplyVector(Vector3 v)
			=> new Vector3(
				m00 * v.x + m01 * v.y + m02 * v.z,
				m10 * v.x + m11 * v.y + m12 * v.z,
				m20 * v.x + m21 * v.y + m22 * v.z);

		public static Matrix4x4 operator *(Matrix4x4 a, Matrix4x4 b)
		{
			var r = new Matrix4x4();
			for (int i = 0; i < 4; i++)
				for (int j = 0; j < 4; j++)
					r.Set(i, j, a.Get(i, 0) * b.Get(0, j) + a.Get(i, 1) * b.Get(1, j) + a.Get(i, 2) * b.Get(2, j) + a.Get(i, 3) * b.Get(3, j));
			return r;
		}

		public static Vector4 operator *(Matrix4x4 m, Vector4 v)
			=> new Vector4(
				m.m00 * v.x + m.m01 * v.y + m.m02 * v.z + m.m03 * v.w,
				m.m10 * v.x + m.m11 * v.y + m.m12 * v.z + m.m13 * v.w,
				m.m20 * v.x + m.m21 * v.y + m.m22 * v.z + m.m23 * v.w,
				m.m30 * v.x + m.m31 * v.y + m.m32 * v.z + m.m33 * v.w);

		/// <summary>
		/// Unity's Matrix4x4 also defines == and !=, which compare the columns as Vector4 values;
		/// this stub offers only Equals, which compares all sixteen floats exactly.
		/// </summary>
		public bool Equals(Matrix4x4 other)
		{
			for (int i = 0; i < 16; i++)
				if (!Get(i).Equals(other.Get(i)))
					return false;
			return true;
		}

		public override bool Equals(object other) => other is Matrix4x4 m && Equals(m);

		public override int GetHashCode()
			=> GetColumn(0).GetHashCode() ^ (GetColumn(1).GetHashCode() << 2) ^ (GetColumn(2).GetHashCode() >> 2) ^ (GetColumn(3).GetHashCode() >> 1);

		public override string ToString()
		{
			var sb = new System.Text.StringBuilder();
			for (int r = 0; r < 4; r++)
				sb.AppendFormat(CultureInfo.InvariantCulture, "{0:F5}\t{1:F5}\t{2:F5}\t{3:F5}\n", Get(r, 0), Get(r, 1), Get(r, 2), Get(r, 3));
			return sb.ToString();
		}
	}
}
