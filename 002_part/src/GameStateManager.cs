/*
 * Persistent singleton that holds cross-scene game state for the excavator: profiles, GUI scaling,
 * pause, score and health, checkpoints, skins and touch routing. OnCreate runs once, guarded by
 * the static created flag. InitializeVariables must run after Excavator, switchCamera and
 * inputHandler are assigned, because it caches the driver, the rigidbodies and the input handlers
 * and starts skin discovery. On mobile platforms, Update sends touches first to the joystick check
 * and then, when no stick holds them, to tap/swipe or zoom/pan handling on the GestureController.
 * SetCheckPointData saves state into jobCheckPointData, and LoadCheckPointData restores it through
 * coroutines that pause, teleport the excavator and then reposition DynamicObjects once
 * loadExcavator is set.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using UnityEngine;

public class GameStateManager : MonoSingleton<GameStateManager>
{
	#region Singleton &Initialization
		/// <summary>
		/// Static, so it outlives any single instance; OnCreate checks and sets it, so
		/// initialization happens once even when Start also reaches it.
		/// </summary>
		public static bool created = false;
		public InGameGUI gui;
		public ExcavatorInputHandeler inputHandler;
		public SwitchCamera switchCamera;
		public ProfileManager profileManager;
		public int XP;
		public int SC;
		public int health;
		public Transform AlternativeObjectTransform;
		public CheckPointData jobCheckPointData;
		public int curJobId;
		public int curMedallionId;
		public string propertyID;
		public string bundleID;
		public string appName;
		public string appVersion;
		/// <summary>
		/// screenRes and clientID are built in OnCreate and only used as fields of the analytics
		/// URL.
		/// </summary>
		private string screenRes;
		private string clientID;
		/// <summary>
		/// Set by WWWRequest; LogAnalytics sends nothing while it is false, including while the
		/// first probe is still running.
		/// </summary>
		private bool isInternet;
		public void Start()
		{
			if(!created)
			{
				OnCreate();
			}
		}
		//guaranteed to be call only once!
		public override void OnCreate() 
		{
			if(created)
			{
				return;
			}
			DontDestroyOnLoad(this);
			// The ratios scale GUI laid out for a 1024x768 reference; a 2048x1536 screen gives 2.0
			// for both.
			horizRatio = Screen.width/1024.0f;
			vertRatio = Screen.height/768.0f;
			Application.targetFrameRate = 400;
			LowPassKernelWidthInSeconds = 0.05f;
			paused = false;
			// Scales GUI space by the ratios, reading them back through Instance; its inverse maps
			// touches back into reference space in CheckForJoyStick.
			TRSMatrix = Matrix4x4.TRS(Vector3.one, Quaternion.identity, new Vector3(MonoSingleton<GameStateManager>.Instance.horizRatio,MonoSingleton<GameStateManager>.Instance.vertRatio, 1));
			if(profileManager == null)
			{
				
				// Used only when no ProfileManager was assigned in the inspector; the profile
				// prefab is loaded from Resources by the name ProfileData.
				profileManager = new ProfileManager(this.transform);	
				profileManager.ProfileDataPrefab = (Transform)Resources.Load("ProfileData", typeof(Transform));
			}
			profileManager.LoadProfiles();	
			// This AudioSource is the one PlaySound reaches through the audio shortcut.
			gameObject.AddComponent<AudioSource>();
			audio.playOnAwake = false;
			isCameraLocked = false;
			calibrationMatrix = Matrix4x4.identity;
			created = true;
			
			screenRes = Application.platform.ToString()+":"+Screen.width+"x"+Screen.height;
			clientID = SystemInfo.deviceUniqueIdentifier;
			// Connectivity probe: a response without error sets isInternet to true, which enables
			// LogAnalytics.
			StartCoroutine(WWWRequest("http://www.google.com"));
			Screen.sleepTimeout = SleepTimeout.NeverSleep;
		}
		
		/// <summary>
		/// Waits for the request and records only whether it failed; the response body is ignored.
		/// LogAnalytics also sends its hits through this method, so a failed hit sets isInternet to
		/// false and stops later hits.
		/// </summary>
		IEnumerator WWWRequest(string request)
		{
			WWW internet = new WWW(request);
			yield return internet;
			
			if(internet.error != null)
			{
				isInternet = false;
			}
			else
			{
				isInternet = true;
			}
		}
		
		
		/// <summary>
		/// Sends one appview hit to the Google Analytics collect endpoint, only after a request has
		/// succeeded. The title, app name and client id are URL-escaped; the other values are
		/// appended as they stand.
		/// </summary>
		public void LogAnalytics(string title)
		{
			if(isInternet)
			{
					title = WWW.EscapeURL(title);
					string url = "http://www.google-analytics.com/collect?v=1"+
											"&ul=en-us"+
											"&t=appview"+
											"&sr="+screenRes+
											"&an="+WWW.EscapeURL(appName)+
											"&a=448166238"+
											"&tid="+this.propertyID+
											"&aid="+this.bundleID+
											"&cid="+WWW.EscapeURL(clientID)+
											"&_u=.sB"+
											"&av="+appVersion+
											"&_v=ma1b3"+
											"&cd="+title+
											"&qt=2500"+
											"&z=185";
					StartCoroutine(WWWRequest(url));
				
			}
		}
	#endregion
	
	
	#region Sand Box
		/// <summary>
		/// Shows or hides the terrain by moving TerrainParent to the origin or to -700 on every
		/// axis, not by deactivating it. The DeformableMesh components are toggled to match, so
		/// digging only runs while the terrain is shown.
		/// </summary>
		public void EnableSandBoxTerrain(bool bVal)
		{
				if(TerrainParent != null)
				{					
					if(bVal)
					{
						TerrainParent.transform.position = new Vector3(0,0,0);
					}
					else
					{
						TerrainParent.transform.position = new Vector3(-700,-700,-700);
					}
				}
				else
				{
					Debug.LogWarning("No Terrain Parent Assignment");
				}
			
				if(DiggableObjects != null)
				{
					foreach(DeformableMesh obj in DiggableObjects)
					{
						obj.enabled = bVal;
					}
				}
		}
	
	#endregion
	
	#region Gesture Controls	
		public enum TouchFocus{FocusOnCamera,FocusOnLeftJoyStick, FocusOnRightJoyStick};
		/// <summary>
		/// touchEvent keeps the last gesture classified by CheckforDragOrTap or CheckForZoomOrPan.
		/// </summary>
		public enum TouchInputEvent{Tapped, ZoomedIn, ZoomedOut, Panned, Swiped,QuickSwiped, Ended};
	
		/// <summary>
		/// Runs per frame for one or two touches; a touch outside both rects releases both sticks
		/// unless a stick is already held this frame, and a later touch in the same frame can re-grab one.
		/// </summary>
		void CheckForJoyStick()
		{
			if(!JoyStickHandler)
			{
				return;
			}
			// While a one-finger camera drag holds lockedOnCamera, the sticks are not checked, so
			// that drag keeps its touch.
			if(lockedOnCamera)
			{
				return;
			}
			if(!JoyStickHandler.enabled)
			{
				return;
			}
			leftHandled = false;
			rightHandled = false;
			for (int i = 0; i < Input.touchCount; i++)
			{
				if(Input.touches[i].phase == TouchPhase.Began ||
					Input.touches[i].phase == TouchPhase.Stationary ||
					Input.touches[i].phase == TouchPhase.Moved)
				{
					Vector3 touchPoint = Input.touches[i].position;
					// Touch y grows upward and GUI rects grow downward, so y is flipped first. The
					// cast to Vector4 leaves w at 0, so only the scale part of the inverse
					// applies: on a 2048x1536 screen a touch at (200,1336) becomes (200,200), then
					// (100,100).
					touchPoint.y = Screen.height - touchPoint.y;
					touchPoint = MonoSingleton<GameStateManager>.Instance.TRSMatrix.inverse * (Vector4)touchPoint;
					// The left rect is tested first, so a point inside both rects drives the left
					// stick.
					if(JoyStickHandler.LeftJoyStickRect.Contains(touchPoint))
					{
						leftHandled = true;
						JoyStickHandler.OnLeftJoyStick(Input.touches[i].position);
						lockedOnJoyStick = true;
					}
					else 
					if(JoyStickHandler.RightJoyStickRect.Contains(touchPoint))
					{
						rightHandled = true;
						JoyStickHandler.OnRightJoyStick(Input.touches[i].position);
						lockedOnJoyStick = true;
					}
					else 
					if(!leftHandled && !rightHandled)
					{
						JoyStickHandler.UnHandleJoySticks(false);
						leftHandled = false;
						rightHandled = false;
						lockedOnJoyStick = false;
					}
				}
				else 
				if(Input.touches[i].phase == TouchPhase.Ended ||
					Input.touches[i].phase == TouchPhase.Canceled)
				{
					// Lifting any finger releases the sticks if they were held, even when that
					// finger was not on a stick.
					if(lockedOnJoyStick)
					{
						lockedOnJoyStick = false;
						JoyStickHandler.UnHandleJoySticks(false);
					}
					if(lockedOnCamera)
					{
						lockedOnCamera = false;
					}
				}
			}
		}
	
		/// <summary>
		/// One-finger camera gesture. Began stores the start time, Moved and Stationary stream
		/// swipe deltas, and on release a touch no longer than tapDuration counts as a tap if its
		/// last delta is zero, otherwise as a quick swipe. For example, a finger lifted 0.15 s
		/// after Began with delta (0,0) calls OnTap.
		/// </summary>
		void CheckforDragOrTap(Touch t)
		{
			switch (t.phase)
			{
			case TouchPhase.Began:
				startTime = Time.time;
				// Swiped marks an active gesture; on release it becomes Ended unless a tap or
				// quick swipe replaces it.
				touchEvent = TouchInputEvent.Swiped;
				lockedOnCamera = true;
				break;
			case TouchPhase.Moved:
			case TouchPhase.Stationary:
					cameraHandler.OnSwipe(FixedTouchDelta(t.deltaPosition, t.deltaTime));
					lockedOnCamera = true;
					break; 
			case TouchPhase.Ended:
			case TouchPhase.Canceled:
					if(touchEvent == TouchInputEvent.Swiped)
					{
						touchEvent = TouchInputEvent.Ended;
					}
					
					float endTime = Time.time - startTime;
					if(endTime <= tapDuration)
					{
						if(t.deltaPosition == Vector2.zero)
						{
							touchEvent = TouchInputEvent.Tapped;
							cameraHandler.OnTap(t.position);
						}
						else 
						{
							touchEvent = TouchInputEvent.QuickSwiped;
							cameraHandler.OnQuickSwipe(FixedTouchDelta(t.deltaPosition, t.deltaTime));
						}
					}
					// Every release clears the camera lock and resets the handler, whatever was
					// reported.
					lockedOnCamera = false;
					cameraHandler.OnInputReset();
					break;
			}
			deltaPosition = t.deltaPosition;
			
		}
	
		/// <summary>
		/// A pinch is a distance change above ZoomLength pixels per move; smaller changes are read
		/// as a pan of the fingers' midpoint.
		/// </summary>
		void CheckForZoomOrPan(Touch t1, Touch t2)
		{
			Vector3 point1 = t1.position;
			Vector3 point2 = t2.position;
			// This holds the sum of both points; halving it below gives the midpoint.
			Vector3 midPosition = point1+point2;
			float distance = Vector3.Distance(point1, point2);
			// prevDistance updates while both fingers move, and starts anew when a finger goes down.
			if(t1.phase == TouchPhase.Began || t2.phase == TouchPhase.Began)
				prevDistance = distance;
			ZoomDelta = distance - prevDistance; 
			if(t1.phase == TouchPhase.Moved && t2.phase == TouchPhase.Moved)
			{
				// With ZoomLength 8, fingers spreading from 100 to 110 pixels apart give ZoomDelta
				// 10, a zoom in; going from 100 to 105 gives 5, which is treated as a pan.
				if(Mathf.Abs(ZoomDelta) > ZoomLength)
				{
					if(ZoomDelta < 0)
					{
						cameraHandler.OnZoom(ZoomDelta);
						touchEvent = TouchInputEvent.ZoomedOut;
					}
					if(ZoomDelta > 0)
					{
						cameraHandler.OnZoom(ZoomDelta);
						touchEvent = TouchInputEvent.ZoomedIn;
					}
				}
				else 
				{
					// The pan delta is the midpoint's movement since the previous call, as stored
					// in oldMid.
					Vector3 pivot = midPosition/2;
					deltaPosition = (Vector2)(pivot - oldMid);
					cameraHandler.OnPan(deltaPosition);
					touchEvent = TouchInputEvent.Panned;
				}
				prevDistance = distance;
			}
			//other events on reset
			if(t1.phase == TouchPhase.Ended || t1.phase == TouchPhase.Canceled)
			{
				if(t2.phase == TouchPhase.Ended || t2.phase == TouchPhase.Canceled)
				{
					cameraHandler.OnInputReset();
				}
			}
			// oldMid is updated on every call, including Began, so the first pan after a finger
			// lands is measured from the new finger positions.
			oldMid = midPosition/2;
		}
		
		/// <summary>
		/// tapDuration is in seconds, and ZoomLength is in pixels of distance change per move.
		/// </summary>
		public float tapDuration			 = 0.2f;
		public float ZoomLength = 8.0f;
		private Vector3 initPanPosition;
		private float initZoomPosition;
		Vector2 deltaPosition;
		float ZoomDelta;
		float startTime;
		float prevDistance;
		Vector3 oldMid;
		Vector3 oldPos;
		public TouchInputEvent	touchEvent;
		public TouchFocus	touchFocus;
		
		/// <summary>
		/// Rescales a touch delta by this frame's Time.deltaTime divided by the touch's own
		/// deltaTime. A delta of 10 measured over 0.02 s, in a frame of 0.01 s, gives 5. A zero
		/// touch time makes the ratio infinite or NaN, and a zero frame time makes it 0; all three
		/// fall back to 1.
		/// </summary>
		public Vector3 FixedTouchDelta(Vector3 dPosition, float deltaTime)
		{
			//we need to fix up the delta based on most recent frame time
			float multiplier = Time.deltaTime/deltaTime;
			if(multiplier == 0.0f || float.IsNaN(multiplier) || float.IsInfinity(multiplier))
			{
				multiplier = 1;						
			}
			
			return (dPosition*multiplier);
			
		}
		
		
		
	#endregion
	
	#region Skins
	/// <summary>
	/// One set of four part materials per skin; skins[0] is the set InitializeSkins matches parts
	/// against.
	/// </summary>
	[Serializable]
	public class SkinInfo
	{
		public Material mainSkin;
		public Material glass;
		public Material wheels;
		public Material tracks;
	}
	public GameObject TerrainParent;
	public DeformableMesh[] DiggableObjects;
	public SkinInfo[] skins;
	/// <summary>
	/// Per-level setup. It caches excavator components, zeroes XP and SC, empties the part lists
	/// that InitializeSkins refills, and sizes checkpoint storage to DynamicObjects. If
	/// DynamicObjects is null, jobCheckPointData keeps its previous value.
	/// </summary>
	public void InitializeVariables()
	{
		driver = Excavator.gameObject.GetComponent<ExcavatorDriver>();
		ExcavatorRigidBodies = Excavator.GetComponentsInChildren<Rigidbody>();
		excavatorMovement = Excavator.gameObject.GetComponent<ExcavatorMovement>();

		ParticleSystem[] pSystems = Excavator.GetComponentsInChildren<ParticleSystem>();
		foreach(ParticleSystem p in pSystems)
		{
			// The first particle system named Smoke is the one SetPause stops and plays.
			if(p.gameObject.name == "Smoke")
			{
				pSystem = p;
				break;
			}
		}
		switchCamera.Init();
		switchCamera.enabled = true;
		XP = 0;
		SC = 0;
		lastCheckPoint = -1; // JobSpecifics then saves the start, which brings it to 0: no checkpoint reached yet
		checkPointLoaded = true;
		excavatorObjects.Clear();
		glass.Clear();
		wheels.Clear();
		tracks.Clear();
		TmpExcavatorObjects.Clear();
		TmpGlass.Clear();
		TmpWheels.Clear();
		TmpTracks.Clear();
		// Seeds the low-pass filter with the current reading, so smoothing does not start from
		// zero.
		lowPassValue = Input.acceleration;
		JoyStickHandler = inputHandler;
		cameraHandler = switchCamera.cameraHandler;
		StartCoroutine("InitializeSkins");
		if(DynamicObjects != null)
		{
			jobCheckPointData = new CheckPointData(DynamicObjects.Length);
		}
	}
	private List<Transform> excavatorObjects = new List<Transform>();
	private List<Transform> glass = new List<Transform>();
	private List<Transform> wheels = new List<Transform>();
	private List<Transform> tracks = new List<Transform>();
	private List<Transform> TmpExcavatorObjects = new List<Transform>();
	private List<Transform> TmpGlass = new List<Transform>();
	private List<Transform> TmpWheels = new List<Transform>();
	private List<Transform> TmpTracks = new List<Transform>();
	/// <summary>
	/// Reloads profiles to read the current skin index, then gives every part found by
	/// InitializeSkins that skin's materials. Parts of the clone are included only when any were
	/// found.
	/// </summary>
	public void SetCurrentSkin()
	{
		profileManager.LoadProfiles();
		int skinID = profileManager.GetCurrentProfile().currentSkin;
		foreach(Transform t in excavatorObjects)
		{
			t.renderer.material = skins[skinID].mainSkin;
		}
		foreach(Transform t in glass)
		{
			t.renderer.material = skins[skinID].glass;
		}
		
		foreach(Transform t in wheels)
		{
			t.renderer.material = skins[skinID].wheels;
		}
		
		foreach(Transform t in tracks)
		{
			t.renderer.material = skins[skinID].tracks;
		}
		
		if(TmpExcavatorObjects.Count > 0)
		{
			foreach(Transform t in TmpExcavatorObjects)
			{
				t.renderer.material = skins[skinID].mainSkin;
			}
			foreach(Transform t in TmpGlass)
			{
				t.renderer.material = skins[skinID].glass;
			}
			
			foreach(Transform t in TmpWheels)
			{
				t.renderer.material = skins[skinID].wheels;
			}
			
			foreach(Transform t in TmpTracks)
			{
				t.renderer.material = skins[skinID].tracks;
			}
		}
	}
	/// <summary>
	/// Waits for three frame ends, then sorts every renderer under Excavator, and under an object
	/// named MovementExcavator_CLONE if one exists, by comparing its shared material with skins[0].
	/// Renderers with other materials are skipped. Matching only works while parts still carry
	/// skins[0] materials, so the lists are built before SetCurrentSkin replaces them.
	/// </summary>
	IEnumerator InitializeSkins()
	{
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		yield return new WaitForEndOfFrame();
		Transform[] children = Excavator.GetComponentsInChildren<Transform>();
		foreach(Transform t in children)
		{
			if(t.renderer && t.renderer.sharedMaterial)
			{
				if(t.renderer.sharedMaterial == skins[0].mainSkin)
				{
					excavatorObjects.Add(t);
				}
				else if(t.renderer.sharedMaterial == skins[0].tracks)
				{
					tracks.Add(t);
				}
				else if(t.renderer.sharedMaterial == skins[0].wheels)
				{
					wheels.Add(t);
				}
				else if(t.renderer.sharedMaterial == skins[0].glass)
				{
					glass.Add(t);
				}
			}
		}
		
		GameObject TmpExcavator = GameObject.Find("MovementExcavator_CLONE");
		if(TmpExcavator)
		{
			children = TmpExcavator.GetComponentsInChildren<Transform>();
			foreach(Transform t in children)
			{
				if(t.renderer && t.renderer.sharedMaterial)
				{
					if(t.renderer.sharedMaterial == skins[0].mainSkin)
					{
						TmpExcavatorObjects.Add(t);
					}
					else if(t.renderer.sharedMaterial == skins[0].tracks)
					{
						TmpTracks.Add(t);
					}
					else if(t.renderer.sharedMaterial == skins[0].wheels)
					{
						TmpWheels.Add(t);
					}
					else if(t.renderer.sharedMaterial == skins[0].glass)
					{
						TmpGlass.Add(t);
					}
				}
			}
		}
		SetCurrentSkin();
	}
	#endregion
	
	#region Game Properties
		public int CheckMeteorCollected()
		{
			int count = 0;
			// Counts the collectables entries of the current profile that equal 1.
			foreach(int i in MonoSingleton<GameStateManager>.Instance.profileManager.GetCurrentProfile().collectables)
			{
				if(i == 1)
				{
					count++;
				}
			}
			return count;
		}
		public void ResetCamera()
		{
			// Toggles only when the inner camera is not the active one.
			if(!switchCamera.InnerActive)
			{
				switchCamera.ToggleCam(false);
			}
		}
		
		/// <summary>
		/// Starts true; OnCreate sets it to false.
		/// </summary>
		private bool paused = true;
		public bool IsPaused()
		{
			return paused;
		}
		
		/// <summary>
		/// Does nothing when already in the requested state. Pausing releases the sticks, hides the
		/// input object and stops the smoke; unpausing shows the input object and plays the smoke
		/// again.
		/// </summary>
		public void SetPause(bool p)
		{
			if(paused == p)
			{
				return;
			}
			paused = p;
			if(paused)
			{																									
				// If the input object is already hidden, pausing leaves isJoyStickLocked
				// unchanged.
				if(inputHandler != null && inputHandler.gameObject.activeSelf)
				{
					isJoyStickLocked = true;
					inputHandler.UnHandleJoySticks(true);
					inputHandler.gameObject.SetActive(false);
				}
				
				if(pSystem != null)
				{
					pSystem.Stop();
				}
			}
			else
			{			
					
				if(inputHandler != null)
				{
					isJoyStickLocked = false;
					inputHandler.gameObject.SetActive(true);
				}

				if(pSystem != null)
				{
					pSystem.Play();
				}

			}
		}
		
		public bool FreePlayLevel()
		{
			// True only for the job ids listed here.
			if(curJobId == 6 ||curJobId == 7 ||curJobId == 8 ||curJobId == 12 ||curJobId == 13)
			{
				return true;
			}
			return false;
		}
	
		/// <summary>
		/// Clears the right console toggle, the track lock and the hold in one step.
		/// </summary>
		public void RemoveTracksLock()
		{
			inputHandler.right.ConsoleButtons.SetToggleValue(false);
			MonoSingleton<GameStateManager>.Instance.isTrackLocked = false;
			holdPosition = false;
		}
		public bool OldtracksLock;
		public bool disableConsoleButtons;
		/// <summary>
		/// SaveTracksLock stores the hold state, and RestoreTracksLock puts it back on both the
		/// toggle and holdPosition.
		/// </summary>
		public void SaveTracksLock()
		{
			OldtracksLock = MonoSingleton<GameStateManager>.Instance.holdPosition;
		}
	
		public void RestoreTracksLock()
		{
			inputHandler.right.ConsoleButtons.SetToggleValue(OldtracksLock);
			holdPosition = OldtracksLock;
		}
		private bool holdPosition;
		public void SetHoldPosition(bool bHold)
		{
			holdPosition = bHold;            
		}
		public bool HoldPosition()
		{
			return holdPosition;
		}
		private bool ignoreCollision;
		public void SetIgnoreCollision(bool collision)
		{
			ignoreCollision = collision;
		}
		public bool IgnoreCollision()
		{
			return ignoreCollision;
		}
		/// <summary>
		/// Advances the health meter one step per unit, then copies the meter's count instead of
		/// subtracting. An argument of zero or less only resyncs health with the meter.
		/// </summary>
		public void DeduceHealth(int health)
		{
			for(int i = 0;i < health; i++)
			{
				gui.ShowNextHealth();
			}
			this.health = gui.healthMeter.nCount;
		}

		/// <summary>
		/// Adds the argument to XP; DeduceSC does the same for SC.
		/// </summary>
		public void DeduceXP(int xp)
		{
			XP += xp;
		}
		public void DeduceSC(int sc)
		{
			SC += sc;
		}
		
		/// <summary>
		/// Left button toggles the camera; while the camera is locked it instead forces the button
		/// state back off. Right button sets hold position; while tracks are locked it forces the
		/// button back on.
		/// </summary>
		public void OnConsoleButton(JoyPadHandler.Type type, bool bVal)
		{
			if(type == JoyPadHandler.Type.Left)
			{
				if(MonoSingleton<GameStateManager>.Instance.isCameraLocked)
				{
					if(inputHandler.left.ConsoleButtons.bVal)
					{
						inputHandler.left.ConsoleButtons.bVal = false;
					}
					return;
				}
				switchCamera.ToggleCam(false);
			}
			else
			{
				if(MonoSingleton<GameStateManager>.Instance.isTrackLocked)
				{
					inputHandler.right.ConsoleButtons.bVal = true;
					return;
				}
				SetHoldPosition(bVal);
			}
			
		}
	
		public void PlaySound(AudioClip clip)
		{
			// The profile volume is divided by 1000, so a value of 500 plays at 0.5.
			audio.volume = profileManager.GetCurrentProfile().options.soundFXVolume/1000.0f;
			audio.PlayOneShot(clip);
		}
	#endregion
	
	#region Excavator Positions
		public Transform Excavator;
		private ParticleSystem pSystem;
		public ExcavatorDriver driver;
		public ExcavatorMovement excavatorMovement;
	#endregion
	
	#region Responsive GUI

	public float horizRatio;
	public float vertRatio;
	public Matrix4x4 TRSMatrix;
	private float aspectRatio;
	#endregion
	
	#region Accelerometer Settings
	public Rigidbody[] ExcavatorRigidBodies;
	private Vector3 TargetPosition;
	private Quaternion TargetRotation;
	public bool loadExcavator = false;
	public bool checkPointLoaded = false;
	public bool restarted = false;	
	public Transform[] DynamicObjects;

	public int lastCheckPoint;
	public JobSpecifics jobSpecificData;
	public PuzzleManager puzzleManager;
	public bool isTrackLocked = false;
	public bool isJoyStickLocked = false;
	public bool isCameraLocked = false;
    public bool FreePlayRestarted = false;
	public bool LevelSelectRestarted = false;
	public int MaxJobTimeInMinutes;
	public Timer timer;
	public bool CalibrationFromOptionsWindow = false;
	/// <summary>
	/// Builds the rotation that takes the rest direction (0,0,-1) to the current Acceleration field
	/// and stores its inverse. FixAcceleration then maps a device held in that pose back to the
	/// rest direction.
	/// </summary>
	public void CalibrateAccelerometer()
	{
		
		Quaternion rotateQuaternion = Quaternion.FromToRotation(new Vector3(0.0f, 0.0f, -1.0f), Acceleration);
		Matrix4x4 matrix = Matrix4x4.TRS(Vector3.zero, rotateQuaternion, new Vector3(1f,1f,1f));
		// get the inverse of the matrix
		calibrationMatrix = matrix.inverse;
	}
		
	public Matrix4x4 calibrationMatrix;
	public bool leftHandled;
	public bool rightHandled;
	public Vector3 FixAcceleration()
	{
		Vector3 accel = calibrationMatrix.MultiplyVector(LowPassFilterAccelerometer());
		return accel;
	}

	public Vector3 Acceleration;
	public float LowPassFilterFactor;
	public float AccelerometerUpdateInterval = 1.0f / 60.0f;
	public float LowPassKernelWidthInSeconds = 0.25f;
	private Vector3 lowPassValue;
	/// <summary>
	/// Exponential smoothing: once OnCreate sets the width to 0.05, the factor is (1/60)/0.05,
	/// about 0.33, so each call moves a third of the way toward the normalized raw reading. Lerp
	/// clamps factors above 1, which would return the raw reading.
	/// </summary>
	public Vector3 LowPassFilterAccelerometer()
	{
		LowPassFilterFactor = AccelerometerUpdateInterval / LowPassKernelWidthInSeconds;
		lowPassValue = Vector3.Lerp(lowPassValue, Input.acceleration.normalized, LowPassFilterFactor);

		return lowPassValue;
	}
	/// <summary>
	/// Time-weighted average of this frame's accelerometer events; it is the zero vector when there
	/// are none.
	/// </summary>
	private Vector3 AvgSamples()
	{
		float time = 0.0f;
    	Vector3 sampleSum = Vector3.zero;
		foreach(AccelerationEvent evnt in Input.accelerationEvents)
		{
			sampleSum += evnt.acceleration * evnt.deltaTime;
			time += evnt.deltaTime;			
		}
		
		if(time > 0)
		{
			sampleSum *= 1.0f / time;	
		}
		return sampleSum;
	}
	#endregion
	
	public JoyStickManager JoyStickHandler;
	public GestureController cameraHandler;
	public bool lockedOnCamera = false;
	public bool lockedOnJoyStick = false;
	
	/// <summary>
	/// The coroutine waits three physics steps before starting the asynchronous load.
	/// </summary>
	public void LoadLevel(int Level)
	{
		StartCoroutine("LoadLevelRoutine", Level);
	}
	
	public void TimerPanelty(int seconds)
	{
		timer.AddPanelty(seconds);
	}
	
	IEnumerator LoadLevelRoutine(int level)
	{
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		Application.LoadLevelAsync(level);
	}
	
	/// <summary>
	/// Restores score, health, progress and timer from jobCheckPointData, then starts
	/// MoveExcavator, which ends unpaused, and LoadDynamicObjects. checkPointLoaded stays false
	/// until LoadDynamicObjects finishes, and that coroutine waits for MoveExcavator to set
	/// loadExcavator.
	/// </summary>
	public void LoadCheckPointData()
	{
		
		checkPointLoaded = false;
		XP = jobCheckPointData.lastXP;
		SC = jobCheckPointData.lastSC;
		health = jobCheckPointData.lastHealth;
		gui.healthMeter.ResetIntermediate(health);
        TargetPosition = jobCheckPointData.position;
        TargetRotation = jobCheckPointData.rotation;
		StartCoroutine("MoveExcavator", false);
		gui.progressBar.Reset();
		gui.progressBar.SetProgressBar(jobCheckPointData.progressCount);
		timer.min = jobCheckPointData.minutes;
		timer.sec = jobCheckPointData.seconds;
		gui.ResetTimeLabel(timer.min, timer.sec);
		timer.StartTimer(0f);
		
		StartCoroutine("LoadDynamicObjects");
		switchCamera.Reset();
    }
	
	public void MoveExcavatorToTarget(Transform Target,bool paused = false)
	{
		TargetPosition = Target.position;
        TargetRotation = Target.rotation;
		StartCoroutine("MoveExcavator", paused);
	}
	
	/// <summary>
	/// Saves the position 2 units above the excavator, or above AlternativeObjectTransform for job
	/// 2. lastCheckPoint is incremented even when jobCheckPointData is null.
	/// </summary>
	public void SetCheckPointData()
	{
		if(jobCheckPointData != null)
		{		
			health = gui.healthMeter.nCount;
			jobCheckPointData.lastXP = XP;
			jobCheckPointData.lastSC = SC;
			jobCheckPointData.lastHealth = health;
			if(curJobId == 2)
			{
				jobCheckPointData.position = new Vector3(AlternativeObjectTransform.position.x,AlternativeObjectTransform.position.y+2.0f,AlternativeObjectTransform.position.z);
				jobCheckPointData.rotation = AlternativeObjectTransform.rotation;
			}
			else
			{
				jobCheckPointData.position = new Vector3(Excavator.position.x,Excavator.position.y+2.0f,Excavator.position.z);
				jobCheckPointData.rotation = Excavator.rotation;
			}
			jobCheckPointData.time = Time.time;
			jobCheckPointData.progressCount = gui.progressBar.nCount;
			jobCheckPointData.minutes = timer.min;
			jobCheckPointData.seconds = timer.sec;
			
			if(DynamicObjects != null)
			{
				for(int i = 0; i < DynamicObjects.Length; i++)
				{
					// These arrays were sized to DynamicObjects.Length in InitializeVariables.
					jobCheckPointData.DynamicObjPos[i] = DynamicObjects[i].position;
					jobCheckPointData.DynamicObjRot[i] = DynamicObjects[i].rotation;
				}
			}
		}
		lastCheckPoint++;
	}
	/// <summary>
	/// Starts repositioning only after MoveExcavator sets loadExcavator, then waits three more
	/// physics steps.
	/// </summary>
	IEnumerator LoadDynamicObjects()
	{		
		while(!loadExcavator)
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		for(int i = 0; i < DynamicObjects.Length; i++)
		{
			if(DynamicObjects[i].GetComponent<Rigidbody>())
			{
				// Objects with a Rigidbody are restored 0.1 units above the saved position; other
				// objects go exactly to it.
				DynamicObjects[i].position = jobCheckPointData.DynamicObjPos[i] + new Vector3(0,0.1f,0);
			}
			else
			{
				DynamicObjects[i].position = jobCheckPointData.DynamicObjPos[i];
			}
			DynamicObjects[i].rotation = jobCheckPointData.DynamicObjRot[i];
		}
		checkPointLoaded = true;
	}
	/// <summary>
	/// Pauses and waits for the driver to report reset. It then makes every excavator rigidbody
	/// kinematic, teleports the root with MovePosition and MoveRotation, and turns physics back on.
	/// Fixed updates separate the steps, so physics runs between changes. It ends in the requested
	/// pause state and sets loadExcavator.
	/// </summary>
	IEnumerator MoveExcavator(bool paused)
	{		
		loadExcavator = false;
		driver.Reset();
		SetPause(true);		
		yield return new WaitForFixedUpdate();

		while(!driver.isReset())
		{
			yield return new WaitForFixedUpdate();
		}
		yield return new WaitForFixedUpdate();		
		foreach(Rigidbody r in ExcavatorRigidBodies)
		{
			r.isKinematic = true;
		}
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		Excavator.rigidbody.MovePosition(TargetPosition);
		Excavator.rigidbody.MoveRotation(TargetRotation);		
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();		
		foreach(Rigidbody r in ExcavatorRigidBodies)
		{
			r.isKinematic = false;
		}
		yield return new WaitForFixedUpdate();
		yield return new WaitForFixedUpdate();
		SetPause(paused);
		loadExcavator = true;
	}
	/// <summary>
	/// The GUI is reset before the data is restored, and the job is notified last.
	/// </summary>
	public void LoadLastCheckPoint()
	{
		gui.Reset(true);
		LoadCheckPointData();
		jobSpecificData.OnLoadCheckPoint();
	}
		
	public void updateProgressBar()
	{
		gui.progressBar.IncrementProgressBar();
	}
	
	/// <summary>
	/// Marks the current job completed, saves the profile, then loads it again.
	/// </summary>
	public void OnJobSuccess()
	{
		gui.ShowJobSuccess();
		profileManager.GetCurrentProfile().jobData[curJobId].CompletedOnce = 1;
		profileManager.GetCurrentProfile().Save();
		profileManager.GetCurrentProfile().Load();
	}
	
	/// <summary>
	/// Ignores input while there is no excavator, while paused or while the camera is switching.
	/// Touches are handled only on iPhone and Android. The joystick check runs first for one or two
	/// touches, so a stick grabbed this frame keeps that touch away from the camera. Three or more
	/// touches are ignored.
	/// </summary>
	private void Update()
	{
		if(Excavator == null)return;
		if(MonoSingleton<GameStateManager>.Instance.IsPaused())
		{
			return;
		}
		if(switchCamera.switching)
		{
			return;
		}

		if(Application.platform == RuntimePlatform.IPhonePlayer ||Application.platform == RuntimePlatform.Android)
		{
			if(Input.touchCount > 0 && Input.touchCount <= 2)
			{
				CheckForJoyStick();
			}

			if(Input.touchCount == 1 && !lockedOnJoyStick)
			{
				CheckforDragOrTap(Input.touches[0]);
			}
			else if(Input.touchCount == 2 && !lockedOnJoyStick)
			{
				CheckForZoomOrPan(Input.touches[0], Input.touches[1]);
			}
		}
	}
}
