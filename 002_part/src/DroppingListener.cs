using UnityEngine;

/// <summary>
/// The job's scoop counter: one scoop for each drop into the truck.
/// </summary>
public class DroppingListener : MonoBehaviour
{
	public DiggingManager diggingManager;
	public TruckDirtPileManager truckDropManager;
	public GroundDirtPileManager LDitchDropManager;
	public int scoopId;
	public int totalScoops;

	private bool readyForDrop;

	void LateUpdate()
	{
		bool truckDrop = truckDropManager && truckDropManager.justDropped;
		// Arms only between drops, so a drop that lasts several frames counts once.
		if (!readyForDrop)
		{
			readyForDrop = diggingManager.dirtAmount > -1 && !truckDrop;
		}
		else if (truckDrop)
		{
			scoopId++;
			readyForDrop = false;
		}
	}
}
