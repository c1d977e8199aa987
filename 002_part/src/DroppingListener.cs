using UnityEngine;

/// <summary>
/// The job's scoop counter: one scoop for each drop into the truck or the ditch. Each one switches
/// on OnGoodScoopDrop, and the one that reaches totalScoops OnTaskComplete instead.
/// </summary>
public class DroppingListener : MonoBehaviour
{
	public DiggingManager diggingManager;
	public TruckDirtPileManager truckDropManager;
	public GroundDirtPileManager LDitchDropManager;
	public int scoopId;
	public int totalScoops;
	public GameObject OnGoodScoopDrop;
	public GameObject OnTaskComplete;

	private bool readyForDrop;

	void LateUpdate()
	{
		bool goodDrop = truckDropManager && truckDropManager.justDropped || LDitchDropManager && LDitchDropManager.justDropped;
		// Arms only between drops, so a drop that lasts several frames counts once.
		if (!readyForDrop)
		{
			readyForDrop = diggingManager.dirtAmount > -1 && !goodDrop;
		}
		else if (goodDrop)
		{
			scoopId++;
			readyForDrop = false;
			GameObject next = scoopId == totalScoops ? OnTaskComplete : OnGoodScoopDrop;
			if (next)
			{
				next.SetActive(true);
			}
		}
	}
}
