// The game's start: a console program that plays the engine's part. It builds the levels (Levels.cs),
// loads MainMenu, then reads one command a line, turns it into input or a message, and runs frames.
using System;
using System.Globalization;
using UnityEngine;

public static class Host
{
	public static void Main ()
	{
		Start ();
		string line;
		while (!Engine.quit && (line = Console.ReadLine ()) != null) {
			try {
				Run (line);
			} catch (Exception e) {
				Console.WriteLine ("[HOST] " + e.Message);
			}
		}
	}

	public static void Start ()
	{
		Engine.Reset ();
		Levels.Register ();
		Application.LoadLevel ("MainMenu");
		Engine.Frame ();
	}

	public static void Run (string line)
	{
		string[] a = line.Split (' ', StringSplitOptions.RemoveEmptyEntries);
		float F (int i) => float.Parse (a[i], CultureInfo.InvariantCulture);
		if (a.Length == 0)
			return;
		Action events = null;
		// The level's controller sits on the object named after the level.
		var level = GameObject.Find (Engine.loadedLevel);
		switch (a[0]) {
		case "press":
			var target = Find (a[1]);
			string method = a[2], value = a.Length > 3 ? a[3] : null;
			events = () => target.SendMessage (method, value);
			break;
		case "key":
			Input.SetKeyDown ((KeyCode)Enum.Parse (typeof (KeyCode), a[1], true));
			break;
		case "tap":
			Touch (TouchPhase.Began, F (1), F (2));
			Touch (TouchPhase.Ended, F (1), F (2));
			break;
		case "drag":
			// The finger moves there in ten frames, then stays moving on the spot for ten more.
			Touch (TouchPhase.Began, F (1), F (2));
			for (int i = 1; i <= 20; i++) {
				float k = Math.Min (i / 10f, 1);
				Touch (TouchPhase.Moved, F (1) + (F (3) - F (1)) * k, F (2) + (F (4) - F (2)) * k);
			}
			Touch (TouchPhase.Ended, F (3), F (4));
			break;
		case "swipe":
			var swipe = new SwipeGesture { Direction = a[1] == "left" ? FingerGestures.SwipeDirection.Left : FingerGestures.SwipeDirection.Right };
			events = () => level.SendMessage ("OnSwipe", swipe);
			break;
		case "twist":
			foreach (var phase in new[] { ContinuousGesturePhase.Started, ContinuousGesturePhase.Updated, ContinuousGesturePhase.Ended }) {
				var twist = new TwistGesture { Phase = phase, DeltaRotation = phase == ContinuousGesturePhase.Updated ? F (1) : 0 };
				Engine.Frame (() => level.SendMessage ("OnTwist", twist));
			}
			return;
		case "doubletap":
			events = () => level.SendMessage ("OnDoubleTap", new TapGesture ());
			break;
		case "slide":
			var slider = Find ("SliderSound").GetComponent<UISlider> ();
			float volume = F (1);
			events = () => {
				slider.value = volume;
				level.SendMessage ("OnSoundVolumeChanged");
			};
			break;
		case "wait":
			for (int i = (int)Math.Round (F (1) / Engine.dt); i > 1 && !Engine.quit; i--)
				Engine.Frame ();
			break;
		case "show":
			Show ();
			return;
		default:
			Console.WriteLine ("[HOST] Unknown command: " + line);
			return;
		}
		Input.SetTouch (null);
		if (!Engine.quit)
			Engine.Frame (events);
	}

	static GameObject Find (string name) => GameObject.Find (name) ?? throw new ArgumentException ("No active object " + name);

	static void Touch (TouchPhase phase, float x, float y)
	{
		Input.SetTouch (new Touch { phase = phase, position = new Vector2 (x, y) });
		Engine.Frame ();
	}

	/// <summary>Prints the level's active objects.</summary>
	static void Show ()
	{
		Console.WriteLine ("[SHOW] " + Engine.loadedLevel + " at " + Time.time.ToString ("F2", CultureInfo.InvariantCulture) + " s");
		foreach (var go in Engine.Live ()) {
			string path = go.name;
			for (var t = go.transform.parent; t != null; t = t.parent)
				path = t.name + "/" + path;
			string line = "  " + path + " [" + go.tag + "] pos " + go.transform.position + " rot " + go.transform.eulerAngles + " scale " + go.transform.localScale;
			if (go.GetComponent<UILabel> ())
				line += " text \"" + go.GetComponent<UILabel> ().text + "\"";
			if (go.GetComponent<UISlider> ())
				line += " value " + go.GetComponent<UISlider> ().value.ToString ("F2", CultureInfo.InvariantCulture);
			if (go.GetComponent<UITexture> ())
				line += " alpha " + go.GetComponent<UITexture> ().alpha.ToString ("F2", CultureInfo.InvariantCulture);
			if (go.GetComponent<UISprite> ())
				line += " color " + go.GetComponent<UISprite> ().color + " depth " + go.GetComponent<UISprite> ().depth;
			if (go.GetComponent<Renderer> ())
				line += " material " + go.GetComponent<Renderer> ().sharedMaterial;
			if (go.GetComponent<Animation> ())
				foreach (AnimationState state in go.GetComponent<Animation> ())
					if (go.GetComponent<Animation> ().IsPlaying (state.name))
						line += " playing " + state.name + " at " + state.time.ToString ("F2", CultureInfo.InvariantCulture);
			Console.WriteLine (line);
		}
	}
}
