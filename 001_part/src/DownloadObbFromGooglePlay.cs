using UnityEngine;
using System.Collections;

public class DownloadObbFromGooglePlay : MonoBehaviour
{
	private string expPath;
	private string mainPath;

	public bool buildForGooglePlay = false; // determines whether the build allows download via GooglerPlay. enable this for Google Play

	private int nextScene = 1;

	/// <summary>
	/// Without buildForGooglePlay the next scene loads at once; otherwise off Android, with no
	/// storage, or on any exception the loader stays in this scene.
	/// </summary>
	private void Start()
	{
		if (buildForGooglePlay)
		{
			try
			{
				if(!GooglePlayDownloader.RunningOnAndroid())
				{
					Log("Use GooglePlayDownloader only on Android device!");
					return;
				}

				expPath = GooglePlayDownloader.GetExpansionFilePath();
				if (expPath == null)
				{
					Log("installation failed...External storage is not available!");
					return;
				}

				mainPath = GooglePlayDownloader.GetMainOBBPath(expPath);
				
				// A null main path means the expansion file is not on the device yet, so a
				// download is started and polled.
				if(mainPath == null)
				{
					// Start to download game data
					// Game will continue after finishing downloading
					
					Log ("The game needs to download game data. It is recommanded to use WIFI connection.");
					
					try{
						// FetchOBB will start to download game data
						Log("Fetching OBB Failed...");
						GooglePlayDownloader.FetchOBB();
						// Current example just wait for main obb data
					}
					catch(System.Exception e)
					{
						print (e.ToString());
						Log("Fetching OBB Failed...");
					}
					
					// delay a little and load level once obb download is complete
					
					StartCoroutine(loadLevel()); //waste time while the FetchOBB is running in the background
					
				}
				else{
					// Game data is already there			
					Log ("expPath = " + expPath);
					Log ("Main = " + mainPath);
					// Substring assumes mainPath begins with expPath; a shorter mainPath throws
					// and lands in the outer catch.
					Log ("Main = " + mainPath.Substring(expPath.Length));	
					
					Application.LoadLevel (nextScene);
				}
			}
			catch (System.Exception e)
			{ 
				Log ("Download Failed, exiting");
				print(e.ToString ());
			}
		}
		else
			Application.LoadLevel (nextScene);
	}
	
	private void Log(string str)
	{
		print ("Scoop Log:"+str);
	}
	
	protected IEnumerator loadLevel()
	{
		bool err = false;
		
		// Polls every half second until the main expansion path exists; this loop has no time
		// limit.
		do{
			yield return new WaitForSeconds (0.5f);
			
			try
			{
				mainPath=GooglePlayDownloader.GetMainOBBPath(expPath);
				Log ("expPath = " + expPath);
				Log ("waiting: mainPath: "+mainPath);
			}
			catch (System.Exception e)
			{ 
				Log ("Download Failed, exiting");
				print(e.ToString ());
				
				Log (
					"\n\nDownload Failed"+
					"\nScoop - Excavator is designed for the latest high-end devices and will not work on all devices. "+
					"\nFor assistance with download errors and refunds, please visit http://support.example/contact/ "+
					"\nwith your device make and model (ID)."
					);
				err = true;
				break;
				
			}
		}while(mainPath == null);
		
		if (err) {
			Log ("Download Failed, exiting");
			yield return 0;
		}
		else
		{
			Log ("expPath = " + expPath);
			Log ("mainPath = " + mainPath);
			Log ("Main = " + mainPath.Substring(expPath.Length));
			
			// The file URI lets WWW open the local expansion file, cached under version 0.
			string uri = "file://" + mainPath;
			
			Log ("Trying to download obb: " + uri);
			
			WWW wwwRequest = WWW.LoadFromCacheOrDownload(uri, 0);
			
			if (!err) {
				while (!wwwRequest.isDone)
				{
					// An error leaves err set, so nextScene is never loaded and the scene stays as
					// it is.
					yield return wwwRequest;
					
					yield return new WaitForSeconds (0.5f);
					
					if(wwwRequest.error != null)
					{
						Log("Download Failed: wwwRequest error " + wwwRequest.error);
						err=true;
						Log ("Download Failed, exiting");
						
						break;
					}		
				}
			}
			if(err)
			{
				Log ("Download Failed, exiting");
			}
			else
			{
				yield return new WaitForSeconds (1);
				Application.LoadLevel (nextScene);
			}
			
		}
	}
	
}
