using UnityEngine;

/// <summary>
/// Has no behaviour; both Unity callbacks are empty.
/// </summary>
public class MoveToLastCheckpoint : MonoBehaviour
{
    // Use this for initialization
    private void Start()
    {
    }

    // Update is called once per frame
    private void Update()
    {
    }
}
