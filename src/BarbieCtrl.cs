/*
 * Dresses, animates and customizes the Barbie model for the job stored in Registry.selectedBarbie.
 * Awake enables one dress and one hair model and loads the customization materials. A tap calls
 * PlayCyclingAnimation, which only picks the next clip name and sets the state. Update then drives
 * that state one step per frame: an optional pop-up clip, then the main clip, then back to idle
 * with the props reset. The field animationCyclingCount is shared by GetAnimationName and
 * ShowNeededProps, so the clip and its props always match.
 */
using UnityEngine;
using System.Collections.Generic;

public class BarbieCtrl : MonoBehaviour {

	public GameObject barbieModelHair1;
	public GameObject barbieModelHair2;
	public List<GameObject> barbieJobDresses;
	public List<GameObject> barbieJobProps;
	public List<AudioClip> barbieAudioClips;

	/// <summary>
	/// IDLE accepts a new tap. STARTING waits for Update to pick the first clip. POP_UP waits for
	/// the prop pop-up clip to end. MAIN waits for the chosen clip to end.
	/// </summary>
	private enum AnimState {
		IDLE,
		STARTING,
		POP_UP,
		MAIN
	};

	private Animation myAnimation;
	/// <summary>
	/// Always 0, 1 or 2. It picks one of three animations per job.
	/// </summary>
	private int animationCyclingCount;
	private List<List<string>> animationsList;
	private Dictionary<string,AudioClip> soundMap;
	private AudioSource audioSource;

	private AnimState state;
	private string currentAnimName;
	/// <summary>
	/// An empty name means nothing was paused, so ResumeAnimation falls back to the idle clip.
	/// </summary>
	private string pausedAnimName;
	private float pausedAnimTime;
	
	// Use this for initialization
	void Awake () {
		myAnimation = GetComponent<Animation>();
		audioSource = GetComponent<AudioSource>();
		
		for (int i=0; i<barbieJobDresses.Count; i++) {
			// Only the dress whose index equals the selected job stays active. All the others are
			// hidden.
			barbieJobDresses[i].SetActive(i == Registry.selectedBarbie);
		}
		
		// Set hair model
		if (Registry.selectedBarbie == AppSettings.TENNIS_PLAYER || Registry.selectedBarbie == AppSettings.ARTIST || Registry.selectedBarbie == AppSettings.DANCER) {
			// Tennis, artist and dancer keep the second hair model, so the first is hidden. Every
			// other job hides the second.
			barbieModelHair1.SetActive(false);
		} else {
			barbieModelHair2.SetActive(false);
		}
		
		// This runs in Awake, so the selected customization's materials are in place before the
		// first frame is drawn.
		ApplyCustomization ();
	}
	
	// Use this for initialization
	void Start () {
		HideProps ();
		// The integer Range excludes 3, giving 0 to 2. The first tap increments before choosing,
		// so a start value of 2 plays animation 0 first.
		animationCyclingCount = Random.Range(0,3);
		state = AnimState.IDLE;
		currentAnimName = string.Empty;
		pausedAnimName = string.Empty;
		pausedAnimTime = 0.0f;

		soundMap = new Dictionary<string, AudioClip>();
		for (int i=0; i<barbieAudioClips.Count; i++) {
			// The key is the clip's name, which PlaySoundEffect looks up. Two clips with the same
			// name would make Add throw.
			soundMap.Add(barbieAudioClips[i].name, barbieAudioClips[i]);
		}
	}
	
