/*
 * Holds per-puzzle data and, on start, prepares puzzles from the current profile. It loads portal
 * keys, saves the pose of every dynamic puzzle object so OnPuzzleBoundary can restore it,
 * activates puzzles whose key is owned, and writes key prices into the five shop buttons.
 */
using UnityEngine;

public class PuzzleManager : MonoBehaviour 
{
	
	[System.Serializable]
	public class PuzzleData
	{
		/// <summary>
		/// puzzlesData and objects are indexed by puzzle id, in step with the profile's portalKey
		/// and collectables arrays.
		/// </summary>
		public OnKeyCollection PuzzleKey;
		public int keyPrice;
		public GameObject GreenFlag;
		public GameObject Collectable;
	}
	[System.Serializable]
	public class PuzzleObjects
	{
		public Transform dynamicParentObject;
		
		public Vector3[] dynamicPuzzleObjPos;
		public Quaternion[] dynamicPuzzleObjRot;
		public Transform[] dynamicPuzzleObjs;
	}
	
	
	public GameObject ChukMsgOnNotEnoughSC;
	
	public PuzzleData[] puzzlesData;
	
	public PuzzleObjects[] objects;
	
	// Use this for initialization
	void Start () 
	{
		GameStateManager.Instance.profileManager.GetCurrentProfile().LoadPortalKeys();
		
		SetPuzzleDynamicObjects();
		
		SetActivePuzzles();
		
		SetKeyPrice();
	}
	
	void SetPuzzleDynamicObjects()
	{
		foreach(PuzzleObjects m in objects)
		{
			// GetComponentsInChildren includes the parent itself at index 0, so its pose is saved
			// too; children inactive at this point are left out.
			m.dynamicPuzzleObjs = m.dynamicParentObject.GetComponentsInChildren<Transform>();
			m.dynamicPuzzleObjPos = new Vector3[m.dynamicPuzzleObjs.Length];
			m.dynamicPuzzleObjRot = new Quaternion[m.dynamicPuzzleObjs.Length];
			
			for (int i = 0; i < m.dynamicPuzzleObjs.Length; i++)
			{
				m.dynamicPuzzleObjPos[i] = m.dynamicPuzzleObjs[i].position;
				m.dynamicPuzzleObjRot[i] = m.dynamicPuzzleObjs[i].rotation;
			}
		}
	}
	
	void SetActivePuzzles()
	{
		for (int i = 0; i < puzzlesData.Length; i++)
		{
			// A portalKey value of 1 means that puzzle's key is owned.
			if(GameStateManager.Instance.profileManager.GetCurrentProfile().portalKey[i] == 1)
				puzzlesData[i].PuzzleKey.ActivePuzzle();
		}
	}
	
	void SetKeyPrice()
	{
		// Needs at least five entries in puzzlesData; a price of 250 shows as "$250", and the
		// disabled text is copied so both button states read the same.
		GameStateManager.Instance.gui.ShopKey1.content.text = '$'+puzzlesData[0].keyPrice.ToString();
		GameStateManager.Instance.gui.ShopKey1.disabledContent.text = GameStateManager.Instance.gui.ShopKey1.content.text;
		
		GameStateManager.Instance.gui.ShopKey2.content.text = '$'+puzzlesData[1].keyPrice.ToString();
		GameStateManager.Instance.gui.ShopKey2.disabledContent.text = GameStateManager.Instance.gui.ShopKey2.content.text;
		
		GameStateManager.Instance.gui.ShopKey3.content.text = '$'+puzzlesData[2].keyPrice.ToString();
		GameStateManager.Instance.gui.ShopKey3.disabledContent.text = GameStateManager.Instance.gui.ShopKey3.content.text;
		
		GameStateManager.Instance.gui.ShopKey4.content.text = '$'+puzzlesData[3].keyPrice.ToString();
		GameStateManager.Instance.gui.ShopKey4.disabledContent.text = GameStateManager.Instance.gui.ShopKey4.content.text;
		
		GameStateManager.Instance.gui.ShopKey5.content.text = '$'+puzzlesData[4].keyPrice.ToString();
		GameStateManager.Instance.gui.ShopKey5.disabledContent.text = GameStateManager.Instance.gui.ShopKey5.content.text;
	}
}
