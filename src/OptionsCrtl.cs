/*
 * Options screen: the sound slider shows Registry.soundVolume, slider edits update Registry and
 * the NGUI volume, and leaving by Escape or back saves Registry before loading the main menu.
 */
using UnityEngine;

public class OptionsCrtl : MonoBehaviour
{
	private UISlider soundSlider;

	// Use this for initialization
	void Awake ()
	{
		soundSlider = GameObject.Find ("SliderSound").GetComponent<UISlider> ();
		
		// Volume 0..1 maps onto slider 0.05..0.95, so volume 1 gives 0.95 and volume 0 gives 0.05.
		soundSlider.value = (Registry.soundVolume * 0.9f + 0.05f);
	}
	
	void Start ()
	{
	
	}
	
	void Update ()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) {
			OnBackPressed ();
		}
	}

	public void OnBackPressed ()
	{
		Debug.Log ("[OPTIONS] Back");
		Registry.SerializeAll ();
		Application.LoadLevel ("MainMenu");
	}

	public void OnSoundVolumeChanged ()
	{
		soundSlider.value = Mathf.Clamp (soundSlider.value, 0.05f, 0.95f); 
		// Reverses the Awake mapping: slider 0.5 gives 0.5 and slider 0.95 gives 1.
		Registry.soundVolume = (soundSlider.value - 0.05f) / 0.9f;
		NGUITools.soundVolume = Registry.soundVolume;
		
		Debug.Log ("[OPTIONS] Sound Volume: " + soundSlider.value + " -> " + Registry.soundVolume);
	}
}
