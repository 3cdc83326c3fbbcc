/*
 * Builds the start menu and applies the saved settings. The constructor briefly activates all
 * three screens so GameObject.Find can reach their buttons, then wires the click handlers. It
 * restores the audio, music and language settings from PlayerPrefs, starts the menu music, and
 * hides the game and how-to-play screens again. The handlers write each toggle back to PlayerPrefs
 * and mirror it in the shared GameData. Start hands control to a new PlayState, and Escape either
 * closes how-to-play or quits.
 */
using UnityEngine;
using ObnoNo.SharedFunctions;
using UnityEngine.SocialPlatforms;

public class BeginState : IStateBase
{		
	private GameObject startButton ;
	private GameObject highScoreButton ;
	private GameObject audioButton;
	private GameObject musicButton;
	private GameObject cameraObject;
	private StateManager manager;
	
	public BeginState(StateManager manager) 
	{
		this.manager = manager;
		// The screens are activated first because GameObject.Find skips inactive objects; two of
		// them are turned off again at the end of the constructor.
		manager.pantallaComoJugar.SetActive(true);
		manager.pantallaInicio.SetActive(true);
		manager.pantallaJuego.SetActive (true);
		
		startButton = GameObject.Find ("StartButton");
		highScoreButton = GameObject.Find("HighScoreButton");
		audioButton = GameObject.Find ("AudioButton");
		musicButton = GameObject.Find ("MusicButton");
		
		UIEventListener.Get(startButton).onClick = startButtonClick;
		UIEventListener.Get(highScoreButton).onClick = highscoreButtonClick;
		UIEventListener.Get(audioButton).onClick = audioButtonClick;
		UIEventListener.Get(musicButton).onClick = musicButtonClick;
		
		UIEventListener.Get(GameObject.Find ("LanguageSpanish")).onClick = spanishButtonClick;
		UIEventListener.Get(GameObject.Find ("LanguageEnglish")).onClick = englishButtonClick;
		UIEventListener.Get(GameObject.Find ("VolverButton")).onClick = volverButtonClick;
		UIEventListener.Get(GameObject.Find ("ComoJugarButton")).onClick = comoJugarButtonClick;
		
		
		// Actualizar opciones de audio/musica
		if(PlayerPrefs.GetInt("audio", 1) == 1)
		{
			manager.gameDataRef.audioEnabled = true;
			// The toggle is stored inverted: a checked toggle means the sound is off. This matches
			// audioButtonClick, where true saves 0.
			audioButton.GetComponent<UIToggle>().value = false;
		}
		else
		{
			manager.gameDataRef.audioEnabled = false;
			audioButton.GetComponent<UIToggle>().value = true;
		}
		
		if(PlayerPrefs.GetInt("music", 1) == 1)
		{
			manager.gameDataRef.musicEnabled = true;
			musicButton.GetComponent<UIToggle>().value = false;
		}
		else
		{
			manager.gameDataRef.musicEnabled = false;
			musicButton.GetComponent<UIToggle>().value = true;
		}
		
		// The default is 1, so with no saved preference the menu is in Spanish; only a stored 0
		// gives English.
		if(PlayerPrefs.GetInt("language", 1) == 0)
			Localization.language = "English";
		else
			Localization.language = "Spanish";
		
		//Reproduccion de musica
		cameraObject = GameObject.Find ("Main Camera");
		if(manager.gameDataRef.musicEnabled)
		{
			cameraObject.audio.clip = StateManager.instanceRef.slowMusic;
			cameraObject.audio.Play();
		}
		else
			cameraObject.audio.Stop();
		
		// Desctivar pantallas
		manager.pantallaJuego.SetActive (false);
		manager.pantallaComoJugar.SetActive(false);
		
	}
	
	public void StateUpdate()
	{
		if (Input.GetKeyDown (KeyCode.Escape)) 
		{
			// On the how-to-play screen Escape goes back to the start screen instead of quitting.
			// It passes null because the handler ignores its argument.
			if(manager.pantallaComoJugar.activeInHierarchy)
				volverButtonClick(null);
			else
				Application.Quit();
		}
	}
	
	public void Show()
	{
	}
	
	private void startButtonClick(GameObject go)
	{
		// All new-game setup, including enabling spawning and resetting GameData, happens in the
		// PlayState constructor.
		manager.SwitchState(new PlayState(manager));
	}
	
	private void highscoreButtonClick(GameObject go)
	{
		if(Social.localUser.authenticated)
		{
			Social.ShowLeaderboardUI();
		}
		else
		{
			// If authentication fails, the callback does nothing and no leaderboard or message
			// appears.
			Social.localUser.Authenticate((bool success) => {
				if(success)
				{
					//Mostrar leaders
					Social.ShowLeaderboardUI();
				}
			});
		}
	}
	
	private void comoJugarButtonClick(GameObject go)
	{
		manager.pantallaComoJugar.SetActive(true);
		manager.pantallaInicio.SetActive(false);
	}
	
	private void volverButtonClick(GameObject go)
	{
		manager.pantallaComoJugar.SetActive(false);
		manager.pantallaInicio.SetActive(true);
	}
	
	private void audioButtonClick(GameObject go)
	{
		// A true toggle value means muted, so it saves 0 and clears audioEnabled; false saves 1.
		if(audioButton.GetComponent<UIToggle>().value)
		{
			PlayerPrefs.SetInt("audio", 0);
			manager.gameDataRef.audioEnabled = false;
		}
		else
		{
			PlayerPrefs.SetInt("audio", 1);
			manager.gameDataRef.audioEnabled = true;
		}
		// Save writes the preference at once so it survives an immediate Application.Quit.
		PlayerPrefs.Save();
	}
	
	private void musicButtonClick(GameObject go)
	{
		if(musicButton.GetComponent<UIToggle>().value)
		{
			PlayerPrefs.SetInt("music", 0);
			manager.gameDataRef.musicEnabled = false;
			cameraObject.audio.Stop();
		}
		else
		{
			PlayerPrefs.SetInt("music", 1);
			// The clip is reassigned before Play so the menu track is the one that plays.
			cameraObject.audio.clip = StateManager.instanceRef.slowMusic;
			manager.gameDataRef.musicEnabled = true;
			cameraObject.audio.Play();
		}
		PlayerPrefs.Save();
	}
	
	private void spanishButtonClick(GameObject go)
	{
		Localization.language = "Spanish";
		PlayerPrefs.SetInt("language", 1);
		PlayerPrefs.Save();
	}
	
	private void englishButtonClick(GameObject go)
	{
		Localization.language = "English";
		PlayerPrefs.SetInt("language", 0);
		PlayerPrefs.Save();
	}
}
