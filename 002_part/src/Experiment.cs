/*
 * Makes the meshes under this object copy the pose of same-named meshes under dest. Start pairs
 * each mesh under dest with one under this object whose shared mesh has the same name. Each
 * LateUpdate then starts one coroutine per pair. That coroutine copies dest's world position and
 * rotation onto the source straight away and then waits for the end of the frame.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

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

        for (int x = sources.Length, i = 0; i < dests.Length; ++i)
        {
            // Each dest takes the first source of its mesh name not yet taken, wherever it sits.
            for (int j = 0; j < x; ++j)
            {
                if (sources[j] != null && dests[i].sharedMesh.name == sources[j].sharedMesh.name)
                {
                    Transforms t = new Transforms();
                    t.source = sources[j].transform;
                    t.dest = dests[i].transform;
                    transforms.Add(t);
                    // Clearing the taken source stops it pairing with a second dest; a dest with
                    // no free match stays unpaired.
                    sources[j] = null;
                    break;
                }
            }
        }

    }


    void LateUpdate()
    {
        foreach (Transforms t in transforms)
            StartCoroutine("UpdateTransform", t);
    }

    IEnumerator UpdateTransform(Transforms t)
    {
        t.Update();
        yield return new WaitForEndOfFrame();
    }
}
