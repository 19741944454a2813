// Stand-in for NGUI (helpers): NGUITools.RandomRange and Localization.language.
using UnityEngine;

public static class NGUITools
{
	// A random integer from min to max, both included.
	public static int RandomRange(int min, int max)
	{
		if (min >= max)
		{
			return min;
		}
		return Random.Range(min, max + 1);
	}
}

public static class Localization
{
	public static string language { get; set; }
}
