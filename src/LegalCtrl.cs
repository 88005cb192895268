using UnityEngine;

/// <summary>
/// Legal screen; Back or Escape returns to the main menu.
/// </summary>
public class LegalCtrl : MonoBehaviour {

	// Use this for initialization
	void Start () {
		
	}
	
	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnBackPressed();
		}
	}

	public void OnBackPressed () {
		Debug.Log ("[OPTIONS] Back");
		Application.LoadLevel("MainMenu");
	}
}