	// Update is called once per frame
	void Update () {

		// A tap only moves IDLE to STARTING. Each later transition happens here, one step per
		// frame.
		switch (state) {
		case AnimState.IDLE:
			break;
		case AnimState.STARTING:
			// Check whether we have to play a pop up animation first
			if (currentAnimName.Contains("_PU")) {
				// Names containing "_PU" play this shared pop-up clip first. Their props appear
				// only after it ends, in the POP_UP case.
				myAnimation.Play ("_Barbie_PopUpProp");
				state = AnimState.POP_UP;
			} else {
				myAnimation.Play (currentAnimName);
				state = AnimState.MAIN;
				// Show only props for tennis and artist ever
				if (Registry.selectedBarbie == AppSettings.TENNIS_PLAYER || Registry.selectedBarbie == AppSettings.ARTIST) {
					ShowNeededProps();
				}
			}
			break;
		case AnimState.POP_UP:
			// This waits frame by frame until the pop-up clip stops, then shows the props and
			// starts the real clip.
			if (myAnimation.IsPlaying ("_Barbie_PopUpProp") == false) {
				ShowNeededProps ();
				myAnimation.Play (currentAnimName);
				state = AnimState.MAIN;
			}
			break;
		case AnimState.MAIN:
			// When the main clip stops, the temporary props go away and the idle loop restarts.
			// Only then does IDLE let a new tap through.
			if (!myAnimation.IsPlaying(currentAnimName)) {
				HideProps();
				PlayIdle ();
				state = AnimState.IDLE;
			}
			break;
		}
	}

	/// <summary>
	/// Clears any tap-specific props before idling. Tennis and artist have their own idle clips.
	/// Every other job, rockstar included, uses the rockstar idle.
	/// </summary>
	public void PlayIdle () {
		HideProps ();
		
		switch (Registry.selectedBarbie) {
		case AppSettings.TENNIS_PLAYER:
			currentAnimName = "_Barbie_Idle_Tennis";
			break;
		case AppSettings.ARTIST:
			currentAnimName = "_Barbie_Idle_Artist";
			break;
		case AppSettings.ROCKSTAR:
			currentAnimName = "_Barbie_Idle_Rockstar";
			break;
		default:
			currentAnimName = "_Barbie_Idle_Rockstar";
			break;
		}
		
		myAnimation.Play (currentAnimName);
		Debug.Log ("[BARBIE] Model id = " + Registry.selectedBarbie + ", Anim Play Idle: " + currentAnimName);
	}

	public void PauseAnimation () {
		// Saves the clip and its playback time, so ResumeAnimation can restart it from the same
		// point.
		if (currentAnimName.Length > 0) {
			pausedAnimName = currentAnimName;
			pausedAnimTime = animation[pausedAnimName].time;
			myAnimation.Stop ();
		}
	}

	public void ResumeAnimation () {
		if (pausedAnimName.Length > 0) {
			// The saved time is restored before Play, so the clip continues from where it stopped
			// instead of from the start.
			animation[pausedAnimName].time = pausedAnimTime;
			myAnimation.Play (pausedAnimName);
		} else {
			PlayIdle();
		}
	}

	public void PlayCyclingAnimation () {
		// Ignore call if we are still busy with current animation
		if (state != AnimState.IDLE)
			return;
		
		// Example: a count of 2 becomes 0, and for the actress that picks "Actress_DivaPose".
		animationCyclingCount = (animationCyclingCount + 1) % 3;
		currentAnimName = GetAnimationName ();
		state = AnimState.STARTING;
	}
	
