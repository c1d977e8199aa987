/*
 * Drives the job clock in the GUI time label, counting up from 0:00 or down from the preset min
 * and sec, with one tick every 1.1 seconds through InvokeRepeating. A penalty stops the tick and
 * runs a coroutine that steps the clock quickly, showing the label red and clicking each second,
 * then restarts the tick. Reaching the maximum job minutes when counting up, or passing 0:00 when
 * counting down, cancels the tick and shows chukTextOnTimerEnd.
 */
using UnityEngine;
using System.Collections;

public class Timer : MonoBehaviour {
	
	private string strTime;
	public int min =0;
	public int sec=0;
	private string minStr;
	private string secStr;
	public GameObject chukTextOnTimerEnd;
	private bool lastmin =false;
	private bool lastminOnCountDown =false;
	public AudioClip timeClicks;
	public AudioClip lastMintimeClicks;
	public AudioClip paneltyClicks;
	int panelty=0;
	public bool countDown;
	public bool pause;

	public GameObject[] EnableOnLastMin;
	
	void Start(){
		if(countDown){
			// Counting down keeps the min and sec set in the inspector as the starting time.
			InvokeRepeating("CountDownTimerMethod", 1.0f,1.1f);
		} else {
			sec = 0;
			min = 0;
			InvokeRepeating("TimerMethod", 1.0f,1.1f);
		}
	}
	
	public void StopTimer(){
		CancelInvoke("TimerMethod");
		CancelInvoke("CountDownTimerMethod");
	}
	
	/// <summary>
	/// The IsInvoking check avoids scheduling a second repeating tick, which would make the clock
	/// advance twice per interval.
	/// </summary>
	public void StartTimer(float initdelay){
		if(countDown){
			if(!IsInvoking("CountDownTimerMethod")){ 
				InvokeRepeating("CountDownTimerMethod", initdelay,1.1f);
			}
		} else {
			if(!IsInvoking("TimerMethod")){ 
				InvokeRepeating("TimerMethod", initdelay,1.1f);
			}
		}
	}
	public void PauseTimer(bool PauseTimer){
		pause = PauseTimer;
	}
	
	/// <summary>
	/// Zero or negative seconds are ignored. The regular tick stops while the penalty coroutine
	/// runs, and the coroutine restarts it with no delay unless the time ran out meanwhile.
	/// </summary>
	public void AddPanelty(int seconds){
		if(countDown){
			if(seconds>0){
				StopTimer();
				panelty = seconds; 
				StartCoroutine("CountDownPaneltyTimer");
			}
		} else {
			if(seconds >0){
				StopTimer();
				panelty = seconds; 
				StartCoroutine("PaneltyTimer");
			}
		}
	}
	
	/// <summary>
	/// Each penalty second takes five frame ends, two before the step and three after, so its pace
	/// depends on frame rate rather than real time.
	/// </summary>
	IEnumerator PaneltyTimer(){
		int seconds=0;
		while(seconds < panelty){
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();

			sec++;
			if(sec < 10){
				secStr = "0"+ sec.ToString();
			}  else {
				secStr = sec.ToString();
			}
			
			if(sec == 60){
				sec =0;secStr = "00";
				min++;
				
				if(min == GameStateManager.Instance.MaxJobTimeInMinutes){
					CancelInvoke("TimerMethod");
					chukTextOnTimerEnd.SetActive(true);
					// Reaching the maximum job time ends the penalty loop early, leaving the clock stopped.
					seconds = panelty;
				} else if(min == GameStateManager.Instance.MaxJobTimeInMinutes-1){
					lastmin =true;
				}
			}
			if(min < 10){
				minStr = "0"+ min.ToString();
			} else {
				minStr = min.ToString();
			}
			GameStateManager.Instance.gui.TimeLable.content.text = minStr + ":"+ secStr;
			GameStateManager.Instance.gui.TimeLable.showRed =true;
			GameStateManager.Instance.PlaySound(paneltyClicks);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			seconds++;
		}
		GameStateManager.Instance.gui.TimeLable.showRed =false;
		// With panelty 3, a normal run ends with seconds at 3 and restarts the tick. Hitting the
		// limit sets seconds to 3 and then increments it to 4, which skips the restart.
		if(seconds == panelty){
			StartTimer(0.0f);
		}
	}
	
