using UnityEngine;

public class ScreenShot : MonoBehaviour {
	public string folder = "ScreenShotFolder";
	public int frameRate = 25;
	
	/// <summary>
	/// Fixing captureFramerate makes game time advance 1/frameRate per frame, so the frames play
	/// back at a steady speed.
	/// </summary>
	void Start() {
		// set the desired frame rate
		Time.captureFramerate = frameRate;
		realFolder = folder;
		int i = 1;
		// Adds a number to the folder name until an unused one is found, for example
		// ScreenShotFolder, then ScreenShotFolder1, then ScreenShotFolder2.
		while(System.IO.Directory.Exists(realFolder)){
			realFolder=folder+i;
			i++;
		}
		System.IO.Directory.CreateDirectory(realFolder);
	}
	
	/// <summary>
	/// Writes one PNG every frame, named after Time.frameCount padded to four digits.
	/// </summary>
	void Update() {
		// append the frame number to the folder
		string name = string.Format("{0}/{1:D04} shot.png", realFolder, Time.frameCount );
		
		// capture the screenshot to the specified file
		Application.CaptureScreenshot( name );
	}
private string realFolder = string.Empty;
}