	/// <summary>
	/// Maps the job and the count to a clip name. A job id outside 0 to 7 logs an error and returns
	/// "error".
	/// </summary>
	private string GetAnimationName () {
		switch (Registry.selectedBarbie) {
		case AppSettings.ACTRESS:
			switch (animationCyclingCount) {
			case 0:
				return "Actress_DivaPose";
			case 1:
				return "Actress_RiseOscar_PU";
			case 2:
				return "Actress_SignAutograph_PU";
			}
			break;
		case AppSettings.ROCKSTAR:
			switch (animationCyclingCount) {
			case 0:
				return "Rockstar_Pose";
			case 1:
				return "Rockstar_PowerChords";
			case 2:
				return "Rockstar_Strumming";
			}
			break;
		case AppSettings.DOCTRESS:
			switch (animationCyclingCount) {
			case 0:
				return "Doctor_Pose";
			case 1:
				return "Doctor_ReadChart_PU";
			case 2:
				return "Doctor_Thermometer_PU";
			}
			break;
		case AppSettings.ARTIST:
			switch (animationCyclingCount) {
			case 0:
				return "Artist_Measures";
			case 1:
				return "Artist_MixPalette";
			case 2:
				return "Artist_Paint";
			}
			break;
		case AppSettings.LIFEGUARD:
			switch (animationCyclingCount) {
			case 0:
				return "Lifeguard_Greets";
			case 1:
				return "Lifeguard_Scanning_PU";
			case 2:
				return "Lifeguard_Whistle_PU";
			}
			break;
		case AppSettings.TENNIS_PLAYER:
			switch (animationCyclingCount) {
			case 0:
				return "Tennis_Dribble";
			case 1:
				return "Tennis_Pose";
			case 2:
				return "Tennis_Serve";
			}
			break;
		case AppSettings.CHEF:
			switch (animationCyclingCount) {
			case 0:
				return "Chef_MixBowl_PU";
			case 1:
				return "Chef_ReadBook_PU";
			case 2:
				return "Chef_Taste_PU";
			}
			break;
		case AppSettings.DANCER:
			switch (animationCyclingCount) {
			case 0:
				return "Dancer_Pose1";
			case 1:
				return "Dancer_Pose2";
			case 2:
				return "Dancer_Stretching";
			}
			break;
		}
		
		Debug.LogError ("[BARBIE] Play Animation Request with invalid parameters: model = " + Registry.selectedBarbie + ", count = " + animationCyclingCount);
		return "error";
	}
	
	/// <summary>
	/// Adds props on top of the baseline that HideProps leaves. Each case uses the same count as
	/// GetAnimationName, so the props match the clip being played.
	/// </summary>
	private void ShowNeededProps () {
		switch (Registry.selectedBarbie) {
		case AppSettings.ACTRESS:
			switch (animationCyclingCount) {
			case 1:
				barbieJobProps[AppSettings.OBJ_OSCAR].SetActive(true);
				break;
			case 2:
				barbieJobProps[AppSettings.OBJ_BLOCKNOTE1].SetActive(true);
				barbieJobProps[AppSettings.OBJ_PEN].SetActive(true);
				break;
			}
			break;
		case AppSettings.ROCKSTAR:
			// We do not show any prop for rockstar animations
			break;
		case AppSettings.DOCTRESS:
			switch (animationCyclingCount) {
			case 1:
				barbieJobProps[AppSettings.OBJ_BLOCKNOTE2].SetActive(true);
				break;
			case 2:
				barbieJobProps[AppSettings.OBJ_THERMOMETER].SetActive(true);
				break;
			}
			break;
		case AppSettings.ARTIST:
			switch (animationCyclingCount) {
			case 0:
				barbieJobProps[AppSettings.OBJ_BRUSH].SetActive(true);
				barbieJobProps[AppSettings.OBJ_PALETTE].SetActive(true);
				break;
			case 1:
				barbieJobProps[AppSettings.OBJ_BRUSH].SetActive(true);
				barbieJobProps[AppSettings.OBJ_PALETTE].SetActive(true);
				break;
			case 2:
				barbieJobProps[AppSettings.OBJ_BRUSH].SetActive(true);
				barbieJobProps[AppSettings.OBJ_PALETTE].SetActive(true);
				break;
			}
			break;
		case AppSettings.LIFEGUARD:
			switch (animationCyclingCount) {
			case 1:
				barbieJobProps[AppSettings.OBJ_BINOCULAR].SetActive(true);
				break;
			case 2:
				barbieJobProps[AppSettings.OBJ_WHISTLE].SetActive(true);
				break;
			}
			break;
		case AppSettings.TENNIS_PLAYER:
			switch (animationCyclingCount) {
			case 0:
				barbieJobProps[AppSettings.OBJ_TENNISBALL].SetActive(true);
				barbieJobProps[AppSettings.OBJ_RACQUET].SetActive(true);
				break;
			case 1:
				// The tennis pose is the one clip where the ball, otherwise always shown, is
				// hidden.
				barbieJobProps[AppSettings.OBJ_TENNISBALL].SetActive(false);
				barbieJobProps[AppSettings.OBJ_RACQUET].SetActive(true);
				break;
			case 2:
				barbieJobProps[AppSettings.OBJ_TENNISBALL].SetActive(true);
				barbieJobProps[AppSettings.OBJ_RACQUET].SetActive(true);
				break;
			}
			break;
		case AppSettings.CHEF:
			switch (animationCyclingCount) {
			case 0:
				barbieJobProps[AppSettings.OBJ_BOWL].SetActive(true);
				barbieJobProps[AppSettings.OBJ_SPOON].SetActive(true);
				break;
			case 1:
				barbieJobProps[AppSettings.OBJ_COOKBOOK].SetActive(true);
				break;
			case 2:
				barbieJobProps[AppSettings.OBJ_BOWL].SetActive(true);
				barbieJobProps[AppSettings.OBJ_SPOON].SetActive(true);
				break;
			}
			break;
		case AppSettings.DANCER:
			// We do not show any prop for dancer animations
			break;
		}
	}
	
