// The levels that Application.LoadLevel names, built in code (no scene files, blank art) as the
// objects that each level's scripts look up. Each level's controller sits on an object named after
// the level. The screen is 480 x 800; in SceneEditor and ARView the main camera looks down on the
// stage with one world unit a pixel, the screen's centre over the doll at (0, 0, -120).
using System.Collections.Generic;
using UnityEngine;

static class Levels
{
	static readonly string[] jobs = { "Actress", "Rockstar", "Doctress", "Artist", "TennisPlayer", "Dancer", "Lifeguard", "Chef" };

	static readonly string[] props = { "Blocknote1", "Oscar", "Pen", "Brush", "Bucket", "Palette", "Bowl", "Cookbook", "Spoon",
		"Blocknote2", "Thermometer", "Binocular", "Whistle", "Guitar1", "Guitar2", "Racquet", "TennisBall" };

	static readonly string[] clips = { "Actress_DivaPose", "Actress_RiseOscar_PU", "Actress_SignAutograph_PU",
		"Rockstar_Pose", "Rockstar_PowerChords", "Rockstar_Strumming", "Doctor_Pose", "Doctor_ReadChart_PU", "Doctor_Thermometer_PU",
		"Artist_Measures", "Artist_MixPalette", "Artist_Paint", "Lifeguard_Greets", "Lifeguard_Scanning_PU", "Lifeguard_Whistle_PU",
		"Tennis_Dribble", "Tennis_Pose", "Tennis_Serve", "Chef_MixBowl_PU", "Chef_ReadBook_PU", "Chef_Taste_PU",
		"Dancer_Pose1", "Dancer_Pose2", "Dancer_Stretching" };

	public static void Register ()
	{
		Engine.Register ("MainMenu", MainMenu);
		Engine.Register ("HowToPlay", HowToPlay);
		Engine.Register ("Options", () => { Make ("Options").AddComponent<OptionsCrtl> (); Make ("SliderSound").AddComponent<UISlider> (); });
		Engine.Register ("Legal", () => Make ("Legal").AddComponent<LegalCtrl> ());
		Engine.Register ("JobSelection", JobSelection);
		Engine.Register ("Loading", () => Make ("Loading").AddComponent<LoadingCtrl> ());
		Engine.Register ("SceneEditor", SceneEditor);
		Engine.Register ("ARView", ARView);
	}

	static GameObject Make (string name, GameObject parent = null, float x = 0, float y = 0, float z = 0, string tag = "Untagged")
	{
		var go = new GameObject (name) { tag = tag };
		if (parent)
			go.transform.parent = parent.transform;
		go.transform.localPosition = new Vector3 (x, y, z);
		return go;
	}

	static GameObject Box (GameObject go, Vector3 center, Vector3 size)
	{
		var box = go.AddComponent<Collider> ();
		box.center = center;
		box.size = size;
		return go;
	}

	static Gradient Ramp (Color from, Color to) => new Gradient { colorKeys = new[] { new GradientColorKey (from, 0), new GradientColorKey (to, 1) } };

	static void MainMenu ()
	{
		Make ("MainMenu").AddComponent<MainMenuCtrl> ();
		var swing = Make ("Logo", null, 0, 250).AddComponent<SinRotationAnimator> ();
		swing.minAngle = -10;
		swing.maxAngle = 10;
		swing.rotationSpeed = 2;
	}

	static void HowToPlay ()
	{
		var ctrl = Make ("HowToPlay").AddComponent<HowToPlayCtrl> ();
		ctrl.tutorialPages = new List<GameObject> ();
		for (int i = 1; i <= 3; i++) {
			var page = Make ("Page" + i);
			page.AddComponent<UITexture> ().alpha = i == 1 ? 1 : 0;
			if (i > 1)
				page.transform.localScale = new Vector3 (1.5f, 1.5f, 1);
			ctrl.tutorialPages.Add (page);
		}
		Make ("PageNum").AddComponent<UILabel> ().text = "1 / 3";
	}

	/// <summary>Eight markers on a ring seen from above: marker 1 at the front (y -200), marker 5 at the back (y 56.5).</summary>
	static void JobSelection ()
	{
		var root = Make ("JobSelection");
		root.AddComponent<AudioSource> ().clip = new AudioClip ("Swipe");
		var ctrl = root.AddComponent<JobSelectionCtrl> ();
		ctrl.jobIcons = new List<GameObject> ();
		ctrl.jobNameLabels = new List<GameObject> ();
		ctrl.jobImage = new List<GameObject> ();
		ctrl.positionMarker = new List<GameObject> ();
		for (int i = 0; i < 8; i++) {
			double angle = i * System.Math.PI / 4;
			ctrl.positionMarker.Add (Make ("Marker_" + (i + 1), null, (float)(180 * System.Math.Sin (angle)), (float)(-200 + 128.25 * (1 - System.Math.Cos (angle)))));
			ctrl.jobImage.Add (Make ("Job_" + (i + 1)));
			ctrl.jobImage[i].AddComponent<UISprite> ();
			ctrl.jobIcons.Add (Make ("JobIcon_" + (i + 1)));
			ctrl.jobNameLabels.Add (Make ("JobName_" + (i + 1)));
			ctrl.jobNameLabels[i].AddComponent<UILabel> ().text = jobs[i];
			ctrl.jobIcons[i].SetActive (i == 0);
			ctrl.jobNameLabels[i].SetActive (i == 0);
		}
		Make ("SelectedPlace", null, 0, -200);
	}

	static void MainCamera ()
	{
		var camera = Make ("MainCamera", null, 0, 500, -120, "MainCamera");
		camera.transform.eulerAngles = new Vector3 (90, 0, 0);
		camera.AddComponent<Camera> ().orthographicSize = 400;
	}

