/*
 * Checks the scene editor through typed commands and single touches. It covers the chosen job's
 * dress, hair and props on the doll, and material cycling by tap. It also covers the icon bar's
 * snapping and its ends, spawning, dropping, dragging, twisting and trashing props, the cap on
 * props, and turning the backdrop. Props are found by their tag, and the bar's place by the local
 * x of PropRoot.
 */
using System.Linq;
using UnityEngine;
using Xunit;

public class EditorTests : GameTest
{
	/// <summary>
	/// Every object tagged Props, so a count or Single checks how many stand on the stage.
	/// </summary>
	static GameObject[] Props => GameObject.FindGameObjectsWithTag ("Props");
	static float BarX => Find ("PropRoot").transform.localPosition.x;

	[Fact]
	public void DollWearsTheJobsDressAndHairAndATapCyclesTheDressMaterial ()
	{
		// Four left swipes bring the tennis player's job to the front.
		ToEditor ("left", "left", "left", "left");
		Assert.Equal (AppSettings.TENNIS_PLAYER, Registry.selectedBarbie);
		Assert.Null (Find ("Hair1"));
		Assert.NotNull (Find ("Hair2"));
		// Exactly one of the eight job outfits is in the scene.
		Assert.Equal (new[] { "TennisPlayer" }, dresses.Where (job => Find (job) != null));
		Assert.NotNull (Find ("Racquet"));
		Assert.NotNull (Find ("TennisBall"));
		Assert.Null (Find ("Oscar"));
		Assert.True (Get<Animation> ("Doll").IsPlaying ("_Barbie_Idle_Tennis"));
		Assert.Equal ("Dress1", Get<Renderer> ("Mesh").sharedMaterial.name);
		// Each tap on the doll moves to the next dress material, wrapping from Dress3 back to
		// Dress1.
		foreach (string material in new[] { "Dress2", "Dress3", "Dress1" }) {
			Play ("tap 240 400");
			Assert.Equal (material, Get<Renderer> ("Mesh").sharedMaterial.name);
		}
	}

	/// <summary>One finger, frame by frame: ten frames of moving, one of anything else.</summary>
	static void Touch (TouchPhase phase, float x, float y)
	{
		// A move spans ten frames so the game sees a drag over time; every other phase lasts one
		// frame.
		for (int i = phase == TouchPhase.Moved ? 10 : 1; i > 0; i--) {
			Input.SetTouch (new Touch { phase = phase, position = new Vector2 (x, y) });
			Engine.Frame ();
		}
		// Clearing the touch keeps it from showing up in later frames.
		Input.SetTouch (null);
	}

	static readonly string[] dresses = { "Actress", "Rockstar", "Doctress", "Artist", "TennisPlayer", "Dancer", "Lifeguard", "Chef" };

	[Fact]
	public void IconBarStartsOnTheJobsIconsSnapsToWholeSlotsAndStaysInTheList ()
	{
		ToEditor ("left");
		Assert.Equal (-600f, BarX);
		// Dragging 80 pixels left moves the bar from -600 to -750; a snap forward from there lands
		// on -1200.
		Play ("drag 240 60 160 60");
		Assert.Equal (-750f, BarX);
		Play ("press SceneEditor SnapIconBarToNext");
		Assert.Equal (-1200f, BarX);
		Play ("press SceneEditor SnapIconBarToPrevious", "press SceneEditor SnapIconBarToPrevious", "press SceneEditor SnapIconBarToPrevious");
		Assert.Equal (-150f, BarX);
		for (int i = 0; i < 8; i++)
			Play ("press SceneEditor SnapIconBarToNext");
		// Eight more snaps stop at -3300, the end of the list, rather than going on.
		Assert.Equal (-3300f, BarX);

		// The icon now in the middle is the second-to-last one; pulling it up spawns its prop.
		Play ("drag 240 60 120 250");
		Assert.Equal ("Prop_22(Clone)", Props.Single ().name);
		Assert.Equal (-3300f, BarX);
	}

