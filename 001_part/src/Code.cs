using UnityEngine;
using System.Collections;
using System.Collections.Generic;

/// <summary>
/// Each collider hit is recorded once by its index, and after a 5 second window the recorded order
/// is compared with codeArray.
/// </summary>
public class Code : MonoBehaviour {

	//put your color codes in order
	public Collider[] colliders; //should have atleast 4 in code below, any extras are "random"
	/// <summary>
	/// Holds collider indices in the order they were first hit, with no duplicates, and is cleared
	/// after every check.
	/// </summary>
	List<int> collidersArray = new List<int>(); //temp codes entered so far
	int[] codeArray = { 0,1,2,3}; //adjust how many colliders in code is checked below (should start at 0 if need be but do not have more colliders in code above then 4

	//some checks and flags
	bool showCodeSuccess = false;
	bool showFailiure = false;
	bool enabling = false;

	void OnGUI()
	{
		//this will show when code is correct
		if (showCodeSuccess)
			GUI.Label (new Rect (Screen.width / 2 - 50, Screen.height / 2 - 15, 100, 25), "Success");
		else if (showFailiure)
			GUI.Label (new Rect (Screen.width / 2 - 50, Screen.height / 2 - 15, 100, 25), "Failed");
	}

	//input update
	void Update () {

		//aim for the object
		Ray ray = this.camera.ScreenPointToRay(Input.mousePosition);
		Debug.DrawRay (ray.origin, ray.direction*10);

		//raycast the object
		for (int i=0; i<colliders.Length; i++)
		{
			RaycastHit hit;
			// Disabling a hit collider stops the same object being recorded again each frame until
			// the reset re-enables it.
			if (colliders[i].enabled && colliders[i].Raycast (ray, out hit, Mathf.Infinity))
			{
				//add to our temp codes
				colliders[i].enabled = false;


				bool alreadyExists = false;

				foreach(int already_i in collidersArray) {
					if (already_i == i)
						alreadyExists = true;
				}

				if (!alreadyExists)
					collidersArray.Add (i);
			}
		}

		//start our coroutine
		if (collidersArray.Count > 0)
			StartCoroutine ("EnableColliders");
	}

	//our code checker
	IEnumerator EnableColliders() {

		//this should be a one time use thing, dont let it run again until we need to
		if (enabling) { yield return 0; yield break; }

		//flag our check
		enabling = true;
		//wait 5 seconds after our first 1st code
		yield return new WaitForSeconds(5);

		//code checker here
		bool nouse = false;
		// Only exactly 4 entries are judged; with fewer or more hits neither Success nor Failed is
		// shown and the entries are dropped.
		if (collidersArray.Count == 4)
		{
			//check our validity
			for (int i=0;i<4;i++)
			{
				if (collidersArray[i] != codeArray[i])
				{
					nouse = true;
				}
			}
			showCodeSuccess = showFailiure = false;
			if (!nouse)
				showCodeSuccess = true; //used for giving feedback
			else
				showFailiure = true;
		}


		//reset all down colliders so we can fire again
		foreach(int i in collidersArray) {
			// Re-enables every recorded collider; indices are positions in colliders, so any value
			// from the list is in range.
			if (i >= codeArray.Length || i != codeArray[i])
				nouse = true;
			colliders[i].enabled = true;
		}

		//reset some flags
		enabling = false;
		//clear our temp codes

		collidersArray.Clear ();
	}
}
