using System;
using System.IO;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's jobs through the player's scene, given clicks, taps, keys and frames as the player gives them.
/// </summary>
public class JobTests
{
	readonly StringWriter output = new StringWriter();

	Player Start(string prefs = "")
	{
		StateManager.instanceRef = null;
		PlayerPrefs.file = Path.GetTempFileName();
		File.WriteAllText(PlayerPrefs.file, prefs);
		Console.SetOut(output);
		return new Player();
	}

	[Fact]
	public void StartRestoresSavedSettings()
	{
		Start("music=0\nlanguage=0\n");
		Assert.True(GameObject.Find("MusicButton").GetComponent<UIToggle>().value);
		Assert.False(GameObject.Find("Main Camera").audio.isPlaying);
		Assert.Equal("English", Localization.language);
		Assert.Contains("Play Games: signed in", output.ToString());
		Assert.True(StateManager.instanceRef.interstitial.IsLoaded());

		Start();
		Assert.False(GameObject.Find("MusicButton").GetComponent<UIToggle>().value);
		Assert.Equal("slowMusic", GameObject.Find("Main Camera").audio.clip.name);
		Assert.Equal("Spanish", Localization.language);
	}
}
