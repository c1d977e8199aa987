using System.Collections.Generic;
using UnityEngine;

/// <summary>
/// For each vertex of a mesh, the indices of the triangles that use it.
/// </summary>
public class VertTriList
{
	int[][] list;

	public int[] this[int vertex]
	{
		get { return list[vertex]; }
	}

	public VertTriList(Mesh mesh)
	{
		List<int>[] found = new List<int>[mesh.vertexCount];
		for (int i = 0; i < found.Length; i++)
			found[i] = new List<int>();
		int[] triangles = mesh.triangles;
		for (int i = 0; i < triangles.Length; i++)
			found[triangles[i]].Add(i / 3);
		list = new int[found.Length][];
		for (int i = 0; i < found.Length; i++)
			list[i] = found[i].ToArray();
	}
}
