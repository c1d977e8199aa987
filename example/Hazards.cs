// The hazards of the plain job level, off the flags' road, each reached by turning on the spot (about
// two seconds of tilt) and driving forward. Turned left: a trench that is a safety violation (a
// credit, five XP, a health point and five seconds on the clock, the red flash and the foreman's
// warning, again every three seconds inside), and past it a cliff edge that fails the job. Turned
// right: a porta-potty that knocks back, a wall that raises dust, and a gas cylinder that catches
// fire, pushes the barrel beside it away and is gone. The clock's time-up text is the foreman's, and
// the job fails after it; its last minute (counting down) has the foreman urging speed. What the GUI
// does not draw (credits and XP lost, the clock in red, dust, fire) is said when it changes.
using UnityEngine;

public static partial class Scenes
{
	static void BuildHazards()
	{
		Excavator.gameObject.layer = (int)AngryBots.Layers.cText;
		HighlightGUIObject flash = Add<HighlightGUIObject>("RedFlashUp", false);
		flash.highlightTexture.type = GUIItemData.Type.Image;
		flash.highlightTexture.Image = new Texture2D { name = "RedFlash" };
		flash.highlightText.type = GUIItemData.Type.Label;
		flash.highlightColor = Color.red;
		flash.times = 2;
		flash.Speed = 4;
		flash.showHighLightText = true;
		Gui.RedFlashUp = flash;

		LevelCollider trench = Hazard<LevelCollider>("Trench", new Vector3(0, 1, -15), new Vector3(12, 4, 10), true);
		trench.PlayerObjectTags = new[] { "Excavator" };
		trench.ScoopCreditsLoss = 1;
		trench.XPLoss = 5;
		trench.healthPointsLoss = 1;
		trench.secondsPanelty = 5;
		trench.timeinForRecalculateLoss = 3;
		trench.ChuksMessageOnCollision = Foreman("Warning", 7);
		trench.ChuksMessageOnCollisionStay = Foreman("StrikeTwo", 29);
		Hazard<JobFailCollider>("CliffEdge", new Vector3(0, 1, -40), new Vector3(12, 4, 2), false);

		ToiletCollider toilet = Hazard<ToiletCollider>("PortaPotty", new Vector3(0, 1.5f, 8), new Vector3(4, 3, 2), false);
		toilet.PlayerObjectTags = new[] { "Excavator" };
		toilet.ChuksMessageOnKnock = new[] { Foreman("Knock1", 97), Foreman("Knock2", 98), Foreman("Knock3", 99) };
		toilet.ChuksMessageOnHit = new[] { Foreman("Hit1", 100), Foreman("Hit2", 101) };
		WallCollision wall = Hazard<WallCollision>("Wall", new Vector3(0, 1.5f, 16), new Vector3(8, 3, 1), false);
		wall.collisionParticleSystemPrefab = new GameObject("Dust", typeof(ParticleSystem));
		wall.collisionParticleSystemPrefab.transform.position = new Vector3(0, -10, 0);
		Explode cylinder = Hazard<Explode>("GasCylinder", new Vector3(0, 1.05f, 24), new Vector3(1, 2, 1), false);
		cylinder.gameObject.AddComponent<Rigidbody>();
		cylinder.gameObject.AddComponent<MeshRenderer>();
		cylinder.fireParticle = Part(cylinder.transform, "Fire", Vector3.zero, typeof(ParticleSystem)).GetComponent<ParticleSystem>();
		cylinder.fireParticle.gameObject.SetActive(false);
		cylinder.collisionLayer = new[] { (int)AngryBots.Layers.cText };
		cylinder.forceMultiplier = 0.02f;
		cylinder.rangeOfExplosion = 2;
		cylinder.powerOfExplosion = 3;
		cylinder.visibilityTime = cylinder.destructionTime = 0.5f;
		Transform barrel = new GameObject("Barrel", typeof(Rigidbody), typeof(BoxCollider)).transform;
		barrel.position = new Vector3(-1.5f, 0.55f, 24);

		JobFailed failed = Add<JobFailed>("JobFailed", false);
		failed.disableTime = 1;
		ChuksMessageScript timeUp = Job.timer.chukTextOnTimerEnd.AddComponent<ChuksMessageScript>();
		timeUp.showMenuOnStart = true;
		timeUp.ChuksMessages = new[] { Message(24, failed.gameObject) };
		Job.timer.EnableOnLastMin = new[] { Foreman("HurryUp", 39) };

		GameStateManager game = GameStateManager.Instance;
		Say(trench.gameObject, () => string.Format("Lost {0} credits and {1} XP{2}", game.SC, game.XP, Gui.TimeLable.showRed ? ", clock in red" : ""));
		Say(wall.gameObject, () => (GameObject.Find("Dust(Clone)") != null ? "Dust at the wall" : "No dust") + (cylinder == null ? ", the cylinder gone, the barrel moving at " + barrel.rigidbody.velocity : cylinder.fireParticle.isPlaying ? ", the cylinder on fire" : ""));
	}

	/// <summary>A root object with the component and a box collider of that size.</summary>
	static T Hazard<T>(string name, Vector3 at, Vector3 size, bool trigger) where T : Component
	{
		T hazard = Add<T>(name);
		hazard.transform.position = at;
		BoxCollider box = hazard.gameObject.AddComponent<BoxCollider>();
		box.size = size;
		box.isTrigger = trigger;
		return hazard;
	}

	/// <summary>A foreman message of one entry, off until something shows it, that shows the menu bar at its start and end.</summary>
	static GameObject Foreman(string name, int index)
	{
		ChuksMessageScript chuck = Add<ChuksMessageScript>(name, false);
		chuck.showMenuOnStart = chuck.ShowMenuOnEnd = true;
		chuck.ChuksMessages = new[] { Message(index) };
		return chuck.gameObject;
	}

	/// <summary>One entry of the foreman's table, held a second at its end, switching these on then.</summary>
	static ChuksMessageScript.ChuksMessage Message(int index, params GameObject[] enableOnEnd)
	{
		return new ChuksMessageScript.ChuksMessage { chuksMessageIndex = index, endPause = 1, EnableOnStart = new GameObject[0], DisableOnStart = new GameObject[0], EnableOnEnd = enableOnEnd, DisableOnEnd = new GameObject[0] };
	}
}