	/// <summary>
	/// The stage spans screen x 60..420 and y 120..680, the backdrop the rest; the doll stands at the
	/// screen's centre; the icons sit at screen y 60, three to a page at x 90, 240 and 390.
	/// </summary>
	static void SceneEditor ()
	{
		MainCamera ();
		var gui = Make ("UIRoot", null, 5000);
		Make ("GUICamera", gui, 0, 0, -100, "GUICamera").AddComponent<Camera> ().orthographicSize = 400;
		var bar = Make ("PropRoot", Make ("BottomAnchor", gui, 0, -410));
		var stage = Box (Make ("Stage", null, 0, 0, -120, "SceneGround"), Vector3.zero, new Vector3 (360, 2, 560));
		stage.layer = LayerMask.NameToLayer ("SceneGround");
		Box (Make ("Backdrop", null, 0, -50, -120), Vector3.zero, new Vector3 (2000, 2, 2000));
		Doll ();
		var root = Make ("SceneEditor");
		root.AddComponent<AudioSource> ();
		var ctrl = root.AddComponent<SceneCtrl> ();
		ctrl.spawnObject = new AudioClip ("Spawn");
		ctrl.dropObject = new AudioClip ("Drop");
		ctrl.destroyObject = new AudioClip ("Trash");
		ctrl.rotateObject = new AudioClip ("Rotate");
		ctrl.customizeBarbie = new AudioClip ("Customize");
		ctrl.moveObjectTolerance = 10;
		ctrl.propsPrefabs = new List<GameObject> ();
		for (int i = 0; i < 3 * jobs.Length; i++) {
			Box (Make ("Icon_" + i, bar, i * 150, 0, 0, "Icons"), Vector3.zero, new Vector3 (120, 100, 10));
			var prop = Engine.Prefab (Box (Make ("Prop_" + i, null, 0, 0, 0, "Props"), new Vector3 (0, 20, 0), new Vector3 (40, 40, 40)));
			Make ("Solid", prop).AddComponent<Animation> ().AddClip ("Prop_" + i + "_Play", 1, false);
			foreach (string look in new[] { "Draggable", "WrongPosition", "Highlight" })
				Make (look, prop);
			prop.AddComponent<PropDataCtrl> ();
			ctrl.propsPrefabs.Add (prop);
		}
	}

	static void ARView ()
	{
		MainCamera ();
		Doll ().transform.parent = Make ("VisibilityNode", Make ("ImageTarget", null, 0, 0, -120)).transform;
		var root = Make ("ARView");
		root.AddComponent<AudioSource> ().clip = new AudioClip ("Shutter");
		var ctrl = root.AddComponent<ARViewCtrl> ();
		ctrl.guiRoot = Make ("GUI");
		ctrl.flashLocator = Make ("FlashLocator", null, 0, 300, -120);
		ctrl.photoSavedMessage = Make ("PhotoSaved", ctrl.guiRoot);
		ctrl.photoSavedMessage.AddComponent<UILabel> ().text = "Photo saved";
		ctrl.flashParticlePrefab = Engine.Prefab (Make ("Flash"));
		ctrl.flashParticlePrefab.AddComponent<Flash> ();
	}

	/// <summary>The doll, with the clips that BarbieCtrl plays, its hair, dresses, props and sounds.</summary>
	static GameObject Doll ()
	{
		var doll = Box (Make ("Doll", null, 0, 0, -120, "BarbieModel"), new Vector3 (0, 150, 0), new Vector3 (80, 300, 80));
		var animation = doll.AddComponent<Animation> ();
		foreach (string idle in new[] { "Tennis", "Artist", "Rockstar" })
			animation.AddClip ("_Barbie_Idle_" + idle, 2, true);
		animation.AddClip ("_Barbie_PopUpProp", 0.5f, false);
		foreach (string clip in clips)
			animation.AddClip (clip, 1.5f, false);
		doll.AddComponent<AudioSource> ();
		var ctrl = doll.AddComponent<BarbieCtrl> ();
		ctrl.barbieModelHair1 = Make ("Hair1", doll);
		ctrl.barbieModelHair2 = Make ("Hair2", doll);
		ctrl.barbieJobDresses = new List<GameObject> ();
		foreach (string job in jobs) {
			var dress = Make (job, doll);
			Make ("Mesh", dress).AddComponent<SkinnedMeshRenderer> ().sharedMaterial = new Material ("Dress1");
			ctrl.barbieJobDresses.Add (dress);
		}
		ctrl.barbieJobProps = new List<GameObject> ();
		foreach (string prop in props)
			ctrl.barbieJobProps.Add (Make (prop, doll));
		ctrl.barbieAudioClips = new List<AudioClip> { new AudioClip ("Pop"), new AudioClip ("Whistle"), new AudioClip ("Applause") };
		var body = Make ("Body", doll);
		body.AddComponent<SkinnedMeshRenderer> ().sharedMaterial = new Material ("Skin");
		var ramps = body.AddComponent<RampShaderTextures> ();
		ramps.shadingRamp = Ramp (new Color (0.3f, 0.2f, 0.2f, 1), Color.white);
		ramps.rimRamp = Ramp (Color.black, Color.white);
		doll.transform.eulerAngles = new Vector3 (0, 180, 0);
		return doll;
	}
}

/// <summary>The engine's flash particle effect: it ends itself after its short life.</summary>
class Flash : MonoBehaviour
{
	float life = 0.3f;

	void Update ()
	{
		life -= Time.deltaTime;
		if (life <= 0)
			Destroy (gameObject);
	}
}
