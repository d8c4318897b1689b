// Stand-in for the Unity engine: seeded pseudo-random numbers (xorshift128).
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int seedValue;
		static uint s0, s1, s2, s3;

		static Random() { seed = Environment.TickCount; }

		public static int seed
		{
			get { return seedValue; }
			set
			{
				seedValue = value;
				s0 = (uint)value;
				s1 = s0 * 1812433253u + 1;
				s2 = s1 * 1812433253u + 1;
				s3 = s2 * 1812433253u + 1;
			}
		}

		static uint Next()
		{
			uint t = s0 ^ (s0 << 11);
			s0 = s1; s1 = s2; s2 = s3;
			s3 = s3 ^ (s3 >> 19) ^ t ^ (t >> 8);
			return s3;
		}

		// 0 to 1, both included.
		public static float value { get { return (Next() & 0x7FFFFF) / 8388607f; } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// min included, max excluded (min when they are equal).
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			uint n = (uint)((long)max - min > 0 ? (long)max - min : (long)min - max);
			return min < max ? (int)(min + Next() % n) : (int)(min - Next() % n);
		}
	}
}
