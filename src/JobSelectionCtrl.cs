/*
 * A carousel of eight job images on eight fixed position markers, rotated by left and right
 * swipes. Field currentJob is the rotation offset: image i sits on marker (currentJob + i) % 8.
 * GetBarbieSelectedIndex finds the image on marker 0, which is the job shown as chosen and stored
 * in Registry.selectedBarbie on start. While moving, each image is scaled and tinted from its
 * height on screen, and swipes are ignored until every tween has finished.
 */
using UnityEngine;
using System.Collections.Generic;

public class JobSelectionCtrl : MonoBehaviour {

	public List<GameObject> jobIcons;
	public List<GameObject> jobNameLabels;
	public List<GameObject> jobImage;
	public List<GameObject> positionMarker;

	private int selectedJob;
	/// <summary>
	/// The rotation offset, 0 to 7. It is 0 at start, so image i begins on marker i.
	/// </summary>
	private int currentJob;

	void Awake () {
		selectedJob = 0;
		currentJob = 0;
	}

	// Use this for initialization
	void Start () {
		gameObject.GetComponent<AudioSource>().volume = Registry.soundVolume;
		SetPositions ();
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnBackPressed();
		}

		// Wait until previous animation has completed
		for (int i=0; i<jobImage.Count; i++) {
			if (jobImage[i].GetComponent<iTween>() != null) {
				return;
			}
		}
	}

	private void SetPositions () {
		for (int i=0; i<jobImage.Count; i++) {
			jobImage[i].transform.localPosition = positionMarker[i].transform.localPosition;
			// Example: a marker at y = −200 gives scale 1. A marker at y = 113 gives (513 − 313) /
			// 513, about 0.39.
			float yRate = GetMarkerYRate(positionMarker[i].transform.localPosition.y);
			jobImage[i].transform.localScale = new Vector3(yRate, yRate, 1.0f);
			// Only the selected image is drawn fully white. The rest are tinted blue and
			// semi-transparent.
			jobImage[i].GetComponent<UISprite>().color = i == selectedJob ? Color.white : new Color(0.75f, 0.75f, 1.0f, 0.75f);
		}
	}

	private void MoveCW () {
		jobIcons[GetBarbieSelectedIndex()].SetActive(false);
		jobNameLabels[GetBarbieSelectedIndex()].SetActive(false);
		// Adding 7 mod 8 subtracts one step without going negative. For example, 0 becomes 7.
		currentJob = (currentJob+7)%8;
		for (int i=0; i<jobImage.Count; i++) {
			// Example: with currentJob 7, image 1 goes to marker 0 and image 0 goes to marker 7.
			int pos = (currentJob + i) % 8;
			MoveTo (jobImage[i] , positionMarker[pos], 0.5f);
		}
		jobIcons[GetBarbieSelectedIndex()].SetActive(true);
		jobNameLabels[GetBarbieSelectedIndex()].SetActive(true);
		
		gameObject.GetComponent<AudioSource>().Play();
	}

	private void MoveCCW () {
		jobIcons[GetBarbieSelectedIndex()].SetActive(false);
		jobNameLabels[GetBarbieSelectedIndex()].SetActive(false);
		currentJob = (currentJob+1)%8;
		for (int i=0; i<jobImage.Count; i++) {
			int pos = (currentJob + i) % 8;
			MoveTo (jobImage[i] , positionMarker[pos], 0.5f);
		}
		jobIcons[GetBarbieSelectedIndex()].SetActive(true);
		jobNameLabels[GetBarbieSelectedIndex()].SetActive(true);
		
		gameObject.GetComponent<AudioSource>().Play();
	}

	private float GetMarkerYRate (float value) {
		// Markers lower on screen come out larger. The scale is 1 at y = −200 and shrinks linearly
		// as y rises.
		return (513.0f - (value + 200.0f)) / 513.0f;
	}

	private int GetBarbieSelectedIndex () {
		// This returns the image index i that satisfies (currentJob + i) % 8 = 0. For example,
		// currentJob 3 gives 5.
		return (currentJob == 0) ? 0 : 8 - currentJob;
	}

	private int GetIndexFromBarbieName (string name) {
		// Get the characters after the underscore
		string numberString = name.Substring (name.IndexOf ("_")+1);
		// Convert to int
		int number = int.Parse (numberString) - 1;
		// Example: "Job_3" gives number 2 and returns 6. A name with "_1" returns 0.
		return (number == 0) ? 0 : 8-number;
	}

	private void MoveTo (GameObject obj, GameObject marker, float time) {
		// The target scale is computed from the destination marker. The move uses the marker's
		// world position so both share one space.
		float yRate = GetMarkerYRate(marker.transform.localPosition.y);
		iTween.MoveTo(obj, iTween.Hash (
			"position", marker.transform.position,				
			"easetype", iTween.EaseType.linear,
			"time", time,
			"onupdatetarget", gameObject,
			"onupdate", "OnUpdateImage",
			"onupdateparams", obj,
			"oncompletetarget", gameObject,
			"oncomplete", "OnMovementComplete"
		));
		iTween.ScaleTo(obj, iTween.Hash (
			"x", yRate,
			"y", yRate,		
			"easetype", iTween.EaseType.linear,
			"time", time
		));
	}

	private void OnUpdateImage (Object o) {
		GameObject go = (GameObject) o;
		// The y value is clamped to −200…−150 and divided by 200. An image at the bottom (−200)
		// gets 1.0, fully white. One at −150 or higher gets 0.75.
		float colorValue = Mathf.Abs (Mathf.Clamp(go.transform.localPosition.y, -200.0f, -150.0f) / 200.0f);
		go.GetComponent<UISprite>().color = new Color(colorValue, colorValue, 1.0f, 1.0f);
		// Lower images get a larger depth, so they draw in front. For example, y = −200 gives
		// depth 400.
		go.GetComponent<UISprite>().depth = 200-Mathf.FloorToInt (go.transform.localPosition.y);
	}

	private void OnMovementComplete () {
		// Every moved image fires this on completion, so the punch is requested once per image.
		iTween.PunchScale(GameObject.Find ("SelectedPlace"), new Vector3(0.4f, 0.4f, 0.0f), 0.5f);
	}
	
	public void OnSwipe (SwipeGesture gesture) {
		// Wait until previous animation has completed
		if (jobImage.Exists (image => image.GetComponent<iTween>() != null))
			return;

        // A left swipe steps the offset down and a right swipe steps it up. Either way,
        // selectedJob follows the new offset.
        if (gesture.Direction == FingerGestures.SwipeDirection.Left) {
			MoveCW();
			selectedJob = currentJob;
        }
        else if (gesture.Direction == FingerGestures.SwipeDirection.Right) {
			MoveCCW();
			selectedJob = currentJob;
        }
    }

	public void OnBackPressed () {
		Debug.Log ("[SELECTION] Back");
		Application.LoadLevel("MainMenu");
	}

	public void OnStartPressed () {
		// Store selected barbie in Registry
		Registry.selectedBarbie = GetBarbieSelectedIndex();
		Registry.selectedCustomization = 0;

		Debug.Log ("[SELECTION] Start with: " + jobImage[Registry.selectedBarbie].name);
		
		Application.LoadLevel("Loading");
	}

}
