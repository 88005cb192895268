using System;
using System.IO;
using UnityEngine;
using Xunit;

// The engine and Registry are static, so the tests run one at a time.
[assembly: CollectionBehavior (DisableTestParallelization = true)]

/// <summary>Starts the game as the example does, in a new data folder, and runs typed commands.</summary>
public abstract class GameTest : IDisposable
{
	readonly TextWriter console = Console.Out;
	readonly StringWriter output = new StringWriter ();
	protected readonly string data = Path.Combine (Path.GetTempPath (), "game-test-" + Guid.NewGuid ().ToString ("N"));

	protected GameTest ()
	{
		Environment.SetEnvironmentVariable ("PERSISTENT_DATA_PATH", data);
		Console.SetOut (output);
		Host.Start ();
	}

	/// <summary>Runs the commands and returns what they printed.</summary>
	protected string Play (params string[] commands)
	{
		int start = output.GetStringBuilder ().Length;
		foreach (string command in commands)
			Host.Run (command);
		return output.ToString ().Substring (start);
	}

	protected static GameObject Find (string name) => GameObject.Find (name);
	protected static T Get<T> (string name) where T : Component => GameObject.Find (name).GetComponent<T> ();

	/// <summary>From the main menu, past the first game's how-to-play, to job selection.</summary>
	protected void ToJobSelection () => Play ("press MainMenu OnPlayPressed", "press HowToPlay OnBackPressed", "press MainMenu OnPlayPressed");

	/// <summary>To the editor with the job that the swipes bring to the front.</summary>
	protected void ToEditor (params string[] swipes)
	{
		ToJobSelection ();
		foreach (string swipe in swipes)
			Play ("swipe " + swipe, "wait 0.6");
		Play ("press JobSelection OnStartPressed", "wait 0.2");
	}

	public void Dispose ()
	{
		Console.SetOut (console);
		Directory.Delete (data, true);
	}
}
