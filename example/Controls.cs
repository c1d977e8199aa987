// What the controls need in the job level: the joypads' sixteen sector textures (inner and outer
// ring), a wheel on each track, levers and wheels with the tilt a scene gives them, and what the GUI
// does not draw (the arm's joint angles and sounds, a stick shown red, the machine's place, speed,
// engine pitch, tracks, levers and wheels), said when it changes.
using System;
using UnityEngine;

public static partial class Scenes
{
	static void BuildControls()
	{
		ExcavatorInputHandeler input = Job.inputHandler;
		foreach (JoyPadHandler pad in new[] { input.left, input.right })
		{
			pad.JoyPadInnerTextures = new Texture[16];
			pad.JoyPadOuterTextures = new Texture[16];
			for (int i = 0; i < 16; i++)
			{
				pad.JoyPadInnerTextures[i] = new Texture2D { name = "Inner" + i };
				pad.JoyPadOuterTextures[i] = new Texture2D { name = "Outer" + i };
			}
		}
		ExcavatorMovement movement = Excavator.GetComponent<ExcavatorMovement>();
		movement.LeftWheels = new[] { Part(movement.LeftTracks, "LeftWheel", Vector3.zero) };
		movement.RightWheels = new[] { Part(movement.RightTracks, "RightWheel", Vector3.zero) };
		movement.LeftWheels[0].localRotation = movement.RightWheels[0].localRotation = Quaternion.Euler(0, 0, 90);
		movement.LeftLever.localRotation = movement.RightLever.localRotation = Quaternion.Euler(10, 0, 0);

		ExcavatorDriver driver = Excavator.GetComponent<ExcavatorDriver>();
		Func<ExcavatorDriver.DriverObjects, string> joint = j => string.Format("{0:F2}{1}", j.rotateObjHost.curAngle,
			j.rotateObjHost.audio.isPlaying ? " (" + j.rotateObjHost.audio.clip.name + " at " + j.rotateObjHost.audio.volume.ToString("F2") + ")" : "");
		Say(Excavator.gameObject, () => "Arm: cab " + joint(driver.Cab) + ", boom " + joint(driver.Boom) + ", stick " + joint(driver.Stick) + ", bucket " + joint(driver.Bucket));
		Say(input.gameObject, () => "Sticks shown red: left " + input.left.showRed + ", right " + input.right.showRed);
		Say(Excavator.gameObject, () => string.Format("Excavator at {0} facing {1:F1}, speed {2:F2}, turning {3:F2}, engine pitch {4:F2} at {5:F2}",
			Excavator.position, Excavator.eulerAngles.y, movement.Velocity, movement.AngularVelocity, movement.audioSource.pitch, movement.audioSource.volume));
		Say(Excavator.gameObject, () => string.Format("Tracks {0:F2} {1:F2}, levers {2} {3}, wheels {4} {5}",
			movement.LeftTracks.renderer.sharedMaterial.mainTextureOffset.x, movement.RightTracks.renderer.sharedMaterial.mainTextureOffset.x,
			movement.LeftLever.localRotation.eulerAngles, movement.RightLever.localRotation.eulerAngles,
			movement.LeftWheels[0].localRotation.eulerAngles, movement.RightWheels[0].localRotation.eulerAngles));
	}
}
