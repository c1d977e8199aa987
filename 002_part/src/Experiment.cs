using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Copies position and rotation from the dest hierarchy onto this one, pairing children whose
/// meshes share a name.
/// </summary>
public class Experiment : MonoBehaviour
{
    public class Transforms
    {
        public Transform source, dest;

        public void Update()
        {
            source.position = dest.position;
            source.rotation = dest.rotation;
        }
    }

    public Transform dest;
    public Transform sourceFollowCamPosition;
    public Transform destFollowCamPosition;
    private List<Transforms> transforms = new List<Transforms>();
    // Use this for initialization
    void Start()
    {

        MeshFilter[] dests = dest.GetComponentsInChildren<MeshFilter>();
        MeshFilter[] sources = GetComponentsInChildren<MeshFilter>();

        for (int x = sources.Length, i = 0; i < x; ++i)
        {
            // The inner loop starts at i, so a mesh only matches at its own index or later, and
            // dests must be at least as long as sources.
            for (int j = i; j < x; ++j)
            {
                if (dests[i].sharedMesh.name == sources[j].sharedMesh.name)
                {
                    Transforms t = new Transforms();
                    t.source = sources[j].transform;
                    t.dest = dests[i].transform;
                    transforms.Add(t);
                }
            }
        }

    }


    void LateUpdate()
    {
        // Starts a new coroutine per pair every frame; each copies once and then ends.
        foreach (Transforms t in transforms)
            StartCoroutine("UpdateTransform", t);
    }

    IEnumerator UpdateTransform(Transforms t)
    {
        t.Update();
        yield return new WaitForEndOfFrame();
    }
}
