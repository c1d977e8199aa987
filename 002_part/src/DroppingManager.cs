using UnityEngine;

/// <summary>
/// Starts a drop when the loaded bucket opens past dumpingAngle; the pile managers end it.
/// </summary>
public class DroppingManager : MonoBehaviour
{
	public DiggingManager diggingManager;
	//Bucket joint angle at or below which the bucket is open (opening lowers curAngle)
	public float dumpingAngle = -100;
	public bool dropping;
	public float amountOfDirt;

	void Update()
	{
		RotateObjects bucket = MonoSingleton<GameStateManager>.Instance.driver.Bucket.rotateObjHost;
		if (!dropping && diggingManager.dirtAmount > 0 && bucket.curAngle <= dumpingAngle)
		{
			dropping = true;
			amountOfDirt = diggingManager.dirtAmount;
		}
	}

	//Ends the drop and empties the bucket
	public void StopDropping()
	{
		dropping = false;
		diggingManager.dirtAmount = -1;
	}
}
