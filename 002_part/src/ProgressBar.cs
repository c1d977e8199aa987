using UnityEngine;

/// <summary>
/// Animated progress bar drawn inside its background, with xMargin and yMargin inset on each side.
/// One step is (background width - 2 * xMargin) / numberOfIncrements, e.g. 200 wide, margin 10, 9
/// steps gives 20 per step.
/// </summary>
[System.Serializable]
public class ProgressBar
{
	/// <summary>
	/// The speed which determines the animation time
	/// </summary>
	public float speed = 1.0f;
	/// <summary>
	/// The background of the progress bar
	/// </summary>
	public GUIItemData background;
	/// <summary>
	/// The bar 
	/// </summary>
	public GUIItemData bar;
	/// <summary>
	/// The number of increments, to be put from the manager usually
	/// </summary>
	public int numberOfIncrements;
	/// <summary>
	/// The incremental is amount of increment on UI after every Judgment was predicted
	/// </summary>
	private float incremental;
	/// <summary>
	/// The new value, will be assigned after every Judgment was told which is either all predictions false or right vice-versa.
	/// </summary>
	private float newVal;
	/// <summary>
	/// A bool to enable the animated update
	/// </summary>
	private bool animateUpdate;
	/// <summary>
	/// The t parameter between start and end frames
	/// </summary>
	private float t;
	/// <summary>
	/// The x margin
	/// </summary>
	public float xMargin;
	/// <summary>
	/// The y margin
	/// </summary>
	public float yMargin;

	/// <summary>
	/// Count of steps currently represented; it is moved even when the step change it was given is
	/// rejected for exceeding numberOfIncrements.
	/// </summary>
	public int nCount;

	/// <summary>
	/// Show this instance
	/// </summary>
	public void Show ()
	{
		// Show GUI
		background.Show ();
		bar.Show ();
	}
	/// <summary>
	/// Resets the progress bar states,
	/// </summary>
	public void Reset ()
	{
		// Recalulate width of the bar and set it to 0
		bar.InitTextureRect (new Rect (0, 0, background.rect.width, background.rect.height));
		// Starts empty, so a later IncrementProgressBar grows from zero width.
		bar.rect.width = 0;
		t = 0.0f;					// Init T to 0
		nCount = 0;					// Set Count to 0
		animateUpdate = false;		// Stop Update
		newVal = 0;					// Set new count to 0
	}
	/// <summary>
	/// Timely update to animate when needed.
	/// </summary>
	public void ProgressBarUpdate ()
	{
		if (animateUpdate) 					// When needs updation...
		{
			// Lerp beteen new value (computed as per # of increments) and the present length of the bar
			bar.rect.width = Mathf.Lerp (bar.rect.width, newVal, t);
			// t is also the lerp factor, and the lerp starts from the current width each frame, so
			// the bar eases in rather than moving linearly.
			t += Time.deltaTime * speed;

			// Snaps to the exact target once t reaches 1, so the easing never leaves a gap short
			// of it.
			if(t >= 1.0f)
			{
				bar.rect.width = newVal;
				animateUpdate = false;
			}
		}
		else
		{
			// While not animating the width follows newVal at once, so setting newVal elsewhere
			// shows on the next update.
			bar.rect.width = newVal; 		// Other wise just set the newly computed value (as its the judgment revealing period and UI should be sudden)
		}

		// Set bar and their y and margins
		bar.rect.x = background.rect.x + xMargin;
		bar.rect.y = background.rect.y + yMargin;
		bar.rect.height = background.rect.height - yMargin - yMargin;
	}
	/// <summary>
	/// Sets the number of increments to be made directly. 
	/// </summary>
	/// <param name="Count">Change from the callee</param>
	public void SetProgressBar ( int Count)
	{
		// SetProgressBar sets the width to nCount steps, as SetIncrement does, but also for a
		// repeat of the current count.
		nCount = Count;
		// Check for valid number of increments
		if(nCount > numberOfIncrements)
			return;
		// Calculate the incremental (how much to animate)
		incremental=((background.rect.width-xMargin-xMargin)/(float)numberOfIncrements) * (float)nCount;

		// Set parameters to start animation
		animateUpdate=true; // Start aimation
		t=0.0f;				// Init T to 0
		// Compute new width according to incremental
		newVal = incremental;
	}

	/// <summary>
	/// Sets the bar to exactly count steps, e.g. 3 of 9 steps with 180 usable width gives 60. A
	/// repeat of the current count, or a count above numberOfIncrements, leaves it unchanged.
	/// </summary>
	public void SetIncrement (int count)
	{
		if(count == nCount)
			return;

		// Check for valid number of increments
		if (count > numberOfIncrements)
			return;

		nCount = count;

		// Calculate the incremental (how much to animate)
		incremental = (float)nCount*(background.rect.width - xMargin - xMargin)/(float)numberOfIncrements;

		// Set parameters to start animation
		animateUpdate = true; // Start aimation
		t = 0.0f;				// Init T to 0

		// Compute new width according to incremental
		newVal = incremental;

		// Set bar and their y and margins
		bar.rect.x = background.rect.x + xMargin;
		bar.rect.y = background.rect.y + yMargin;
		bar.rect.height = background.rect.height - yMargin - yMargin;
	}

	/// <summary>
	/// Increments the progress bar with the set incremental value
	/// </summary>
	public void IncrementProgressBar ()
	{
		// Increment to count of Hits and check for valid increment
		nCount++;
		// Past the last step, or still below the first, the count still rises but the width stays put.
		if (nCount <= 0 || nCount > numberOfIncrements)
			return;
		// Calculate the incremental (how much to animate)
		incremental = (background.rect.width - xMargin - xMargin) / (float)numberOfIncrements;

		// Set parameters to start animation
		animateUpdate = true; // Start aimation
		t = 0.0f;				// Init T to 0

		// Compute new width according to incremental
		newVal = newVal + incremental;
	}

	/// <summary>
	/// Decrements the progress bar in such a way that the user sees the last chance was missed (the above change)
	/// </summary>
	public void DecrementProgressBar()
	{
		// Decrement count of Hits and check for valid increment
		nCount--;
		// Below zero, or still past the last step, the count still falls but the width stays put.
		if (nCount < 0 || nCount >= numberOfIncrements)
			return;

		// Reduce the incremental (how much to animate)
		incremental = (background.rect.width - xMargin - xMargin) / (float)numberOfIncrements;

		// Set parameters to start animation
		animateUpdate = true; // Start aimation
		t = 0.0f;				// Init T to 0

		// Compute new width according to incremental
		newVal = newVal - incremental;
	}
}
