using UnityEngine;

// Enable game objects present in the gameobject array one by one, the variable count to keep track of the 
// gameobjects and the bolean flag pairform to activate the gameobject only once.
public class IncrementalEnable : MonoBehaviour 
{
	public GameObject[] enableIncrementally;
	public int enableCounter;
	bool enabledIncremental;

	
	// Function to enable the first object of the array as well as incrementing the count 
	// keeping track and enabling the next object of the array when called again.
	void OnEnable()
	{
		// Each time this object is enabled it turns on the next array entry; enableCounter is
		// never reset, so each entry is turned on only once.
		if (enableIncrementally.Length > enableCounter)
		{
			enableIncrementally[enableCounter].SetActive(true);
			enableCounter++;
			enabledIncremental = true;		
		}
	}
	
	//Function to run after enabling all the objects included in the array, to disable the gameObject
	void Update ()
	{
		// Switches itself off the next frame, so a later SetActive(true) runs OnEnable again.
		if (enabledIncremental)
		{
			gameObject.SetActive(false);	
		}
	}
}
