using UnityEngine;

//Simple class to enable the inputHandler
public class ShowJoySticks : MonoBehaviour
{
	void OnEnable ()
	{
		// Shows the input handler each time this object is enabled.
		GameStateManager.Instance.inputHandler.gameObject.SetActive(true);
	}
}
