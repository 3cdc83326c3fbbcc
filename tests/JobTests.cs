/*
 * Plays the game through Player, sending command lines and waiting frames, then checks the scene,
 * the saved settings and the printed output. Each test calls Start, which builds a new Player with
 * its settings file and captures the console into one shared StringWriter. Run passes commands to
 * Player.Run, Until waits in one-frame steps, and Count tallies text in the captured output. Game
 * state is static and the console is shared, so the assembly attribute makes tests run one at a
 * time.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using UnityEngine;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

/// <summary>
/// The game's jobs through the player's scene, given clicks, taps, keys and frames as the player gives
/// them, then the rules that the jobs rest on.
/// </summary>
public class JobTests
{
	/// <summary>
	/// This writer stays the same across several Start calls in one test, so Count and Contains see
	/// everything printed since the test began.
	/// </summary>
	readonly StringWriter output = new StringWriter();
	Player player;

	/// <summary>Starts the player with these saved settings, or with those saved last when null.</summary>
	void Start(string prefs = "")
	{
		// Cleared before each new Player is built.
		StateManager.instanceRef = null;
		// A non-null prefs value is written to a new temporary file. Null keeps the last file, so
		// a second start reads what the first one saved.
		PlayerPrefs.file = prefs == null ? PlayerPrefs.file : Path.GetTempFileName();
		if (prefs != null)
			File.WriteAllText(PlayerPrefs.file, prefs);
		Console.SetOut(output);
		player = new Player();
	}

	void Run(params string[] commands)
	{
		foreach (string command in commands)
			player.Run(command);
	}

	/// <summary>
	/// Each step runs one frame of 0.02 s. A limit of 2 seconds allows up to 100 steps, and the
	/// final assert fails the test when the condition never held.
	/// </summary>
	void Until(Func<bool> done, float seconds)
	{
		for (int i = 0; i < seconds * 50 && !done(); i++)
			player.Run("wait 0.02");
		Assert.True(done());
	}

	/// <summary>
	/// Splitting on the text gives one more piece than it has occurrences. Output with "ad shown"
	/// twice splits into 3 pieces, so the count is 2.
	/// </summary>
	int Count(string line) => output.ToString().Split(line).Length - 1;
	static GameData Data => StateManager.instanceRef.gameDataRef;
	static GameObject Find(string name) => GameObject.Find(name);
	static string Score => Find("Score").GetComponent<UILabel>().text;
	static AudioSource Music => Find("Main Camera").audio;
	static BirdsGenerator Generator => Find("Main Camera").GetComponent<BirdsGenerator>();
	static Transform Pig => Find("Piggy").transform;
	static Transform Apple => Find("ManzanaPodrida").transform;
	static UILabel Message => Find("ScoreBonusLabel(Clone)").GetComponent<UILabel>();
	/// <summary>
	/// Compares only red, green and blue, because bonus messages fade their alpha.
	/// </summary>
	static (float, float, float) Rgb(Color c) => (c.r, c.g, c.b);

	[Fact]
	public void StartRestoresSavedSettings()
	{
		Start("music=0\nlanguage=0\n");
		Assert.True(Find("MusicButton").GetComponent<UIToggle>().value);
		Assert.False(Music.isPlaying);
		Assert.Equal("English", Localization.language);
		Assert.Contains("Play Games: signed in", output.ToString());
		Assert.True(StateManager.instanceRef.interstitial.IsLoaded());

		// The default writes a new file, so the settings return to their defaults: music plays
		// slowMusic and the language is Spanish.
		Start();
		Assert.False(Find("MusicButton").GetComponent<UIToggle>().value);
		Assert.Equal("slowMusic", Music.clip.name);
		Assert.Equal("Spanish", Localization.language);
	}

	[Fact]
	public void HowToPlayOpensAndGoesBack()
	{
		Start();
		Run("click ComoJugarButton");
		Assert.Null(Find("pantallaInicio"));
		Run("click VolverButton");
		Assert.Null(Find("pantallaComoJugar"));
		// Escape on the how-to-play screen goes back to the menu instead of quitting.
		Run("click ComoJugarButton", "key escape");
		Assert.NotNull(Find("StartButton"));
		Assert.False(Application.hasQuit);
	}

	[Fact]
	public void AudioToggleTurnsSoundsOffAndOnAndSavesIt()
	{
		Start();
		Run("click AudioButton");
		Assert.Contains("audio=0", File.ReadAllText(PlayerPrefs.file));
		Run("click AudioButton");
		Assert.True(Data.audioEnabled);
		Assert.Contains("audio=1", File.ReadAllText(PlayerPrefs.file));
		// Audio is turned off again here, so nothing prints "sound:" while a game starts and the
		// trunk is tapped.
		Run("click AudioButton", "click StartButton", "tap Tronco");
		Assert.DoesNotContain("sound:", output.ToString());
	}

	[Fact]
	public void MusicToggleStopsAndStartsTheMenuMusicAndSavesIt()
	{
		Start();
		Run("click MusicButton");
		Assert.False(Music.isPlaying);
		Assert.Contains("music=0", File.ReadAllText(PlayerPrefs.file));
		Run("click MusicButton");
		Assert.True(Music.isPlaying);
		Assert.Contains("music=1", File.ReadAllText(PlayerPrefs.file));
	}

	[Fact]
	public void LanguageIsKeptForTheNextStart()
	{
		Start();
		Run("click LanguageEnglish");
		Start(null);
		Assert.Equal("English", Localization.language);
		Run("click LanguageSpanish");
		Start(null);
		Assert.Equal("Spanish", Localization.language);
	}

	[Fact]
	public void HighScoreButtonShowsTheLeaderboard()
	{
		Start();
		Run("click HighScoreButton");
		Assert.Contains("Play Games leaderboard", output.ToString());
	}

	[Fact]
	public void EscapeOnTheMainMenuQuits()
	{
		Start();
		Run("key escape");
		Assert.True(Application.hasQuit);
	}

	[Fact]
	public void StartButtonStartsAGame()
	{
		Start();
		Run("click StartButton");
		Assert.IsType<PlayState>(StateManager.instanceRef.getActiveState());
		Assert.Null(Find("pantallaInicio"));
		Assert.Equal(("0", "1"), (Score, Find("Level").GetComponent<UILabel>().text));
		Assert.All(new[] { 1, 2, 3 }, i => Assert.True(Find("Vida" + i).GetComponent<UISprite>().enabled));
		Assert.Equal("music", Music.clip.name);
		// Some 2.1 s into a game, exactly one bird is out.
		Run("wait 2.1");
		Assert.Single(GameObject.FindGameObjectsWithTag("birds"));
	}

	[Fact]
	public void ABirdThatGetsAwayCostsALifeAndTheThirdEndsTheGame()
	{
		Start();
		// By 5.1 s the bird has perched. Five seconds later it gets away and costs a life.
		Run("click StartButton", "wait 5.1");
		Assert.True(Find("Enemigo").GetComponent<Animator>().GetBool("Posado"));
		Run("wait 5");
		Assert.Equal(2, Data.lives);
		Assert.False(Find("Vida3").GetComponent<UISprite>().enabled);
		Until(() => Data.lives == 0, 20);
		Run("wait 1");
		Assert.True(Find("GameOver").transform.localScale.x > 1);
		Until(() => StateManager.instanceRef.getActiveState() is BeginState, 7);
		Assert.Contains("reported to YOUR_LEADERBOARD_ID", output.ToString());
		Assert.Contains("ad shown", output.ToString());
	}

	[Fact]
	public void ShootingABirdScoresOnceAndEveryFifteenthRaisesTheLevel()
	{
		Start();
		// The second tap on the same bird adds nothing, so the score stays "1".
		Run("click StartButton", "wait 2.5", "tap Enemigo", "tap Enemigo");
		Assert.Equal("1", Score);
		Assert.Equal(Rgb(Color.white), Rgb(Message.color));
		EnemigoController bird = Find("Enemigo").GetComponent<EnemigoController>();
		Until(() => bird == null, 2);
		Assert.False(BirdsGenerator.ocupado[bird.getPosition()]);

		// The score is set to -3 and the kill counter to 14. The next kill makes the score -2,
		// shown as "- 2", and as the fifteenth kill it raises the level to 2 and the music pitch
		// to 1.01.
		Data.score = -3;
		Data.birdsKilledCounter = 14;
		Until(() => Find("Enemigo") != null, 3);
		Run("tap Enemigo");
		Assert.Equal("- 2", Score);
		Assert.Equal("2", Find("Level").GetComponent<UILabel>().text);
		Assert.Contains("sound: levelUp", output.ToString());
		Assert.Equal(1.01f, Music.pitch, 3);
	}

	[Fact]
	public void TappingThePigCostsFivePointsOnce()
	{
		Start();
		Run("click StartButton");
		// Stopping bird spawns leaves the pig as the only thing that can appear.
		Generator.CancelInvoke("SpawnBird");
		Until(() => Pig.localScale.x > 0, 14);
		Run("tap Piggy", "tap Piggy");
		Assert.Equal("- 5", Score);
		Assert.Equal(Rgb(Color.red), Rgb(Message.color));
		Until(() => Pig.localScale.x == 0, 1);
	}

	[Fact]
	public void TheRottenAppleFallsAfterEnoughTrunkTaps()
	{
		Start();
		// Of the two trunk taps, one before the game and one in it, only one plays maderaSound,
		// and neither counts as a touch while no apple is shown.
		Run("tap Tronco", "click StartButton", "tap Tronco");
		Assert.Equal((1, 0), (Count("maderaSound"), Data.woodTouches));
		Generator.CancelInvoke("SpawnBird");
		Until(() => Apple.localScale.x > 0, 18);
		// Taps one short of woodNeededTouches score nothing. The next tap drops the apple for +5
		// in green.
		for (int i = 1; i < Data.woodNeededTouches; i++)
			Run("tap Tronco");
		Assert.Equal("0", Score);
		Run("tap Tronco");
		Assert.Equal("5", Score);
		Assert.Equal(Rgb(Color.green), Rgb(Message.color));
		Until(() => !Apple.GetComponent<BadAppleController>().isFalling(), 3);
		Run("tap Tronco");
		Assert.Equal("5", Score);
	}

	[Fact]
	public void EscapePausesTheGameAndQuitClearsIt()
	{
		Start();
		Run("click StartButton", "wait 2.5", "key escape");
		Assert.True(Find("MenuPause").GetComponent<UIPanel>().enabled);
		Assert.Equal("slowMusic", Music.clip.name);
		Vector3 at = Find("Enemigo").transform.position;
		// While paused, the bird stays where it was and the taps change neither the score nor the
		// sounds.
		Run("wait 2", "tap Enemigo", "tap Tronco");
		Assert.Equal(at, Find("Enemigo").transform.position);
		Assert.Equal("0", Score);
		Assert.DoesNotContain("maderaSound", output.ToString());
		Run("click ContinueButton");
		Assert.Equal(("music", 1f), (Music.clip.name, Time.timeScale));

		// Forcing the pig into view and the apple onto the tree shows that quitting hides the one
		// and clears the other.
		Pig.localScale = new Vector3(1, 1, 1);
		Data.appleOnTree = Apple.gameObject;
		Run("key escape", "click QuitButton", "wait 0.2");
		Assert.IsType<BeginState>(StateManager.instanceRef.getActiveState());
		Assert.Empty(GameObject.FindGameObjectsWithTag("birds"));
		Assert.Equal(0f, Pig.localScale.x);
		Assert.Null(Data.appleOnTree);
		Assert.Contains("ad shown", output.ToString());
	}

	[Fact]
	public void CloudsDriftLeftAndLoopBackAfterTheirDelay()
	{
		Start();
		Run("wait 4.9");
		Assert.InRange(Find("Nube1").transform.position.x, 1f, 2f);
		// Nube2 has not moved yet, because its 5 s delay has not passed.
		Assert.Equal(-2f, Find("Nube2").transform.position.x);
		Run("wait 15.2");
		Assert.InRange(Find("Nube1").transform.position.x, 5.5f, 6f);
		Assert.True(Find("Nube2").transform.position.x < -2);
	}

	[Fact]
	public void TheBallReachesItsTargetAndIsRemoved()
	{
		Start();
		// About 0.24 s after a shot at (3, 2), the ball has reached x ≈ 1.5. It is gone by 0.54 s.
		Run("shoot 3 2", "wait 0.24");
		Assert.InRange(Find("Bola").transform.position.x, 1.4f, 1.6f);
		Run("wait 0.3");
		Assert.Null(Find("Bola"));
	}

	[Fact]
	public void ScoreMessagesGrowFadeAndGo()
	{
		Start();
		Run("click StartButton", "wait 2.5", "tap Enemigo", "wait 0.5");
		Assert.Equal("+1", Message.text);
		Assert.InRange(Message.transform.localScale.x, 1.2f, 1.3f);
		Assert.InRange(Message.color.a, 0.45f, 0.55f);
		Run("wait 0.6");
		Assert.Null(Find("ScoreBonusLabel(Clone)"));
	}

	[Fact]
	public void LevelUpShortensIntervalsUpToLevelTwenty()
	{
		Start();
		Run("click StartButton");
		// Reads a private interval field of BirdsGenerator by reflection and rounds it to three
		// places.
		float Interval(string name) => MathF.Round((float)typeof(BirdsGenerator).GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(Generator), 3);
		Data.level = 5;
		Generator.levelUp();
		Assert.Equal(new[] { 1.4f, 2.1f, 1.4f, 1.4f, 2f }, new[] { "stayTime", "flightTime", "newBirdTime", "pigStayTime", "newPigTime" }.Select(Interval));
		Data.level = 14;
		Generator.levelUp();
		Assert.Equal((1.4f, 0.6f, 1f), (Interval("stayTime"), Interval("newBirdTime"), Interval("pigStayTime")));
		Data.level = 20;
		Generator.levelUp();
		// Level 20 still rises to 21, but the new-bird interval stays at 0.6.
		Assert.Equal((21, 0.6f), (Data.level, Interval("newBirdTime")));
	}

	[Fact]
	public void BackOnTheMenuOneStartHandlerAndAnAdAfterTheFirstGameThenEveryThird()
	{
		Start();
		// Four games are each started and quit at once. Ads follow games 1 and 4, which gives 2.
		for (int game = 1; game <= 4; game++)
			Run("click StartButton", "key escape", "click QuitButton");
		Assert.Equal(2, Count("ad shown"));
		int started = Count("music plays: music");
		Run("click StartButton");
		// The next start plays the game music once, so only one start handler is active.
		Assert.Equal(started + 1, Count("music plays: music"));
	}

	[Fact]
	public void SpawnsTakeAFreeSlotAndSkipAFullTree()
	{
		Start();
		Run("click StartButton");
		// With every slot taken, nothing spawns in 14 s.
		Array.Fill(BirdsGenerator.ocupado, true);
		Run("wait 14");
		Assert.Empty(GameObject.FindGameObjectsWithTag("birds"));
		Assert.Equal((0f, 0f), (Pig.localScale.x, Apple.localScale.x));

		Generator.StopCalls(true);
		// Slot 4 is then the only free one, so the pig and then the apple both land at (4.4, 1.4,
		// -1).
		BirdsGenerator.ocupado[4] = false;
		Generator.StartCoroutine(Generator.SpawnPiggyC());
		Until(() => Pig.localScale.x > 0, 11);
		Assert.Equal(new Vector3(4.4f, 1.4f, -1), Pig.position);
		Until(() => !BirdsGenerator.ocupado[4], 3);
		Generator.StartCoroutine(Generator.SpawnAppleC());
		Until(() => Apple.localScale.x > 0, 16);
		Assert.Equal(new Vector3(4.4f, 1.4f, -1), Apple.position);
	}

	[Fact]
	public void ABirdShotOnItsWayBackCostsNoLife()
	{
		Start();
		// At 9.7 s the bird is on its way back. Shooting it then scores 1 and leaves all 3 lives.
		Run("click StartButton", "wait 9.7", "tap Enemigo", "wait 0.6");
		Assert.Equal((3, "1"), (Data.lives, Score));
	}
}
