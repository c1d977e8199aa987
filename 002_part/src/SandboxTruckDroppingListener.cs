using UnityEngine;

public class SandboxTruckDroppingListener : MonoBehaviour 
{
	public DiggingManager diggingManager;
	public DroppingManager droppingManager;
	public JobState OnSuccessfulTruckDrop ;
	
	public TruckDirtPileManager truckDropManager;
	
	public GameObject ChuksMessageOnTruckFull;
	
	public int scoopId = 0;
	public int totalScoops;	
	
	private bool readyForDrop = false;
	
	public void LateUpdate()
	{
		// Arms once dirtAmount is 0 or more and no drop is showing, then counts one scoop and fires
		// the success state on the first frame the truck reports a drop.
		if (!readyForDrop)
		{
			if (diggingManager.dirtAmount >-1 && !truckDropManager.justDropped)
			{
				readyForDrop = true;
			}
		}
		else if (readyForDrop && truckDropManager && truckDropManager.justDropped)
		{			
			OnSuccessfulTruckDrop.gameObject.SetActive(true);
			
			scoopId ++;
			
			readyForDrop = false;
		}		
	}
}
