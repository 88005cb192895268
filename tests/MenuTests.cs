/*
 * Tests the menu scenes by feeding scripted input to Play, which returns a log in which each scene
 * load appears as a "[LEVEL] name" line, and then inspecting scene objects through Find and Get.
 * Host.Start restarts the app, so a test can check what Registry carries across restarts. Registry
 * is the shared state under test: the first-game flag, the sound volume and the chosen job.
 */
using System.Text.RegularExpressions;
using UnityEngine;
using Xunit;

public class MenuTests : GameTest
{
	[Fact]
	public void RegistryKeepsTheFlagAndVolumeInPlayerPrefsAndResetRestoresDefaults ()
	{
		Registry.firstGame = false;
		Registry.soundVolume = 0.25f;
		Registry.SerializeAll ();
		// The in-memory values are overwritten after serializing, so the asserts below can only
		// pass if DeserializeAll reads back what SerializeAll stored.
		Registry.firstGame = true;
		Registry.soundVolume = 1;
		Engine.Reset ();
		Registry.DeserializeAll ();
		Assert.False (Registry.firstGame);
		Assert.Equal (0.25f, Registry.soundVolume);

		// Resetting the stored data and deserializing again must give the defaults: firstGame true
		// and volume 1.
		Registry.ResetAll ();
		Engine.Reset ();
		Registry.DeserializeAll ();
		Assert.True (Registry.firstGame);
		Assert.Equal (1f, Registry.soundVolume);
	}

	[Fact]
	public void PlayShowsHowToPlayOnTheFirstGameOnlyAndTheButtonsLoadTheirLevels ()
	{
		Assert.Contains ("[LEVEL] HowToPlay", Play ("press MainMenu OnPlayPressed"));
		Host.Start ();
		// After a restart, firstGame has been cleared, so the same press now leads to job
		// selection instead.
		Assert.Contains ("[LEVEL] JobSelection", Play ("press MainMenu OnPlayPressed"));
		Host.Start ();
		foreach (string level in new[] { "HowToPlay", "Options", "Legal" })
			Assert.Matches ("\\[LEVEL\\] " + level + "\n(.*\n)*\\[LEVEL\\] MainMenu", Play ("press MainMenu On" + level + "Pressed", "key escape"));
		Play ("key escape");
		Assert.True (Engine.quit);
	}

	[Fact]
	public void HowToPlayPagesBothWaysWithFadesAndStopsAtTheEnds ()
	{
		// Pressing previous on page 1 must leave the page number alone and start no tween.
		Play ("press MainMenu OnHowToPlayPressed", "press HowToPlay OnPreviousPagePressed");
		Assert.Equal ("1 / 3", Get<UILabel> ("PageNum").text);
		Assert.Null (Find ("Page1").GetComponent<iTween> ());

		Play ("press HowToPlay OnNextPagePressed", "wait 0.2");
		var page2 = Find ("Page2");
		float scale = page2.transform.localScale.x;
		Assert.InRange (scale, 1.01f, 1.49f);
		// While the incoming page fades in, its scale falls from 1.5 to 1 as alpha rises from 0 to
		// 1, so a scale of 1.25 must give an alpha of 0.5.
		Assert.Equal (1 - (scale - 1) / 0.5f, page2.GetComponent<UITexture> ().alpha, 3);

		Play ("wait 0.5", "press HowToPlay OnNextPagePressed", "wait 0.6", "press HowToPlay OnNextPagePressed", "wait 0.6");
		Assert.Equal ("3 / 3", Get<UILabel> ("PageNum").text);
		Assert.Equal (1f, Get<UITexture> ("Page3").alpha);
		Assert.Equal (0f, Get<UITexture> ("Page2").alpha);
		Assert.Equal (0.5f, Find ("Page2").transform.localScale.x);

		Play ("press HowToPlay OnPreviousPagePressed", "wait 0.6");
		Assert.Equal ("2 / 3", Get<UILabel> ("PageNum").text);
		Assert.Equal (1.5f, Find ("Page3").transform.localScale.x);
		Assert.Equal (1f, Get<UITexture> ("Page2").alpha);
		Assert.Contains ("[LEVEL] MainMenu", Play ("press HowToPlay OnBackPressed"));
	}

	[Fact]
	public void OptionsSliderMapsAndClampsTheVolumeAndTheVolumeComesBackAfterARestart ()
	{
		Play ("press MainMenu OnOptionsPressed", "slide 0.99");
		// The slider is held between 0.05 and 0.95, which map to volumes 0 and 1, and the middle
		// value 0.5 maps to 0.5.
		Assert.Equal (0.95f, Get<UISlider> ("SliderSound").value, 4);
		Assert.Equal (1f, Registry.soundVolume, 4);
		Play ("slide 0");
		Assert.Equal (0.05f, Get<UISlider> ("SliderSound").value, 4);
		Assert.Equal (0f, Registry.soundVolume, 4);
		Play ("slide 0.5", "key escape");
		Assert.Equal (0.5f, NGUITools.soundVolume, 4);

		// Both volumes are overwritten so that the 0.5 after the restart can only come from stored
		// data.
		Registry.soundVolume = NGUITools.soundVolume = 1;
		Host.Start ();
		Play ("press MainMenu OnOptionsPressed");
		Assert.Equal (0.5f, Registry.soundVolume, 4);
		Assert.Equal (0.5f, NGUITools.soundVolume, 4);
		Assert.Equal (0.5f, Get<UISlider> ("SliderSound").value, 4);
		Assert.Contains ("[LEVEL] MainMenu", Play ("press Options OnBackPressed"));
	}

	[Fact]
	public void LegalGoesBackToTheMainMenu ()
	{
		Assert.Contains ("[LEVEL] MainMenu", Play ("press MainMenu OnLegalPressed", "press Legal OnBackPressed"));
		Assert.Contains ("[LEVEL] MainMenu", Play ("press MainMenu OnLegalPressed", "key escape"));
	}

	[Fact]
	public void SwipesTurnTheCarouselAndStartStoresTheFrontJobThenLoadsTheEditorOnce ()
	{
		ToJobSelection ();
		Play ("swipe left", "wait 0.6");
		Assert.Equal (new Vector3 (0, -200, 0).ToString (), Find ("Job_2").transform.position.ToString ());
		Assert.Equal (1f, Find ("Job_2").transform.localScale.x, 3);
		Assert.Equal (Color.white.ToString (), Get<UISprite> ("Job_2").color.ToString ());
		Assert.True (Get<UISprite> ("Job_2").depth > Get<UISprite> ("Job_1").depth);
		Assert.Equal ("Rockstar", Get<UILabel> ("JobName_2").text);
		Assert.Null (Find ("JobName_1"));
		Assert.NotNull (Find ("SelectedPlace").GetComponent<iTween> ());

		// Two right swipes from the second job bring the eighth job's icon into the scene.
		Play ("swipe right", "wait 0.6", "swipe right", "wait 0.6");
		Assert.NotNull (Find ("JobIcon_8"));
		string output = Play ("press JobSelection OnStartPressed", "wait 0.5");
		Assert.Equal (AppSettings.CHEF, Registry.selectedBarbie);
		Assert.Equal (0, Registry.selectedCustomization);
		Assert.Contains ("[LEVEL] Loading", output);
		// The editor scene must be loaded exactly once after the Loading scene.
		Assert.Single (Regex.Matches (output, "\\[LEVEL\\] SceneEditor"));

		Host.Start ();
		Assert.Contains ("[LEVEL] MainMenu", Play ("press MainMenu OnPlayPressed", "key escape"));
	}
}
