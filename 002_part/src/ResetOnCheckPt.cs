/*
 * A component whose constructor and OnDisable are empty, so it does nothing.
 */
using UnityEngine;

public class ResetOnCheckPt : MonoBehaviour
{

    public ResetOnCheckPt()
    { 
    }
    void OnDisable()
    {
    }
}
