/*
 * Plays a teleport transition that moves copies of meshes onto matching meshes under dest, while
 * the shared camera follows helper transforms. Start pairs meshes by name, adds a TeleportEffect
 * to each copy, and deactivates the object once every effect reports initialized. Each later
 * activation snaps the copies onto dest, hides dest's renderers and points the camera at the
 * source transforms. StartAnimation then moves every copy, LateUpdate waits until none is
 * animating, and RestoreObjects hands the camera back to the dest transforms, shows dest again and
 * deactivates the object.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;

public class MoveToExcavator : MonoBehaviour {
	
	/// <summary>
	/// Pairs one moving mesh (source) with its matching mesh under dest, plus the TeleportEffect
	/// that Start added to the source.
	/// </summary>
	public class Transforms
	{
		public Transform source;
		public Transform dest;
		public TeleportEffect effect;
		
		public void Animate()
		{
			this.effect.To = this.dest.transform;
			effect.StartMove();
		}
		
		public void UpdateTransform()
		{
			// Snaps the source to the target's world pose. OnEnable calls this for every pair
			// before it repoints the camera.
			source.position = dest.position;
			source.rotation = dest.rotation;
		}
	}
	
	List<Transforms> transforms = new List<Transforms>();
	
	public Transform dest;

	
	public bool updateFollowCamPosition = false;
	
	public Transform sourceFollowCamPosition;
	public Transform destFollowCamPosition;
	public Transform sourceConstFollowCamPosition;
	public Transform destConstFollowCamPosition;
	public Transform sourceCameraParent;
	public Transform destCameraParent;
	public Transform sourceCameraTarget;
	public Transform destCameraTarget;
	
	private bool initialized = false;
	
	public GameObject[] enableOnStartAnimation;
	public GameObject[] disbaleOnStartAnimation;
	public GameObject[] enableOnEndAnimation;
	public GameObject[] disbaleOnEndAnimation;
	
	void OnEnable()
	{
		// On the first activation OnEnable runs before Start, so this guard skips the camera setup
		// until the pairs exist. That first activation only builds the pairs and then deactivates
		// the object.
		if(!initialized) return;

      	// dest's own renderers stay hidden while the copies stand in for them, and RestoreObjects
      	// turns them back on.
      	MeshRenderer[] mr = dest.GetComponentsInChildren<MeshRenderer>(); 
		foreach(MeshRenderer r in mr)
		{
			r.enabled = false;
		}
		
		foreach(Transforms t in transforms)
		{
			t.UpdateTransform();
		}

        sourceFollowCamPosition.position = destFollowCamPosition.position;
        sourceFollowCamPosition.rotation = destFollowCamPosition.rotation;
        sourceConstFollowCamPosition.position = destConstFollowCamPosition.position;
        sourceConstFollowCamPosition.rotation = destConstFollowCamPosition.rotation;

        MonoSingleton<GameStateManager>.Instance.switchCamera.FollowCamTransform = sourceFollowCamPosition;
        MonoSingleton<GameStateManager>.Instance.switchCamera.ResetFollowCam = sourceConstFollowCamPosition;
        MonoSingleton<GameStateManager>.Instance.switchCamera.InnerCamera.transform.parent = sourceCameraParent;
        MonoSingleton<GameStateManager>.Instance.switchCamera.cameraHandler.target = sourceCameraTarget;
        MonoSingleton<GameStateManager>.Instance.switchCamera.cameraHandler.FollowCamTransform = sourceFollowCamPosition;

        // This stays true until RestoreObjects clears it, two frame ends after the move finishes.
        MonoSingleton<GameStateManager>.Instance.switchCamera.cameraHandler.animating = true;
        MonoSingleton<GameStateManager>.Instance.switchCamera.ToggleCam(true);
        
		
	}
	
	void OnDisable()
	{
		if (MonoSingleton<GameStateManager>.Quitting) 
		{
			return;
		}
		
		if(!initialized) return;

	}
	
	public void Start()
	{
		// Find Animated Children              
		MeshFilter[] mfR = dest.GetComponentsInChildren<MeshFilter>(); 
		// Meshes are paired by shared mesh name, so mesh names under dest must match these; each
		// mesh under dest takes the first copy of its name not yet taken, wherever it sits.
		MeshFilter[] mfE = GetComponentsInChildren<MeshFilter>();
		
		// A mesh of this object with no name match under dest gets no pair and is never moved. A
		// dest mesh with no match is skipped.
		int l = mfE.Length;
		for(int i =0; i< mfR.Length; i++)
		{
			for(int k = 0; k< l; k++)
		    {
				if(mfE[k] != null && mfR[i].sharedMesh.name == mfE[k].sharedMesh.name)
				{
					Transforms t = new Transforms();
					t.source = mfE[k].transform;
					t.effect = t.source.gameObject.AddComponent<TeleportEffect>();
					t.dest = mfR[i].transform; 
					transforms.Add(t);
					// Nulling marks this copy as taken, so the null check above skips it for later
					// dest meshes.
					mfE[k] = null;
					break;
				}
			}
		}
		initialized = true;

		StartCoroutine("CheckInitializaion");
	}
	
	IEnumerator CheckInitializaion()
	{
		TeleportEffect[] teleportEffectObjs = GetComponentsInChildren<TeleportEffect>();
		int count = 0;
		// Polls once per frame end until every TeleportEffect child reports initialized. With no
		// such children the count is zero, so the object deactivates at once.
		while(count != teleportEffectObjs.Length)
		{
			count = 0;
			foreach( TeleportEffect t in teleportEffectObjs)
			{
				if(t.initialized)
				{
					count++;
				}
			}
			yield return new WaitForEndOfFrame();
		}
		
		gameObject.SetActive(false);
		
	}
	bool started = false;
	
	public void StartAnimation() 
	{
		started = false;
		
		foreach(GameObject g in enableOnStartAnimation)
		{
	  		g.SetActive(true);
		}
		foreach(GameObject g in disbaleOnStartAnimation)
		{
	 		g.SetActive(false);
		}
		
		foreach(Transforms t in transforms)
		{
			t.Animate();
		}
		started = true;
		
	}
	
	public void LateUpdate() 
	{
		if(started)
		{
			int count = 0;
			foreach(Transforms t in transforms)
			{
				if(!t.effect.animating)
				{
					count++;
				}
			}
			// With an empty pair list the count is zero and matches at once, so restoring starts
			// on the first LateUpdate after StartAnimation.
			if(count == transforms.Count)
			{
				StartCoroutine("RestoreObjects");
			}
		}
	}
	
	IEnumerator RestoreObjects()
	{

		// This is cleared before the first yield, so the next LateUpdate does not start a second
		// restore.
		started = false;

       
        MonoSingleton<GameStateManager>.Instance.switchCamera.FollowCamTransform = destFollowCamPosition;
        MonoSingleton<GameStateManager>.Instance.switchCamera.ResetFollowCam = destConstFollowCamPosition;
        MonoSingleton<GameStateManager>.Instance.switchCamera.InnerCamera.transform.parent = destCameraParent;
        MonoSingleton<GameStateManager>.Instance.switchCamera.cameraHandler.FollowCamTransform = destFollowCamPosition;
        MonoSingleton<GameStateManager>.Instance.switchCamera.cameraHandler.target = destCameraTarget;
		
        foreach(GameObject g in enableOnEndAnimation)
		{
	  		g.SetActive(true);
		}
		foreach(GameObject g in disbaleOnEndAnimation)
		{
	 		g.SetActive(false);
		}
        
        yield return new WaitForEndOfFrame();
        // Restore Objects
		
		if(dest)
		{
			MeshRenderer[] mr = dest.GetComponentsInChildren<MeshRenderer>(); 
			foreach(MeshRenderer r in mr)
			{
				r.enabled = true;
			}
		}
		
		
		yield return new WaitForEndOfFrame();

        MonoSingleton<GameStateManager>.Instance.switchCamera.cameraHandler.animating = false;
		// Deactivating ends the sequence. OnCollectable.LateUpdate watches for this to unpause the
		// game.
		this.gameObject.SetActive(false);		
	}
	
}
