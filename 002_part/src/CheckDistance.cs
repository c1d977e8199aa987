/*
 * Tracks progress along an ordered checkpoint path. Start sums the lengths of the legs between
 * consecutive checkpoints. Each trigger exit records the index of the checkpoint just left and
 * steps the GUI progress bar up or down. LateUpdate estimates the distance still to travel from
 * the last checkpoint passed.
 */
using UnityEngine;

public class CheckDistance : MonoBehaviour {

	public int justpassedCheckpoint;
	public Transform[]Checkpoints;
	public float MaxDistance =0.0f;
	public float remainingDistance=0.0f;
	public int lastPassed;

	public InGameGUI gui;
	
	// Use this for initialization
	void Start () {
		justpassedCheckpoint = -1;
		
		MaxDistance = 0;
		// With three checkpoints this adds legs 0→1 and 1→2; with one or none the loop does not
		// run and MaxDistance stays 0.
		for(int i = 0; i < Checkpoints.Length -1; i++)
		{
			MaxDistance += Vector3.Distance(Checkpoints[i].position,Checkpoints[i+1].position);			
		}
		
		gui.progressBar.numberOfIncrements = Checkpoints.Length;
		
		lastPassed =-1;
	}
	
	private void OnTriggerExit(Collider c){
		// Any other trigger leaves the two equal, so it moves nothing.
		lastPassed = justpassedCheckpoint;
		for(int i =0; i < Checkpoints.Length; i++){
			if(c.gameObject == Checkpoints[i].gameObject){
				justpassedCheckpoint = i;
			}
		}
		
		// A move to a lower index decrements the bar and a move to a higher one increments it,
		// once per exit even if indexes were skipped.
		if (lastPassed > justpassedCheckpoint){
			gui.progressBar.DecrementProgressBar();
		} else if (lastPassed < justpassedCheckpoint){
			gui.progressBar.IncrementProgressBar();
		}
	}
	
	void LateUpdate(){
		remainingDistance = MaxDistance;
		
		if(justpassedCheckpoint > -1){
			// Example: legs of 10 and 20 give MaxDistance 30; 5 units past checkpoint 1 leaves 30
			// − 5 − 10 = 15. The 5 is straight-line distance from the checkpoint, not distance
			// along the path.
			remainingDistance = MaxDistance - Vector3.Distance(Checkpoints[justpassedCheckpoint].position,transform.position);
			for(int i = 0; i <= (justpassedCheckpoint-1); i++){
				remainingDistance -= Vector3.Distance(Checkpoints[i].position,Checkpoints[i+1].position);
			}
		}
	}
	
}
