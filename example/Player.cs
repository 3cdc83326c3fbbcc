// The Unity player's part, and no more: builds the scene that the game's scripts expect (names, tags,
// components and inspector fields), runs frames of 1/50 s and takes the player's commands, one a line.
using System;
using System.Linq;
using UnityEngine;

/// <summary>
/// Builds the whole scene in its constructor and then serves one command per frame through Run.
/// Commands find objects by name among Engine.active.
/// </summary>
public class Player
{
	/// <summary>
	/// These screens and the UI components below are kept so that Show can report them without
	/// searching the scene.
	/// </summary>
	readonly GameObject mainCamera, inicio, juego, comoJugar;
	readonly UILabel score, level;
	readonly UISprite[] vidas;
	readonly UIPanel pause;

	public Player()
	{
		// Comes before any Make call, so every object built below follows the reset.
		Engine.Reset();
		mainCamera = Make("Main Camera", null, 0, 0);
		mainCamera.tag = "MainCamera";
		// Show reports this AudioSource as the music.
		mainCamera.AddComponent<AudioSource>();
		mainCamera.AddComponent<Camera>();

		// The UI lies away from the game's view, so its camera sees none of the birds.
		GameObject root = Make("UI Root", null, 100, 0);
		// The UI root sits at x = 100, which makes every UI object's position relative to that
		// offset.
		root.AddComponent<UIRoot>();
		GameObject uiCamera = Make("Camera", root);
		uiCamera.tag = "uiCamera";
		uiCamera.AddComponent<Camera>();
		inicio = Make("pantallaInicio", root);
		// Each button is looked up by name, as in "click StartButton", so these names must stay as
		// they are.
		foreach (string button in new[] { "StartButton", "HighScoreButton", "LanguageSpanish", "LanguageEnglish", "ComoJugarButton" })
			Make(button, inicio);
		// UIToggle flips its value on OnClick. Because it is added first, it comes before any
		// click handler added to the same object later.
		Make("AudioButton", inicio).AddComponent<UIToggle>();
		Make("MusicButton", inicio).AddComponent<UIToggle>();
		comoJugar = Make("pantallaComoJugar", root);
		Make("VolverButton", comoJugar);
		juego = Make("pantallaJuego", root);
		score = Make("Score", juego).AddComponent<UILabel>();
		level = Make("Level", juego).AddComponent<UILabel>();
		// Makes Vida1, Vida2 and Vida3 in that order. Show counts the enabled ones as lives shown.
		vidas = new[] { 1, 2, 3 }.Select(i => Make("Vida" + i, juego).AddComponent<UISprite>()).ToArray();
		// Starts at zero scale.
		Make("GameOver", juego).transform.localScale = Vector3.zero;
		pause = Make("MenuPause", juego).AddComponent<UIPanel>();
		// Show prints "paused: yes" only when this panel is enabled and active in the hierarchy.
		pause.enabled = false;
		Make("QuitButton", pause.gameObject);
		Make("ContinueButton", pause.gameObject);

		Make("ExplosionPlumas", null).AddComponent<ParticleEmitter>();
		GameObject hojas = Make("Hojas", null);
		hojas.AddComponent<ParticleSystem>();
		GameObject piggy = Make("Piggy", null);
		// A zero x scale counts as hidden, so "tap Piggy" prints "missed" until the pig is scaled
		// up. The rotten apple below starts the same way.
		piggy.transform.localScale = Vector3.zero;
		piggy.AddComponent<Renderer>();
		PiggyController pig = piggy.AddComponent<PiggyController>();
		pig.mainCamera = mainCamera;
		pig.guiCamera = uiCamera;
		GameObject apple = Make("ManzanaPodrida", null);
		apple.transform.localScale = Vector3.zero;
		apple.AddComponent<Renderer>();
		BadAppleController badApple = apple.AddComponent<BadAppleController>();
		badApple.mainCamera = mainCamera;
		badApple.guiCamera = uiCamera;
		Make("Tronco", null, 0.5f, -3).AddComponent<TroncoController>();
		// Two spawners tagged "spawner" mirror each other at x = -7.5 and x = 7.5, both at y = 3.
		Make("Spawner", null, -7.5f, 3).tag = "spawner";
		Make("Spawner", null, 7.5f, 3).tag = "spawner";
		CloudAnimation cloud = Make("Nube1", null, 6, 4).AddComponent<CloudAnimation>();
		cloud.time = 20;
		// Nube2 moves over 30 s after a 5 s delay. Nube1 above has no delay and a 20 s time.
		cloud = Make("Nube2", null, -2, 4.5f).AddComponent<CloudAnimation>();
		cloud.time = 30;
		cloud.delay = 5;
		Make("Bola", null, 0, -4).AddComponent<BolaController>();

		// Prefabs: the bird holds its apple under "Enemigo"; "Caer" makes both fall.
		GameObject bird = Make("Pajaro", null);
		bird.tag = "birds";
		GameObject enemigo = Make("Enemigo", bird);
		enemigo.AddComponent<Renderer>();
		// The same "Caer" motion, 8 units per step downward on y, is given to the bird's Enemigo
		// child and to the Manzana template.
		enemigo.AddComponent<Animator>().motions["Caer"] = new Vector3(0, -8);
		enemigo.AddComponent<EnemigoController>();
		// Each template is finished, with its children and components, before Engine.Prefab is
		// called on it.
		Engine.Prefab(bird);
		GameObject manzana = Make("Manzana", null);
		manzana.AddComponent<Animator>().motions["Caer"] = new Vector3(0, -8);
		Engine.Prefab(manzana);
		GameObject label = Make("ScoreBonusLabel", null);
		label.AddComponent<UILabel>();
		label.AddComponent<ScoreBonusMessage>();
		Engine.Prefab(label);

		BirdsGenerator generator = mainCamera.AddComponent<BirdsGenerator>();
		generator.enabled = false;
		generator.birdObject = bird.transform;
		generator.manzanaObject = manzana.transform;
		generator.piggyObject = piggy.transform;
		generator.appleObject = apple.transform;
		generator.hojas = hojas;
		// The bonus label template goes to ScoreBonusMessages. The tests find its copies as
		// "ScoreBonusLabel(Clone)".
		mainCamera.AddComponent<ScoreBonusMessages>().scoreBonusLabel = label;

		GameObject manager = Make("GameManager", null);
		StateManager state = manager.AddComponent<StateManager>();
		manager.AddComponent<GameData>();
		// Each public AudioClip field of StateManager gets a clip named after the field. A field
		// named levelUp, for example, gets a clip named "levelUp".
		foreach (var clip in typeof(StateManager).GetFields().Where(f => f.FieldType == typeof(AudioClip)))
			clip.SetValue(state, new AudioClip(clip.Name));
		state.pantallaInicio = inicio;
		state.pantallaJuego = juego;
		state.pantallaComoJugar = comoJugar;
		// Runs one frame before the constructor returns, so the first command meets a scene that
		// has already had a frame.
		Engine.Frame();
	}

