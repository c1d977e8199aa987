/*
 * When a collider on the cText layer enters, this sets portal key puzzleKey to 1 in the current
 * profile and saves it. It also retints and retextures myPuzzle, makes its collider a trigger,
 * hides this key, plays the sound and shows puzzleUnlockedText.
 */
using UnityEngine;

public class OnKeyCollection : MonoBehaviour 
{
	public GameObject myPuzzle;
	public Color myPuzzleColorOnTrigger;
	public Texture textureOnTrigger;
	public AudioClip keyCollectSound;
	public int puzzleKey;
	public GameObject puzzleUnlockedText;
	
	void OnTriggerEnter( Collider other )
    {
		if (other.gameObject.layer == (int) AngryBots.Layers.cText )
		{
			ActivePuzzle();
			MonoSingleton<GameStateManager>.Instance.PlaySound(keyCollectSound);
			puzzleUnlockedText.SetActive(true);
		}
	}

	public void ActivePuzzle()
	{
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().portalKey[puzzleKey] = 1;		
		MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().SavePortalKey(puzzleKey);
		
		myPuzzle.renderer.material.SetColor("_TintColor",myPuzzleColorOnTrigger);
		myPuzzle.collider.isTrigger = true;
		gameObject.SetActive(false);
		myPuzzle.renderer.material.SetTexture("_MainTex", textureOnTrigger);
	}
}
