using UnityEngine;

public class LoadingCtrl : MonoBehaviour {

	bool isLoading;

	// Use this for initialization
	void Start () {
		isLoading = false;
	}
	
	// Update is called once per frame
	void Update () {
		// The flag keeps LoadLevel from being requested again on every frame before the switch
		// happens.
		if (!isLoading) {
			isLoading = true;
			Application.LoadLevel("SceneEditor");
		}
	}
}
