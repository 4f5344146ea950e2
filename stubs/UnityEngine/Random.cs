// Stands in for the Unity engine: UnityEngine.Random, the engine's seedable random numbers.
using System;

namespace UnityEngine
{
	public static class Random
	{
		static int sSeed = Environment.TickCount;
		static System.Random sRand = new System.Random(sSeed);

		public static int seed {
			get { return sSeed; }
			set { sSeed = value; sRand = new System.Random(value); }
		}

		// 0 to 1, both ends included.
		public static float value { get { return (float)(sRand.Next(0x1000001) / (double)0x1000000); } }

		public static float Range(float min, float max) { return min + (max - min) * value; }

		// max is left out; an empty range gives min.
		public static int Range(int min, int max) { return max > min ? sRand.Next(min, max) : min; }

		public static Vector2 insideUnitCircle {
			get {
				double a = sRand.NextDouble() * Math.PI * 2.0;
				double r = Math.Sqrt(sRand.NextDouble());
				return new Vector2((float)(Math.Cos(a) * r), (float)(Math.Sin(a) * r));
			}
		}

		public static Vector3 insideUnitSphere {
			get {
				Vector3 v;
				do {
					v = new Vector3(Range(-1f, 1f), Range(-1f, 1f), Range(-1f, 1f));
				} while (v.sqrMagnitude > 1f);
				return v;
			}
		}
	}
}
