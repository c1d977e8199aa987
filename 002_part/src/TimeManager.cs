using UnityEngine;

/// <summary>
/// Minute and second clock label. It counts up when the start is at or before the end, otherwise it
/// counts down, and it stops at the end.
/// </summary>
[System.Serializable]
public class TimeManager
{
	/// <summary>
	/// The time in seconds
	/// </summary>
	float StartTime;
	float EndTime;
	/// <summary>
	/// The time label.
	/// </summary>
	public GUIItemData TimeLable;

	bool negativeTimer;
	/// <summary>
	/// The total time from start, automatically incremented by the timer
	/// </summary>
	public float timer;
	/// <summary>
	/// The timing bool neecessary to switch between the UI and the internal timer
	/// </summary>
	bool timing;

	/// <summary>
	/// Shows the infinite time.
	/// </summary>
	public void ShowInfiniteTime()
	{
		// Set timer to 0, timing to false and default check for irrelevant stuff
		negativeTimer = false;
		timer = 0.0f;
		timing = false;

		// Set default values
		StartTime = EndTime = -1.0f;
		// -1 for both times marks an untimed run.
		TimeLable.content.text = "NaN"; // Set Content
	}

	/// <summary>
	/// Starts the timer.
	/// </summary>
	/// <param name="startInMinutes">Start in minutes.</param>
	/// <param name="endInMinutes">End in minutes.</param>
	public void StartTimer(float startInMinutes, float endInMinutes)
	{
		// Set start and end
		StartTime = startInMinutes * 60.0f;
		EndTime = endInMinutes * 60.0f;

		// If start > end, make it a negative timer
		if(startInMinutes > endInMinutes)
		{
			negativeTimer = true;
		}
		else
		{
			negativeTimer = false;
		}

		// Set timer
		timer = startInMinutes * 60.0f;

		// Set the label
		int min = (int)startInMinutes;
		// The fraction of a minute becomes seconds, e.g. 2.5 minutes shows "02:30".
		int secs = (int)((startInMinutes - min) * 60);
		TimeLable.content.text = string.Format("{0:00}:{1:00}", min, secs);

		// Release the timer!!
		timing = true;
	}

	/// <summary>
	/// Show the UI for timer
	/// </summary>
	public void Show()
	{
		TimeLable.Show ();
	}

	public void Pause()
	{
		timing = false;
		// The current time is kept as the new start, in seconds.
		StartTime = timer;
	}

	public void UnPause()
	{
		timing = true;
		// StartTimer expects minutes, and StartTime and EndTime are stored in seconds.
		StartTimer (StartTime / 60.0f, EndTime / 60.0f);
	}

	/// <summary>
	/// Updates the timer.
	/// </summary>
	public void UpdateTimer()
	{
		if (timing) 
		{
			if(negativeTimer)
			{
				timer -= Time.deltaTime;
				// Clamp
				if(timer <= EndTime)
				{
					timer = EndTime;
					timing = false;
				}
			}
			else
			{
				// increment delta time to timer
				timer += Time.deltaTime;
				// clamp it to max
				if(timer >= EndTime)
				{
					timer = EndTime;
					// Stop timing
					timing = false;
				}
			}

			// Set label to UI
			int min = (int)(timer / 60);
			// Truncates to whole seconds, e.g. 125.7 shows "02:05".
			int secs = (int)(timer - (min * 60));
			TimeLable.content.text = string.Format("{0:00}:{1:00}", min, secs);
		}
	}
}
