/*
 * Reacts to player-tagged objects touching this collider, gated by a 5-second interval. The first
 * contact records the time, shows the next knock message and plays the sound. Continued contact
 * shows the next hit message every 5 seconds. Both message arrays are cycled by index and wrap to
 * the start, and any of the three callbacks during a game pause clears the gate.
 */
using UnityEngine;

public class ToiletCollider : MonoBehaviour {

	private bool startTimer=false;
	private float timer;
	
	public string[] PlayerObjectTags;
	public GameObject[] ChuksMessageOnKnock;
	public GameObject[] ChuksMessageOnHit;
	public AudioClip collisionSound;
	private int knockIndex =0;
	private int hitIndex = 0;
	
	public void OnCollisionEnter(Collision c){
		if(GameStateManager.Instance.IsPaused()){
			startTimer =false;
			return ;
		}
		
		foreach(string tag in PlayerObjectTags){
			if (c.gameObject.tag == tag) {
				
				// Only the first contact while the gate is clear shows a knock, so repeated bumps
				// within the gate show nothing new.
				if (!startTimer) {
					
					timer = Time.time;
					startTimer = true;
					ChuksMessageOnKnock[knockIndex].SetActive(true);
					knockIndex++;
					
					if(knockIndex == ChuksMessageOnKnock.Length){
						knockIndex =0;
					}
					GameStateManager.Instance.PlaySound(collisionSound);
				}
				
			} else if ((Time.time - timer) >= 5f) {
				
				// This runs for each listed tag the contact does not match. With two tags, a
				// player carrying one of them also reaches here for the other, but only clears the
				// gate once 5 seconds have passed.
				startTimer = false;
				
			}
		}
	}
	
	/// <summary>
	/// Hit messages need the gate already set by a knock, and each one restarts the 5-second
	/// interval.
	/// </summary>
	public void OnCollisionStay(Collision c){
		if(GameStateManager.Instance.IsPaused()){
			startTimer =false;
			return ;
		}
		foreach(string tag in PlayerObjectTags){

			if (c.gameObject.tag == tag && startTimer && (Time.time - timer) >= 5f) {
				timer = Time.time;
				startTimer = true;
				ChuksMessageOnHit[hitIndex].SetActive(true);
				hitIndex++;
				
				if(hitIndex == ChuksMessageOnHit.Length){
					hitIndex =0;
				}
			}
		}
	}

	public void OnCollisionExit(Collision c){
		if(GameStateManager.Instance.IsPaused()){
			startTimer = false;
			return ;
		}
		foreach(string tag in PlayerObjectTags){
		
			// Ending contact clears the gate only after 5 seconds; an earlier exit leaves it set,
			// so a new contact within that time shows no knock.
			if (c.gameObject.tag == tag && startTimer && (Time.time - timer) >= 5f) {
				startTimer = false;
			}
		}
	}
}
