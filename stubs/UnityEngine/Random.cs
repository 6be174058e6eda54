// Stand-in for the Unity engine: Random (over one System.Random).
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_Random = new System.Random();

		public static int seed { set { s_Random = new System.Random(value); } }
		/// <summary>
		/// Never 1 here; Unity's value can be exactly 1.
		/// </summary>
		public static float value { get { return (float)s_Random.NextDouble(); } }
		public static float Range(float min, float max) { return min + (float)s_Random.NextDouble() * (max - min); }
		public static int Range(int min, int max) { return max <= min ? min : s_Random.Next(min, max); }
	}
}
