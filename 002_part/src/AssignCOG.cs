using UnityEngine;
using System.Collections;

//Class used to assign the Center of gravity of the excavator
public class AssignCOG : MonoBehaviour {

    public Rigidbody rigidBody;

	// Use this for initialization
	void Start ()
    {
        // Sets the rigidbody's centre of mass, in its local space, to this transform's local
        // position.
        rigidBody.centerOfMass = transform.localPosition;
        StartCoroutine(Deactivate());
	}

    IEnumerator Deactivate()
    {
        yield return 1;
        gameObject.SetActive(false);
    }
}
