using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// A smooth path through this object's child transforms, in order: one cubic segment between
/// each two neighbours, its handles taken from the points either side so the path has no
/// corners. Distances are measured along the path. The points are read once, in Awake, so an
/// object parented here later (the flying camera) is not one; at least two are needed.
/// </summary>
public class BezierCurve : MonoBehaviour {

	Vector3[] points;
	// Path length at the end of each segment.
	float[] ends;

	void Awake()
	{
		List<Vector3> list = new List<Vector3>();
		foreach (Transform child in transform)
			list.Add(child.position);
		points = list.ToArray();
		ends = new float[points.Length - 1];
		float length = 0f;
		for (int i = 0; i < ends.Length; i++)
		{
			Vector3 last = points[i];
			for (int k = 1; k <= 16; k++)
			{
				Vector3 p = Point(i, k / 16f);
				length += Vector3.Distance(last, p);
				last = p;
			}
			ends[i] = length;
		}
	}

	public float Length
	{
		get { return ends[ends.Length - 1]; }
	}

	/// <summary>
	/// The segment that this distance lies in: 0 from the first point to the second, and so on.
	/// </summary>
	public int GetIndex(float distance)
	{
		int i = 0;
		while (i < ends.Length - 1 && distance > ends[i])
			i++;
		return i;
	}

	public Vector3 GetPoint(float distance)
	{
		int i = GetIndex(distance);
		return Point(i, Fraction(i, distance));
	}

	/// <summary>
	/// Looks along the path, with no roll.
	/// </summary>
	public Quaternion GetRotation(float distance)
	{
		Vector3 dir;
		Vector3 norm;
		GetInterpolatedValues(distance, out dir, out norm);
		Quaternion yaw = Quaternion.FromToRotation(Vector3.forward, new Vector3(dir.x, 0f, dir.z));
		return Quaternion.FromToRotation(yaw * Vector3.forward, dir) * yaw;
	}

	/// <summary>
	/// dir is the unit tangent there, norm the unit normal on the side of world up.
	/// </summary>
	public void GetInterpolatedValues(float distance, out Vector3 dir, out Vector3 norm)
	{
		int i = GetIndex(distance);
		float t = Fraction(i, distance);
		float u = 1f - t;
		Vector3[] s = Segment(i);
		dir = (3f * u * u * (s[1] - s[0]) + 6f * u * t * (s[2] - s[1]) + 3f * t * t * (s[3] - s[2])).normalized;
		norm = Vector3.Cross(dir, Vector3.Cross(Vector3.up, dir)).normalized;
	}

	float Fraction(int i, float distance)
	{
		float start = i > 0 ? ends[i - 1] : 0f;
		return Mathf.Clamp((distance - start) / (ends[i] - start), 0f, 1f);
	}

	Vector3[] Segment(int i)
	{
		Vector3 a = points[i];
		Vector3 d = points[i + 1];
		Vector3 b = a + (d - points[i > 0 ? i - 1 : 0]) / 6f;
		Vector3 c = d - (points[i + 2 < points.Length ? i + 2 : i + 1] - a) / 6f;
		return new Vector3[] { a, b, c, d };
	}

	Vector3 Point(int i, float t)
	{
		float u = 1f - t;
		Vector3[] s = Segment(i);
		return u * u * u * s[0] + 3f * u * u * t * s[1] + 3f * u * t * t * s[2] + t * t * t * s[3];
	}
}