	/// <summary>
	/// With a null parent the object sits at the top level. The position is set after the parent,
	/// so x and y are local to that parent, and z is 0.
	/// </summary>
	static GameObject Make(string name, GameObject parent, float x = 0, float y = 0)
	{
		GameObject go = new GameObject(name);
		go.transform.parent = parent?.transform;
		go.transform.localPosition = new Vector3(x, y);
		return go;
	}

	/// <summary>Carries out one command in a frame of its own.</summary>
	public void Run(string line)
	{
		// Repeated spaces are dropped. A blank line returns before any frame runs.
		string[] w = line.Split(' ', StringSplitOptions.RemoveEmptyEntries);
		if (w.Length == 0)
			return;
		Action input = null;
		// Holds every active object named by the second word, in the order of Engine.active. It is
		// empty for a one-word command.
		GameObject[] named = Engine.active.Where(g => w.Length > 1 && g.name == w[1]).ToArray();
		// Only tap reads a count. "tap Enemigo 2" gives n = 2 and aims at named[1]; every other
		// command uses n = 1, the first match. A count that is not a whole number makes int.Parse
		// throw.
		int n = w.Length > 2 && w[0] == "tap" ? int.Parse(w[2]) : 1;
		// Click and tap do not send their message here. They build an action that is handed to
		// this command's Engine.Frame call.
		if (w[0] == "click" || w[0] == "tap" || w[0] == "where")
		{
			if (named.Length < n)
				Console.WriteLine("not on screen: " + w[1] + (n > 1 ? " " + n : ""));
			else if (w[0] == "click")
				input = () => named[0].SendMessage("OnClick");
			else if (w[0] == "where")
				foreach (GameObject g in named)
					Console.WriteLine(g.name + " at " + g.transform.position + ", scale " + g.transform.localScale);
			else if (named[n - 1].transform.localScale.x == 0)
				Console.WriteLine("missed: " + w[1] + " is hidden");
			else
				input = () => named[n - 1].SendMessage("OnMouseDown");
		}
		else if (w[0] == "key")
			Input.keyDown = Enum.Parse<KeyCode>(w[1], true);
		else if (w[0] == "wait")
			for (int i = 1; i < float.Parse(w[1]) * 50; i++)
				Engine.Frame();
		else if (w[0] == "shoot" && GameObject.Find("Bola") != null)
			input = () => GameObject.Find("Bola").GetComponent<BolaController>().Shoot(new Vector3(float.Parse(w[1]), float.Parse(w[2])));
		else if (w[0] == "shoot")
			Console.WriteLine("not on screen: Bola");
		else if (w[0] == "show")
			Show();
		else
			Console.WriteLine("commands: click NAME, tap NAME [N], key escape, wait SECONDS, shoot X Y, where NAME, show");
		// Every command, including unknown ones and ones that print an error, ends with exactly
		// one frame.
		Engine.Frame(input);
	}

	void Show()
	{
		// Reads the game data through the static StateManager.instanceRef.
		GameData data = StateManager.instanceRef.gameDataRef;
		AudioSource music = mainCamera.audio;
		Console.WriteLine("state: " + StateManager.instanceRef.getActiveState()?.GetType().Name
			+ "; screens: " + string.Join(" ", new[] { inicio, juego, comoJugar }.Where(s => s.activeInHierarchy).Select(s => s.name))
			+ "; score: " + score.text + "; level: " + level.text + "; lives shown: " + vidas.Count(v => v.enabled));
		Console.WriteLine("music: " + (music.isPlaying ? music.clip.name + " (pitch " + music.pitch + ")" : "off")
			+ "; audio: " + (data.audioEnabled ? "on" : "off") + "; language: " + Localization.language
			+ "; birds out: " + GameObject.FindGameObjectsWithTag("birds").Length + "; paused: " + (pause.enabled && pause.gameObject.activeInHierarchy ? "yes" : "no")
			+ "; messages: " + string.Join(" ", Engine.active.Select(g => g.GetComponent<ScoreBonusMessage>()).Where(m => m != null).Select(m => m.GetComponent<UILabel>().text)));
	}

	public static void Main()
	{
		Player player = new Player();
		// Reading stops at end of input or once Application.hasQuit is set, such as after escape
		// on the main menu.
		for (string line; !Application.hasQuit && (line = Console.ReadLine()) != null;)
			player.Run(line);
	}
}
