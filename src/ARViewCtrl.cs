using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using System.IO;

public class ARViewCtrl : MonoBehaviour {
	
	private const string SCREEN_SHOT_NAME = "Barbie-ICanBe.png";

	public GameObject guiRoot;
	public GameObject flashParticlePrefab;
	public GameObject flashLocator;
	public GameObject photoSavedMessage;

	private BarbieCtrl barbieController;
	private bool busyTakingScreenShot;

	void Awake () {
		barbieController = GameObject.FindGameObjectWithTag ("BarbieModel").GetComponent<BarbieCtrl>();
		photoSavedMessage.SetActive (false);
		// The scene built in the editor sits on the image target until ReturnToSceneConfig takes it off
		Registry.currentScene.transform.parent = GameObject.Find ("ImageTarget").transform.FindChild ("VisibilityNode");
	}

	void Start () {
		busyTakingScreenShot = false;
		gameObject.GetComponent<AudioSource>().volume = Registry.soundVolume;
	}

	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			ReturnToSceneConfig();
		}

		if (Input.GetMouseButtonUp(0)) {
			RaycastHit hit;
			Ray ray = Camera.main.ScreenPointToRay(Input.mousePosition);
			if (Physics.Raycast(ray, out hit, Mathf.Infinity)) {
				if (hit.collider.gameObject.tag == "BarbieModel") {
					Debug.DrawLine (ray.origin, hit.point, Color.yellow, 1f);
					Debug.Log ("[ARVIEW] Touched Barbie");
					barbieController.PlayCyclingAnimation();
				}
				else if (hit.collider.gameObject.tag == "Props") {
					Debug.DrawLine (ray.origin, hit.point, Color.green, 1f);
					Debug.Log ("[ARVIEW] Touched Props");
					hit.collider.gameObject.GetComponent<PropDataCtrl>().PlayAnimation();
				}
				else {
					Debug.DrawLine (ray.origin, hit.point, Color.white, 1f);
					Debug.Log ("[ARVIEW] Touched nothing");
				}
			}
		}
	}

	public void ReturnToSceneConfig() {
		
		// Detach props from the image target node so they don't get destroyed when switching levels
		GameObject visibilityNode = GameObject.Find ("ImageTarget").transform.FindChild ("VisibilityNode").gameObject;
		
		if (visibilityNode) {
			visibilityNode.transform.DetachChildren ();
		} else {
			Debug.LogError("[ARVIEW] Missing Image Target.");
		}
		
		Application.LoadLevel ("SceneEditor");
	}

	public void SaveSnapshot() {
		if (!busyTakingScreenShot) {
			Debug.Log ("Saving screenshot as " + SCREEN_SHOT_NAME);
			StartCoroutine (PhotoShot (SCREEN_SHOT_NAME));
			gameObject.GetComponent<AudioSource>().Play();
		}
	}

	private IEnumerator PhotoShot(string filename) {
		
		busyTakingScreenShot = true;
		
		// Hide GUI
		guiRoot.SetActive (false);

		// Instantiate Flash Particle
		GameObject particle = Instantiate (flashParticlePrefab) as GameObject;
		// Parenting under the locator places the flash there; the loop polls until the particle
		// destroys itself, so the GUI-free, flash-free frame is only captured afterwards.
		particle.transform.parent = flashLocator.transform;
		while (particle != null) {
			yield return new WaitForSeconds(0.2f);
		}

		// Set a new filename
		string prefix = filename.Split ('.') [0];
		string suffix = filename.Split ('.') [1];
		
		// Find latest file
		string[] fileNames = Directory.GetFiles(Application.persistentDataPath, prefix + "????." + suffix);

		// Sort to set the newly added file last
		System.Array.Sort (fileNames);
		
		// If a previous file does not exists
		int index;
		if (fileNames.Length == 0) {
			Debug.Log ("[ARVIEW] PHOTOSHOT: No previous files");
			index = 0;
		}
		else {
			// Parse the next number index
			string lastFileName = Path.GetFileNameWithoutExtension (fileNames[fileNames.Length-1]);
			Debug.Log ("[ARVIEW] PHOTOSHOT: Last file name is: " + lastFileName);
			
			// Parse [####] part
			string indexString = lastFileName.Substring( prefix.Length, 4 );

			index = System.Convert.ToInt32(indexString);
			index++;
			// Circular indexing from 0000 to 9999
			index %= 10000;
		}
		
		string newFileName = prefix + index.ToString ().PadLeft (4, '0') + "." + suffix;
		Debug.Log ("[ARVIEW] PHOTOSHOT: New file name is: " + newFileName);

		// Found a free file name
		string path = Path.Combine (Application.persistentDataPath, newFileName);
		
		// Wait until the end of frame
		yield return new WaitForEndOfFrame();
		
		// Capture screenshot
		Application.CaptureScreenshot (newFileName);
		
		// Wait until the file is saved into the storage
		long size = 0;
		// The file is written asynchronously; it counts as done once two polls 0.1 s apart see the
		// same nonzero length. There is no timeout, so a capture that never appears
		// keeps the GUI hidden and the busy flag set.
		while(true) {
			
			FileInfo fileInfo = new FileInfo(path);
			
			if( fileInfo.Exists ) {
				if( size > 0 && size == fileInfo.Length ) {
					// File saved into the storage
					EtceteraAndroid.saveImageToGallery(path, "My Barbie image " + index);
					break;
				}
				else {
					size = fileInfo.Length;
				}
			}
			yield return new WaitForSeconds(0.1f);
			Debug.Log ("[ARVIEW] PHOTOSHOT: Saving...");
		}
		
		Debug.Log ("[ARVIEW] PHOTOSHOT: Saved to " + path);

		// Asking the media scanner to scan the external storage root refreshes the gallery
		// (MEDIA_MOUNTED is the system's own broadcast, refused to apps from Android 4.4 on).
		ForceGalleryScanner();
		
		// Show GUI
		guiRoot.SetActive (true);

		// Display confirmation message
		photoSavedMessage.SetActive (true);
		// Called by name through Invoke, so renaming the method silently stops the message from
		// hiding.
		Invoke ("HidePhotoSavedMessage", 2f);

		Debug.Log ("[ARVIEW] PHOTOSHOT: Done.");

		// Cleared last so SaveSnapshot ignores taps for the whole capture sequence.
		busyTakingScreenShot = false;
	}

	public void HidePhotoSavedMessage() {
		if (photoSavedMessage) {
			if (photoSavedMessage.activeSelf) {
				photoSavedMessage.SetActive (false);
			}
		}
	}

	private void ForceGalleryScanner() {

		AndroidJavaClass unityPlayer = new AndroidJavaClass("com.unity3d.player.UnityPlayer");  
		AndroidJavaObject activity = unityPlayer.GetStatic<AndroidJavaObject>("currentActivity");  
		AndroidJavaClass uriClass = new AndroidJavaClass (  "android.net.Uri" );  
		AndroidJavaClass environment = new AndroidJavaClass( "android.os.Environment" );  
		AndroidJavaObject dirObj = environment.CallStatic<AndroidJavaObject>("getExternalStorageDirectory");
		string path = dirObj.Call<string>("getAbsolutePath");
		AndroidJavaObject intentObj = new AndroidJavaObject ("android.content.Intent", "android.intent.action.MEDIA_SCANNER_SCAN_FILE", uriClass.CallStatic<AndroidJavaObject>("parse",  "file://" + path));  
		activity.Call ("sendBroadcast",  intentObj);  
		Debug.Log ("[ARVIEW] PHOTOSHOT: Force Gallery directory scan at " + path);
	}

}
