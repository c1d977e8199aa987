/*
 * When an object tagged Excavator enters, sets the checkpoint sound, shows the checkpoint, enables
 * the listed objects and disables this collider so it can be collected only once.
 */
using UnityEngine;


public class onFlagCollect : MonoBehaviour 
{
	public AudioClip collectionAudio;
	public GameObject[] EnableOnCollection;
	
	void Start () 
	{

	}
	
	void Update () 
	{
	
	}
	
	void OnTriggerEnter(Collider other)
	{
		if (other.gameObject.tag == "Excavator")
		{
			GameStateManager.Instance.gui.checkPointAnimation.checkpointSound = collectionAudio;
			GameStateManager.Instance.gui.ShowCheckPoint();
			
			foreach(GameObject g in EnableOnCollection)
				g.SetActive(true);
			collider.enabled = false;
		}
	}
}
