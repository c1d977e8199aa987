/*
 * Points the first message at the ISO or SAE text to match the current profile's control type,
 * then starts the inherited message coroutine.
 */
using UnityEngine;

public class ChuksMessageForJoyStick : ChuksMessageScript
{
	public int ISOMessageIndex;
	public int SAEMessageIndex;
	
	void OnEnable ()
	{
		ChuksMessageScript.count++;
		
		if(GameStateManager.Instance.profileManager.GetCurrentProfile().options.type == OptionsData.ControlType.ISO)
			ChuksMessages[0].chuksMessageIndex = ISOMessageIndex;
		else
			ChuksMessages[0].chuksMessageIndex = SAEMessageIndex;
		
		GameStateManager.Instance.gui.showMenuBar = showMenuOnStart;
	
		StartCoroutine("ChuksMessageEngine");
	}
}
