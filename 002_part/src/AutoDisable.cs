using UnityEngine;

public class AutoDisable : MonoBehaviour {

	public int numberOfTimes;
	private int n=0;
	
	public float time;
	
	// Update is called once per frame
	void Update () {
		// time is not reset after disabling. If re-enabled, the object disables again on the next
		// frame until numberOfTimes is reached.
		if(n < numberOfTimes){
			time -= Time.deltaTime;
			if(time < 0){
				gameObject.SetActive(false);
				n++;
			}
		}
	}
}
