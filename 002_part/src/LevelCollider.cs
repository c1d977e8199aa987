/*
 * Applies penalties when an object tagged with one of PlayerObjectTags touches this collider,
 * either as a trigger or as a physical collision. Both paths share startTimer and timer. The first
 * contact sets startTimer, stamps timer and deducts credits, XP, health and time. While contact
 * lasts, another deduction follows each time timeinForRecalculateLoss seconds pass since the
 * stamp. Exit handlers clear startTimer, the collision one possibly after a delay through
 * StopTimer. The handlers return early while paused, before a checkpoint has loaded or while
 * IgnoreCollision is true, and enter and stay also return early while the job-failed menu shows.
 */
using UnityEngine;

public class LevelCollider : MonoBehaviour {
	public int ScoopCreditsLoss;
	public int XPLoss;
	public int healthPointsLoss;
	public int secondsPanelty;
	/// <summary>
	/// Minimum seconds between repeated deductions during continuous contact; also how long a
	/// collision exit keeps the contact marked before clearing startTimer.
	/// </summary>
	public float timeinForRecalculateLoss;
	/// <summary>
	/// True while the current contact has already been penalised; blocks a second first-contact
	/// deduction until something clears it.
	/// </summary>
	bool startTimer = false;
	/// <summary>
	/// Time.time of the last deduction, compared against timeinForRecalculateLoss by every handler.
	/// </summary>
	float timer;
	public AudioClip collisionSound;
	public AudioClip violationSound;
	/// <summary>
	/// Compared exactly with the other object's tag; an empty array means nothing is ever
	/// penalised.
	/// </summary>
	public string[]PlayerObjectTags;

	/// <summary>
	/// Activated on the first-contact penalty; ChuksMessageOnCollisionStay is activated instead on
	/// repeated stay penalties.
	/// </summary>
	public GameObject ChuksMessageOnCollision;
	public GameObject ChuksMessageOnCollisionStay;

	//It sends a warning to navigator and add some panelty.

	public void Start(){
	}

