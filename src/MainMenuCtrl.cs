using UnityEngine;

/// <summary>
/// Main menu: loads the saved settings; Play shows how to play on the first game, job selection
/// after; Escape quits.
/// </summary>
public class MainMenuCtrl : MonoBehaviour {

	void Awake () {
		Registry.DeserializeAll ();
		NGUITools.soundVolume = Registry.soundVolume;
	}

	// Update is called once per frame
	void Update () {
		if (Input.GetKeyDown (KeyCode.Escape)) {
			Application.Quit ();
		}
	}

	public void OnPlayPressed () {
		Debug.Log ("[MENU] Play");
		if (Registry.firstGame) {
			Registry.firstGame = false;
			Registry.SerializeAll ();
			Application.LoadLevel ("HowToPlay");
		} else {
			Application.LoadLevel ("JobSelection");
		}
	}

	public void OnHowToPlayPressed () {
		Debug.Log ("[MENU] How to play");
		Application.LoadLevel ("HowToPlay");
	}

	public void OnOptionsPressed () {
		Debug.Log ("[MENU] Options");
		Application.LoadLevel ("Options");
	}

	public void OnLegalPressed () {
		Debug.Log ("[MENU] Legal");
		Application.LoadLevel ("Legal");
	}
}