	[Fact]
	public void PropsSpawnDropSelectDragTwistAndGetRemovedOnCollisionOrTrash ()
	{
		ToEditor ();
		// Released at (120, 250), the prop lands near world point (-120, 1, -270), within 15
		// units.
		string output = Play ("drag 240 60 120 250");
		var prop = Props.Single ();
		Assert.Equal ("Prop_1(Clone)", prop.name);
		Assert.Same (Registry.currentScene.transform, prop.transform.parent);
		Assert.InRange (Vector3.Distance (prop.transform.position, new Vector3 (-120, 1, -270)), 0, 15);
		Assert.NotNull (Find ("Highlight"));
		Assert.Contains ("plays Spawn", output);
		Assert.Contains ("plays Drop", output);

		// Dropped on the doll, then on the first prop: both removed.
		Assert.Contains ("plays Trash", Play ("drag 90 60 240 400"));
		Assert.Contains ("plays Trash", Play ("drag 390 60 130 260"));
		Assert.Single (Props);

		// Near the doll while dragging it takes the wrong-position look.
		Play ("tap 90 60");
		Assert.NotNull (Find ("Solid"));
		// Touching the prop selects it, moving near the doll shows the wrong-position look, and
		// moving away shows the draggable one; release leaves it near (80, 1, 30).
		Touch (TouchPhase.Began, 120, 250);
		Assert.NotNull (Find ("Highlight"));
		Touch (TouchPhase.Moved, 240, 420);
		Assert.NotNull (Find ("WrongPosition"));
		Touch (TouchPhase.Moved, 320, 550);
		Assert.NotNull (Find ("Draggable"));
		Touch (TouchPhase.Ended, 320, 550);
		Assert.InRange (Vector3.Distance (prop.transform.position, new Vector3 (80, 1, 30)), 0, 15);

		// The twist turns the selected prop about y by 30 degrees; a drag to the top of the screen
		// trashes it.
		Play ("tap 320 550", "twist 30");
		Assert.Equal (30f, prop.transform.eulerAngles.y, 2);
		Assert.Contains ("plays Trash", Play ("drag 320 550 320 50"));
		Assert.Empty (Props);
	}

	[Fact]
	public void AtMostTwelvePropsStandOnTheStage ()
	{
		ToEditor ();
		// Sixteen drops over a 4 by 4 grid leave only twelve props.
		foreach (int x in new[] { 80, 160, 320, 400 })
			foreach (int y in new[] { 150, 270, 530, 650 })
				Play ("drag 240 60 " + x + " " + y);
		Assert.Equal (12, Props.Length);
	}

	[Fact]
	public void BackdropDragTurnsSceneAndDollAndDoubleTapTurnsThemBack ()
	{
		ToEditor ();
		// Dragging from the left edge turns the scene to 270 and the doll to 90, and the prop
		// turns with the scene.
		Play ("drag 240 60 120 250", "drag 30 400 90 400");
		var scene = Registry.currentScene.transform;
		var doll = Find ("Doll").transform;
		Assert.Equal (270f, scene.eulerAngles.y, 2);
		Assert.Equal (90f, doll.eulerAngles.y, 2);
		Assert.InRange (Props.Single ().transform.position.x, 120, 180);

		// A double tap after tapping the bar leaves the scene's angle alone; after tapping the
		// doll, both turn back.
		Play ("tap 90 60", "doubletap", "wait 0.5");
		Assert.Equal (270f, scene.eulerAngles.y, 2);
		Play ("tap 240 400", "doubletap", "wait 0.5");
		Assert.Equal (0f, scene.eulerAngles.y, 2);
		Assert.Equal (180f, doll.eulerAngles.y, 2);

		// The scene object lives on across the round trip to the AR view; leaving to job selection
		// drops it and its root.
		var kept = Registry.currentScene;
		Assert.Contains ("[LEVEL] ARView", Play ("press SceneEditor GoToARView"));
		Assert.Contains ("[LEVEL] SceneEditor", Play ("press ARView ReturnToSceneConfig", "wait 0.1"));
		Assert.Same (kept, Registry.currentScene);
		Assert.Single (Props);
		Assert.Contains ("[LEVEL] JobSelection", Play ("key escape"));
		Assert.Null (Registry.currentScene);
		Assert.Null (Find ("SceneRoot"));
	}
}
