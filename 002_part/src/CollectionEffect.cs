using UnityEngine;

//Class of the entire Medallion collection effect
public class CollectionEffect : MonoBehaviour
{
	/// <summary>
	/// Both callbacks are empty, so the component does nothing on its own.
	/// </summary>
	void Start ()
	{
	}
	// Update is called once per frame
	void Update ()
	{
	
	}
}
