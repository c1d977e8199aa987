using UnityEngine;

/// <summary>
/// Typewriter label: reveals Text one character at a time, and each '&lt;' marks a pause of
/// pauseTime seconds that is removed from the shown text.
/// </summary>
[System.Serializable]
public class TextLabel
{
	/// <summary>
	/// The text.
	/// </summary>
	string Text;
	string TextToDisplay;
	/// <summary>
	/// The speed.
	/// </summary>
	public float speed;

	float t;

	public GUIItemData data;

	float fromVal;
	float toVal;
	bool animate;

	public float pauseTime;
	bool pause;
	float p;

	public bool startDurationCount;

	public void SetText (string text)
	{
		// Initial values
		t = 0;
		// Replace line breaks with new lines relative to Unity
		Text = text.Replace ("|", "\n");

		// toVal counts only visible characters, excluding every '<' marker.
		if (Text.Contains ("<")) {
			string[] strings = Text.Split ('<');
			string total = string.Empty;
			foreach (string str in strings) {
				total += str;
			}
			toVal = total.Length;
		} else {
			toVal = Text.Length;
		}

		TextToDisplay = string.Empty;
		fromVal = 0;

		animate = true;
		startDurationCount = false;

		pause = false;
		p = .0f;
	}

	public void Show ()
	{
		data.Show ();
	}

	public void TextLabelUpdate ()
	{
		if (animate) {
			if (pause) {
				p -= Time.deltaTime;
				if (p <= .0f) {
					// Update text label content and text data
					int lessThanSign = Text.IndexOf ("<");
					string first = Text.Substring (0, lessThanSign);
					string second = Text.Substring (lessThanSign + 1, Text.Length - lessThanSign - 1);
					Text = first + second;
					pause = false;
					data.content.text = first;
				}
				// Showing nothing else while paused keeps the text frozen at the marker.
				return;
			}

			// Interpolate
			t += Time.deltaTime * speed;
			// The target length is in visible characters, while Text still holds the markers not
			// yet reached.
			int len = (int)Mathf.Lerp (fromVal, toVal, t);
			
			TextToDisplay = Text.Substring (0, len);

			// Check if it has symbol
			if (TextToDisplay.Contains ("<")) {
				int lessThanSign = TextToDisplay.IndexOf ("<");
				TextToDisplay = Text.Substring (0, lessThanSign);

				// toVal already leaves every marker out, so it stays as it is.
				pause = true;
				p = pauseTime;
				return;
			}

			// End of text!!
			if (t >= 1.0f) {
				TextToDisplay = Text;
				animate = false;
				// Lets the caller start counting how long the full text has been shown.
				startDurationCount = true;
			}
		}
		// Update text label content and text data
		data.content.text = TextToDisplay;
	}
}
