/*
 * Begins loading the scene at build index scene asynchronously as soon as this component starts.
 */
using UnityEngine;

public class Loader : MonoBehaviour {
public int scene;
	void Start(){
	Application.LoadLevelAsync(scene);
	}
}
