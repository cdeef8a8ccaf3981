// Stand-in for Unity's Random, on System.Random.
namespace UnityEngine
{
	public static class Random
	{
		static System.Random random = new System.Random();
		static int currentSeed;

		public static int seed
		{
			get { return currentSeed; }
			set { currentSeed = value; random = new System.Random(value); }
		}

		public static float value { get { return (float)random.NextDouble(); } }
		/// <summary>
		/// NextDouble is below 1, so max is never returned; Unity's float Range includes max.
		/// </summary>
		public static float Range(float min, float max) { return min + (float)random.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max > min ? random.Next(min, max) : min; }
	}
}
