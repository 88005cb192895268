/*
 * Drives the game through typed commands and checks the AR view and the objects it shares with the
 * editor. It covers the doll's tap-driven clip cycle and its props, snapshots saved to the data
 * folder and the gallery, pausing and resuming the doll's clip, and sound volume. It also covers
 * the baking of ramp textures from gradients and the logo's swing. Each test starts from a fresh
 * game in its own data folder, moves through the menus with the helpers, then inspects objects
 * found by name.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using UnityEngine;
using Xunit;

public class ARViewTests : GameTest
{
	/// <summary>A chef doll and one prop (Prop_22) at screen (120, 250), in the AR view.</summary>
	void ToARView ()
	{
		// The drag from the icon bar at (240, 60) spawns the prop where it is released.
		ToEditor ("right");
		Play ("drag 240 60 120 250", "tap 90 60", "press SceneEditor GoToARView");
	}

	[Fact]
	public void TapsOnTheDollPlayItsNextClipAfterThePopUpWithItsPropsThenIdle ()
	{
		ToARView ();
		// In the AR view the scene hangs under VisibilityNode; back in the editor it has no parent
		// again.
		Assert.Equal ("VisibilityNode", Registry.currentScene.transform.parent.name);
		var animation = Get<Animation> ("Doll");
		string[] clips = { "Chef_MixBowl_PU", "Chef_ReadBook_PU", "Chef_Taste_PU" };
		var played = new List<int> ();
		for (int i = 0; i < 3; i++) {
			// Each round taps the doll twice, then expects the pop-up clip with neither bowl nor
			// cookbook shown yet.
			Play ("tap 240 400", "tap 240 400");
			Assert.True (animation.IsPlaying ("_Barbie_PopUpProp"));
			Assert.Null (Find ("Bowl") ?? Find ("Cookbook"));
			Play ("wait 0.5");
			// Half a second in, one of the three clips plays; index 1 brings the cookbook, the
			// others the spoon.
			int clip = Array.FindIndex (clips, animation.IsPlaying);
			Assert.NotEqual (-1, clip);
			Assert.NotNull (Find (clip == 1 ? "Cookbook" : "Spoon"));
			played.Add (clip);
			// After 1.6 more seconds the doll is back on its idle clip and the props are gone.
			Play ("wait 1.6");
			Assert.True (animation.IsPlaying ("_Barbie_Idle_Rockstar"));
			Assert.Null (Find ("Bowl") ?? Find ("Cookbook"));
		}
		// The clips follow a fixed cycle from any start: if the first round played index 2, the
		// next two play 0 and then 1.
		Assert.Equal ((played[0] + 1) % 3, played[1]);
		Assert.Equal ((played[1] + 1) % 3, played[2]);

		// A tap on the prop's screen spot logs the touch and plays the prop's Solid animation.
		Assert.Contains ("Touched Props", Play ("tap 120 250"));
		Assert.True (Get<Animation> ("Solid").isPlaying);
		Assert.Contains ("[LEVEL] SceneEditor", Play ("key escape"));
		Assert.Null (Registry.currentScene.transform.parent);
		// The prop placed in the editor survives the trip as the scene's first child.
		Assert.Equal ("Prop_22(Clone)", Registry.currentScene.transform.GetChild (0).name);
	}

	[Fact]
	public void SnapshotsHideTheGuiSaveNumberedFilesToTheGalleryAndShowTheMessage ()
	{
		ToARView ();
		// The GUI is hidden at once, before the capture.
		Play ("press ARView SaveSnapshot");
		Assert.Null (Find ("GUI"));
		string output = Play ("press ARView SaveSnapshot", "wait 1");
		Assert.DoesNotContain ("Saving screenshot", output);
		// Numbering starts at 0000, with four digits.
		Assert.True (File.Exists (Path.Combine (data, "Barbie-ICanBe0000.png")));
		// The capture is empty until the end of its frame; the gallery gets the whole image.
		Assert.NotEqual (0, new FileInfo (Path.Combine (data, "Gallery", "My Barbie image 0.png")).Length);
		// The gallery copy is announced with a media-scanner broadcast for the file.
		Assert.Contains ("sendBroadcast(android.content.Intent(android.intent.action.MEDIA_SCANNER_SCAN_FILE", output);
		Assert.NotNull (Find ("GUI"));
		Assert.NotNull (Find ("PhotoSaved"));
		// The saved message is gone again after two seconds.
		Play ("wait 2");
		Assert.Null (Find ("PhotoSaved"));

		Play ("press ARView SaveSnapshot", "wait 1");
		Assert.True (File.Exists (Path.Combine (data, "Barbie-ICanBe0001.png")));
		// With 9999 the highest number on disk, the next name is expected to wrap to 0000.
		File.Move (Path.Combine (data, "Barbie-ICanBe0001.png"), Path.Combine (data, "Barbie-ICanBe9999.png"));
		Assert.Contains ("New file name is: Barbie-ICanBe0000.png", Play ("press ARView SaveSnapshot", "wait 1"));
	}

	[Fact]
	public void DollPausesAndResumesItsClipAndPlaysSoundsAtTheSavedVolume ()
	{
		// One left swipe gives the doll whose idle clip is checked here.
		ToEditor ("left");
		var animation = Get<Animation> ("Doll");
		Play ("wait 0.5");
		float time = animation["_Barbie_Idle_Rockstar"].time;
		Play ("press Doll PauseAnimation", "wait 1");
		Assert.False (animation.isPlaying);
		Play ("press Doll ResumeAnimation");
		Assert.True (animation.IsPlaying ("_Barbie_Idle_Rockstar"));
		// Resume goes on from the paused time rather than from zero; the 0.2 s margin allows for
		// the frames the commands run.
		Assert.InRange (animation["_Barbie_Idle_Rockstar"].time, time, time + 0.2f);

		// A doll that has played nothing idles on resume.
		Play ("press SceneEditor GoToARView", "press Doll ResumeAnimation");
		Assert.True (Get<Animation> ("Doll").IsPlaying ("_Barbie_Idle_Rockstar"));

		// The volume is set on Registry directly, and the sound reports it when it plays.
		Registry.soundVolume = 0.5f;
		Assert.Contains ("[AUDIO] Doll plays Whistle at volume 0.5", Play ("press Doll PlaySoundEffect Whistle"));
	}

	[Fact]
	public void RampsAreBakedFromTheGradientsIntoACopyOrTheSharedMaterial ()
	{
		ToEditor ();
		var ramps = Get<RampShaderTextures> ("Body");
		var material = Get<Renderer> ("Body").sharedMaterial;
		Assert.Same (ramps.shadingRampTex, material.GetTexture ("_Ramp"));
		Assert.Same (ramps.rimRampTex, material.GetTexture ("_RimRamp"));
		// The rim ramp runs from black to white over 32 pixels, so pixel i has red i/31; pixel 10
		// gives 10/31, about 0.3226.
		Assert.Equal (32, ramps.rimRampTex.width);
		Assert.Equal (Color.black.ToString (), ramps.rimRampTex.GetPixel (0, 0).ToString ());
		Assert.Equal (Color.white.ToString (), ramps.rimRampTex.GetPixel (31, 0).ToString ());
		Assert.Equal (10f / 31, ramps.rimRampTex.GetPixel (10, 0).r, 4);
		Assert.Equal (0.3f, ramps.shadingRampTex.GetPixel (0, 0).r, 4);
		Assert.Equal (TextureWrapMode.Clamp, ramps.shadingRampTex.wrapMode);

		// Each object is built inactive so the baker's settings are in place when activation runs
		// it. With modifySharedMaterial off, the renderer ends up with a new material and the
		// shared one gets no texture. With it on, the ramps are written onto the shared one.
		foreach (bool shared in new[] { false, true }) {
			var go = new GameObject ("Ramped");
			go.SetActive (false);
			var own = new Material ("Toon");
			go.AddComponent<Renderer> ().sharedMaterial = own;
			var baker = go.AddComponent<RampShaderTextures> ();
			baker.modifySharedMaterial = shared;
			// A fresh Gradient is white at both ends.
			baker.shadingRamp = baker.rimRamp = new Gradient ();
			go.SetActive (true);
			Assert.Equal (shared, (object)go.GetComponent<Renderer> ().sharedMaterial == own);
			Assert.Equal (shared, own.GetTexture ("_Ramp") != null);
		}

		// Ramps kept on the component go on the fresh copy without a new bake.
		var kept = new GameObject ("Kept");
		kept.SetActive (false);
		kept.AddComponent<Renderer> ().sharedMaterial = new Material ("Toon");
		var stored = kept.AddComponent<RampShaderTextures> ();
		stored.shadingRampTex = ramps.shadingRampTex;
		stored.rimRampTex = ramps.rimRampTex;
		kept.SetActive (true);
		Assert.Same (ramps.rimRampTex, kept.GetComponent<Renderer> ().sharedMaterial.GetTexture ("_RimRamp"));
	}

	[Fact]
	public void SwingMovesTheAngleWithinItsBounds ()
	{
		// Samples the logo's z angle every 0.05 s for two seconds.
		var angles = new List<float> ();
		for (int i = 0; i < 40; i++) {
			Play ("wait 0.05");
			float z = Find ("Logo").transform.eulerAngles.z;
			// Maps 0 to 360 onto a signed angle, so 350 becomes -10.
			angles.Add (z > 180 ? z - 360 : z);
		}
		// The angle stays within 10 degrees either way, with 0.01 of slack for rounding, yet
		// swings more than 5 over the samples.
		Assert.InRange (angles.Min (), -10.01f, 10);
		Assert.InRange (angles.Max (), -10, 10.01f);
		Assert.True (angles.Max () - angles.Min () > 5);
	}
}
