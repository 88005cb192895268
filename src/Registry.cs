/*
 * Holds static game state that all scenes share. Of these fields, only firstGame and soundVolume
 * are saved to PlayerPrefs and loaded back.
 */
using UnityEngine;

public class Registry
{
	public static float leftBound;
	public static float rightBound;
	public static int selectedBarbie;
	public static int selectedCustomization;
	public static GameObject currentScene;
	
	public static bool firstGame = true;
	public static float soundVolume = 1.0f;

	public static void DeserializeAll ()
	{
		// A missing key defaults to 1, so a fresh install counts as a first game.
		firstGame = PlayerPrefs.GetInt ("FirstTimeHowToPlayShowed", 1) == 1;
		soundVolume = PlayerPrefs.GetFloat ("SoundVolume", 1.0f);
		Debug.Log ("[DESERIALIZE]");
	}
	
	public static void SerializeAll ()
	{
		PlayerPrefs.SetInt ("FirstTimeHowToPlayShowed", (firstGame) ? 1 : 0);
		PlayerPrefs.SetFloat ("SoundVolume", soundVolume);
		PlayerPrefs.Save ();
		Debug.Log ("[SERIALIZE]");
	}

	public static void ResetAll ()
	{
		firstGame = true;
		soundVolume = 1.0f;
		
		// Resetting also writes the defaults straight to PlayerPrefs.
		SerializeAll ();		
		Debug.Log ("[RESET ALL DATA]");
	}
}
