using UnityEngine;

public static class Utils
{
	/// <summary>
	/// -1, 0 or 1; a centred stick (0) gives 0, so it moves nothing.
	/// </summary>
	public static int Sign(float value)
	{
		if (value > 0)
			return 1;
		if (value < 0)
			return -1;
		return 0;
	}

	/// <summary>
	/// True when the two points are within tolerance of each other on every axis.
	/// </summary>
	public static bool ApproximatelyVector(Vector3 a, Vector3 b, float tolerance)
	{
		return Mathf.Abs(a.x - b.x) <= tolerance && Mathf.Abs(a.y - b.y) <= tolerance && Mathf.Abs(a.z - b.z) <= tolerance;
	}
}
