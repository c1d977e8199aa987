/*
 * Base component holding joystick screen areas and a texture, with empty virtual handlers for
 * subclasses to override.
 */
using UnityEngine;

public class JoyStickManager : MonoBehaviour {
public Rect LeftJoyStickRect;
public Rect RightJoyStickRect;
public Texture JoyStickExtentTexture;
public virtual void OnLeftJoyStick(Vector3 position){}
public virtual void OnRightJoyStick(Vector3 position){}
public virtual void UnHandleJoySticks(bool instant=false){}
}
