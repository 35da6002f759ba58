// Stand-in for UnityEngine.Random: the engine's shared random generator (seed settable for repeatable runs).
namespace UnityEngine
{
	public static class Random
	{
		static System.Random generator = new System.Random();
		static int currentSeed;

		public static int seed
		{
			get { return currentSeed; }
			// Sequences differ from Unity's for the same seed.
			set { currentSeed = value; generator = new System.Random(value); }
		}

		// float range: both ends included
		public static float Range(float min, float max)
		{
			return min + (max - min) * value;
		}

		// int range: max excluded (min returned when the range is empty)
		public static int Range(int min, int max)
		{
			if (min == max) return min;
			if (max > min) return generator.Next(min, max);
			return generator.Next(max + 1, min + 1);
		}

		public static float value
		{
			get { return (float)(generator.Next(0, 16777217) / 16777216.0); }
		}
	}
}
