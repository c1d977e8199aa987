using UnityEngine;

public class IgnoreCollider : MonoBehaviour {

	public Collider otherCollider;

	// Use this for initialization
	void Start () {
		// Both colliders must exist when Start runs.
		Physics.IgnoreCollision(transform.collider,otherCollider, true);
	}
}