	/// <summary>
	/// Hides every prop, then re-enables the ones each job always holds: the rockstar's first
	/// guitar, the artist's brush and palette, and the tennis racquet and ball.
	/// </summary>
	private void HideProps () {
		for (int i=0; i<barbieJobProps.Count; i++) {
			barbieJobProps[i].SetActive(false);
		}

		if (Registry.selectedBarbie == AppSettings.ROCKSTAR) {
			barbieJobProps[AppSettings.OBJ_GUITAR1].SetActive(true);		
		} else if (Registry.selectedBarbie == AppSettings.ARTIST) {
			barbieJobProps[AppSettings.OBJ_BRUSH].SetActive(true);		
			barbieJobProps[AppSettings.OBJ_PALETTE].SetActive(true);		
		} else if (Registry.selectedBarbie == AppSettings.TENNIS_PLAYER) {
			barbieJobProps[AppSettings.OBJ_RACQUET].SetActive(true);		
			barbieJobProps[AppSettings.OBJ_TENNISBALL].SetActive(true);		
		}
	}

	/// <summary>
	/// Cycles the customization through 0, 1, 2 and back to 0, then reapplies the materials
	/// immediately.
	/// </summary>
	public void CycleCustomization () {
		Registry.selectedCustomization = (Registry.selectedCustomization+1)%3;
		ApplyCustomization ();
	}

	private void ApplyCustomization () {
		Transform barbieTransform = barbieJobDresses[Registry.selectedBarbie].transform;

		for (int i=0; i<barbieTransform.childCount; i++) {
			SkinnedMeshRenderer mesh = barbieTransform.GetChild(i).GetComponent<SkinnedMeshRenderer>();

			if (mesh) {
				// Reading mesh.material gives the renderer's own material instance, whose name
				// ends in " (Instance)".
				string meshName = mesh.material.name;

				// Parse material : [x]
				string customizationName = (Registry.selectedCustomization+1).ToString();

				// Set new material path
				string newMaterialPath = "Materials/Barbie/" + barbieJobDresses[Registry.selectedBarbie].name + "/" + meshName.Substring(0, meshName.IndexOf("(Instance)")-2) + customizationName;

				// Example: a material named "Top1 (Instance)" with customization 1. IndexOf
				// returns 5, and subtracting 2 keeps "Top", which drops the space and the
				// one-digit suffix. The new name is Top2, loaded from Materials/Barbie/<dress
				// name>/.
				Material newMaterial = Resources.Load(newMaterialPath) as Material;

				// If the load fails, the mesh keeps its current material and only an error is
				// logged.
				if (newMaterial) {
					mesh.material = newMaterial;
				} else {
					Debug.LogError("[BARBIE] Customization: missing material, name = " + newMaterialPath);
				}
			} else {
				Debug.LogError("[BARBIE] Customization: missing mesh renderer for dress = " + barbieTransform.name + ", id = " + i);
			}
		}

		Debug.Log ("[BARBIE] Customization done to dress index = " + Registry.selectedCustomization);
	}

	public void PlaySoundEffect (string clipName) {
		// Play selected audio clip
		audioSource.clip = soundMap[clipName];
		// The volume is reread on every play, so a changed Registry.soundVolume applies to the
		// next sound.
		audioSource.volume = Registry.soundVolume;
		audioSource.Play();
	}
}
