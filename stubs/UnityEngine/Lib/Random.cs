// Stand-in for Unity's Random (engine stand-in): one seedable generator, so runs repeat exactly.
namespace UnityEngine
{
	public static class Random
	{
		private static System.Random s_rng = new System.Random(0);

		public static void InitState(int seed) { s_rng = new System.Random(seed); }

		// Max exclusive; equal bounds give min; reversed bounds give a value in (max, min].
		public static int Range(int min, int max)
		{
			if (min == max) {
				return min;
			}
			return min < max ? s_rng.Next(min, max) : min - s_rng.Next(0, min - max);
		}
	}
}
