using UnityEngine;

/// <summary>
/// Turns what the bucket digs out of the diggable meshes into dirtAmount, the dirt it holds; -1
/// after a drop until it digs again.
/// </summary>
public class DiggingManager : MonoBehaviour
{
	public float dirtAmount;

	void LateUpdate()
	{
		foreach (DeformableMesh d in MonoSingleton<GameStateManager>.Instance.DiggableObjects)
		{
			// Each dent is counted once: the list is cleared here after it is read.
			if (!d.created || d.deformMesh.DeformedVertices.Count == 0)
				continue;
			dirtAmount = Mathf.Max(dirtAmount, 0) + d.deformMesh.DeformationDelta.magnitude;
			d.deformMesh.DeformedVertices.Clear();
		}
	}
}