	/// <summary>
	/// The pause flag skips the whole tick, click included. A game pause skips only the count, so
	/// the click still plays.
	/// </summary>
	void TimerMethod() {
		if(pause){
			return ;
		}
		if(!GameStateManager.Instance.IsPaused()){
			sec++;
			// Seconds are zero-padded to two digits: 7 shows "07", 42 shows "42".
			if(sec < 10){
				secStr = "0"+ sec.ToString();
			}  else {
				secStr = sec.ToString();
			}
			
			
			// At 60 the minute rolls over, so 4:59 becomes 5:00. With MaxJobTimeInMinutes at 10,
			// reaching minute 9 sets lastmin and reaching minute 10 stops the clock.
			if(sec == 60){
				sec =0;secStr = "00";
				min++;
				if(min == GameStateManager.Instance.MaxJobTimeInMinutes){
					CancelInvoke("TimerMethod");
					chukTextOnTimerEnd.SetActive(true);
				} else if(min == GameStateManager.Instance.MaxJobTimeInMinutes-1){
					lastmin =true;
				}
			}
			if(min < 10){
				minStr = "0"+ min.ToString();
			} else {
				minStr = min.ToString();
			}
			GameStateManager.Instance.gui.TimeLable.content.text = minStr + ":"+ secStr;
		}
		
		// lastmin only switches which click sound plays, and nothing in this class clears it once
		// set.
		if(lastmin){
			GameStateManager.Instance.PlaySound(lastMintimeClicks);
		} else {
			GameStateManager.Instance.PlaySound(timeClicks);
		}
	}

	
	/// <summary>
	/// Uses the same frame pacing as the count-up penalty, but each step takes a second away, and
	/// sec is decremented before it is formatted.
	/// </summary>
	IEnumerator CountDownPaneltyTimer(){
		int seconds=0;
		while(seconds < panelty){
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			
			sec--;
			if(sec < 10){
				secStr = "0"+ sec.ToString();
			}  else {
				secStr = sec.ToString();
			}
			
			if(sec < 0){
				sec =59;secStr = "59";
				min--;
				
				// Passing below 0:00 clamps the display to 00:00, cancels the tick and ends the
				// loop early as in the count-up version.
				if(min < 0){
					CancelInvoke("CountDownTimerMethod");
					chukTextOnTimerEnd.SetActive(true);
					min = 0;
					sec = 0;secStr = "00";
					seconds = panelty;
				} else if(min == 1){
					lastmin =true;
				}
			}
			if(min < 10){
				minStr = "0"+ min.ToString();
			} else {
				minStr = min.ToString();
			}
			GameStateManager.Instance.gui.TimeLable.content.text = minStr + ":"+ secStr;
			GameStateManager.Instance.gui.TimeLable.showRed =true;
			GameStateManager.Instance.PlaySound(paneltyClicks);
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			yield return new WaitForEndOfFrame();
			seconds++;
		}
		GameStateManager.Instance.gui.TimeLable.showRed =false;
		if(seconds == panelty){
			StartTimer(0.0f);
		}
	}
	
	/// <summary>
	/// Shows the current sec and only then decrements it, so the next tick displays the value just
	/// set. A sec of −1 is caught on the following tick and becomes 59 with one minute borrowed.
	/// </summary>
	void CountDownTimerMethod() {
		if(pause){
			return ;
		}
		if(!GameStateManager.Instance.IsPaused()){
			if(sec < 10){
				secStr = "0"+ sec.ToString();
			}  else {
				secStr = sec.ToString();
			}
			
			if(sec < 0){
				sec =59;secStr = "59";
				min--;
				
				// From 0:00 the next tick pushes min to −1, which stops the clock and shows 00:00.
				if(min < 0){
					CancelInvoke("CountDownTimerMethod");
					chukTextOnTimerEnd.SetActive(true);
					min = 0;
					sec = 0;secStr = "00";
				} else if(min == 0 && sec == 59){
					foreach(GameObject obj in EnableOnLastMin){
						obj.SetActive(true);
					}
				}
			}
			if(min < 10){
				minStr = "0"+ min.ToString();
			} else {
				minStr = min.ToString();
			}
			GameStateManager.Instance.gui.TimeLable.content.text = minStr + ":"+ secStr;
			
			sec--;
		}
	}
}