	public void OnTriggerEnter(Collider c){
		if(MonoSingleton<GameStateManager>.Instance.gui.showJobFailedMenu == true){
			return;
		}

		// Pausing clears startTimer, so the first contact after resuming is penalised as new
		// contact.
		if(MonoSingleton<GameStateManager>.Instance.IsPaused())
		{
			this.startTimer = false;
			return;
		}

		if(MonoSingleton<GameStateManager>.Instance.checkPointLoaded == false) return;

		if(MonoSingleton<GameStateManager>.Instance.IgnoreCollision() == true) return;

		// A tag listed twice runs the body twice for one contact; the second pass finds startTimer
		// already set and does not deduct again.
		foreach(string tag in PlayerObjectTags){
			if(c.gameObject.tag == tag){
				// Cancels a StopTimer scheduled by OnCollisionExit, so leaving and quickly
				// re-entering keeps the running interval instead of resetting it.
				CancelInvoke();
				if(!startTimer){
					timer = Time.time;
					startTimer = true;
					// In a free-play level the first contact only plays the collision sound;
					// startTimer is still set, and the return leaves the whole method, skipping
					// any remaining tags.
					if(MonoSingleton<GameStateManager>.Instance.FreePlayLevel()){
						MonoSingleton<GameStateManager>.Instance.PlaySound(collisionSound);
						return;
					}
					if(ChuksMessageOnCollision != null) ChuksMessageOnCollision.SetActive(true);
					if(MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp != null){
						MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp.gameObject.SetActive(true);
						MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp.highlightText.content.text = "Safety Violation";
						if(violationSound){
							MonoSingleton<GameStateManager>.Instance.PlaySound(violationSound);
						}
					}
					// Deductions happen whether or not RedFlashUp exists; only the flash, its text
					// and the violation sound depend on it.
					MonoSingleton<GameStateManager>.Instance.DeduceSC(ScoopCreditsLoss);
					MonoSingleton<GameStateManager>.Instance.DeduceXP(XPLoss);
					MonoSingleton<GameStateManager>.Instance.DeduceHealth(healthPointsLoss);
					MonoSingleton<GameStateManager>.Instance.TimerPanelty(secondsPanelty);

					MonoSingleton<GameStateManager>.Instance.PlaySound(collisionSound);
				}else{
					// A repeated enter while startTimer is set clears it only once the interval
					// has passed and does not deduct; the next enter then counts as a first
					// contact.
					if(Time.time-timer >= timeinForRecalculateLoss){
						startTimer = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Repeats the penalty during continuous trigger contact. Example with timeinForRecalculateLoss
	/// = 2: enter at t=10 deducts and stamps 10; stay at t=11 sees 1 &lt; 2 and does nothing; stay
	/// at t=12 sees 2 &gt;= 2, deducts again and restamps 12.
	/// </summary>
	public void OnTriggerStay(Collider c){
		if(MonoSingleton<GameStateManager>.Instance.gui.showJobFailedMenu == true){
			return;
		}

		if(MonoSingleton<GameStateManager>.Instance.IsPaused())
		{
			this.startTimer = false;
			return;
		}

		if(MonoSingleton<GameStateManager>.Instance.checkPointLoaded == false) return;

		if(MonoSingleton<GameStateManager>.Instance.IgnoreCollision() == true) return;

		// Free-play levels never get repeated deductions.
		if(MonoSingleton<GameStateManager>.Instance.FreePlayLevel())
		{
			return;
		}

		foreach(string tag in PlayerObjectTags){
			if(c.gameObject.tag == tag){
				CancelInvoke();
				// Needs a prior first contact; once startTimer is cleared by pause or exit,
				// staying in contact alone never deducts.
				if(startTimer && (Time.time-timer >= timeinForRecalculateLoss)){
					timer = Time.time;
					startTimer = true;
					if(ChuksMessageOnCollisionStay !=null) ChuksMessageOnCollisionStay.SetActive(true);
					if(MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp != null){
						MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp.gameObject.SetActive(true);
						MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp.highlightText.content.text = "Safety Violation";
						if(violationSound){
							MonoSingleton<GameStateManager>.Instance.PlaySound(violationSound);
						}
					}
					MonoSingleton<GameStateManager>.Instance.DeduceSC(ScoopCreditsLoss);
					MonoSingleton<GameStateManager>.Instance.DeduceXP(XPLoss);
					MonoSingleton<GameStateManager>.Instance.DeduceHealth(healthPointsLoss);
					MonoSingleton<GameStateManager>.Instance.TimerPanelty(secondsPanelty);
				}
			}
		}
	}
	
	/// <summary>
	/// Trigger exit clears startTimer on both branches right away, so the next trigger enter is
	/// penalised as new contact.
	/// </summary>
	public void OnTriggerExit(Collider c){

		if(MonoSingleton<GameStateManager>.Instance.IsPaused())
		{
			this.startTimer = false;
			return;
		}

		if(MonoSingleton<GameStateManager>.Instance.checkPointLoaded == false) return;

		if(MonoSingleton<GameStateManager>.Instance.IgnoreCollision() == true) return;

		if(MonoSingleton<GameStateManager>.Instance.FreePlayLevel())
		{
			return;
		}

		foreach(string tag in PlayerObjectTags){
			if(c.gameObject.tag == tag){
				if(startTimer == true){
					if(Time.time-timer >= timeinForRecalculateLoss){
						startTimer = false;
					}else{
						startTimer = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same first-contact flow as OnTriggerEnter for physical collisions, sharing the same
	/// startTimer and timer.
	/// </summary>
	public void OnCollisionEnter (Collision c) {
		if(MonoSingleton<GameStateManager>.Instance.gui.showJobFailedMenu == true){
			return;
		}
		if(MonoSingleton<GameStateManager>.Instance.IsPaused())
		{
			this.startTimer = false;
			return;
		}
		if(MonoSingleton<GameStateManager>.Instance.checkPointLoaded == false) return;

		if(MonoSingleton<GameStateManager>.Instance.IgnoreCollision() == true) return;

		foreach(string tag in PlayerObjectTags){
			if(c.gameObject.tag == tag){
				CancelInvoke();
				if(!startTimer){
					timer = Time.time;
					startTimer = true;
					if(MonoSingleton<GameStateManager>.Instance.FreePlayLevel()){
						MonoSingleton<GameStateManager>.Instance.PlaySound(collisionSound);
						return;
					}
					if(ChuksMessageOnCollision != null) ChuksMessageOnCollision.SetActive(true);
					if(MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp != null){
						MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp.gameObject.SetActive(true);
						MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp.highlightText.content.text = "Safety Violation";
						if(violationSound){
							MonoSingleton<GameStateManager>.Instance.PlaySound(collisionSound);
							MonoSingleton<GameStateManager>.Instance.PlaySound(violationSound);
						}
					}
					MonoSingleton<GameStateManager>.Instance.DeduceSC(ScoopCreditsLoss);
					MonoSingleton<GameStateManager>.Instance.DeduceXP(XPLoss);
					MonoSingleton<GameStateManager>.Instance.DeduceHealth(healthPointsLoss);
					MonoSingleton<GameStateManager>.Instance.TimerPanelty(secondsPanelty);
					MonoSingleton<GameStateManager>.Instance.PlaySound(collisionSound);
				}else{
					if(Time.time-timer >= timeinForRecalculateLoss){
						startTimer = false;
					}
				}
			}
		}
	}

	/// <summary>
	/// Same repeated-deduction rule as OnTriggerStay, for physical contact.
	/// </summary>
	public void OnCollisionStay (Collision c) {
		if(MonoSingleton<GameStateManager>.Instance.gui.showJobFailedMenu == true){
			return;
		}
		if(MonoSingleton<GameStateManager>.Instance.IsPaused())
		{
			this.startTimer = false;
			return;
		}

		if(MonoSingleton<GameStateManager>.Instance.checkPointLoaded == false) return;

		if(MonoSingleton<GameStateManager>.Instance.IgnoreCollision() == true) return;

		if(MonoSingleton<GameStateManager>.Instance.FreePlayLevel())
		{
			return;
		}

		foreach(string tag in PlayerObjectTags){
			if(c.gameObject.tag == tag){
				CancelInvoke();
				if(startTimer && (Time.time-timer >= timeinForRecalculateLoss)){
					timer = Time.time;
					startTimer = true;
					
					if(ChuksMessageOnCollisionStay != null) ChuksMessageOnCollisionStay.SetActive(true);
					if(MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp != null){
						MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp.gameObject.SetActive(true);
						MonoSingleton<GameStateManager>.Instance.gui.RedFlashUp.highlightText.content.text = "Safety Violation";
						if(violationSound){
							MonoSingleton<GameStateManager>.Instance.PlaySound(violationSound);
						}
					}
					MonoSingleton<GameStateManager>.Instance.DeduceSC(ScoopCreditsLoss);
					MonoSingleton<GameStateManager>.Instance.DeduceXP(XPLoss);
					MonoSingleton<GameStateManager>.Instance.DeduceHealth(healthPointsLoss);
					MonoSingleton<GameStateManager>.Instance.TimerPanelty(secondsPanelty);
				}
			}
		}
	}
	
	/// <summary>
	/// Unlike trigger exit, collision exit keeps the contact marked until the interval since the
	/// last deduction is over. Example: interval 2, last deduction at t=10, exit at t=10.5
	/// schedules StopTimer in 1.5 s; re-contact at t=11 cancels it through CancelInvoke and, with
	/// startTimer still set, is not penalised again.
	/// </summary>
	public void OnCollisionExit (Collision c) {

		if(MonoSingleton<GameStateManager>.Instance.IsPaused())
		{
			this.startTimer = false;
			return;
		}

		if(MonoSingleton<GameStateManager>.Instance.checkPointLoaded == false) return;

		if(MonoSingleton<GameStateManager>.Instance.IgnoreCollision() == true) return;

		if(MonoSingleton<GameStateManager>.Instance.FreePlayLevel()) return;

		foreach(string tag in PlayerObjectTags){
			if(c.gameObject.tag == tag){
				if(startTimer == true){
					if(Time.time-timer >= timeinForRecalculateLoss){
						startTimer = false;
					}else{
						// Delay is the remaining part of the interval, positive on this branch.
						Invoke("StopTimer", timeinForRecalculateLoss - (Time.time-timer));
					}
				}
			}
		}
	}

	/// <summary>
	/// Called by name from OnCollisionExit through Invoke, so renaming it breaks that string.
	/// </summary>
	public void StopTimer(){
		startTimer = false;
	}
}
