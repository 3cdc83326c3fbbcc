/*
 * Sets up a new game each time it is constructed. It shows the game screen, resets the music
 * pitch, plays the game track and wires the pause menu. It enables BirdsGenerator, whose OnEnable
 * starts spawning, then resets GameData, the labels and all life sprites, and sets inGame. Escape
 * pauses by setting timeScale to 0, Continue resumes, and Quit stops spawning and returns to
 * BeginState.
 */
using UnityEngine;
using ObnoNo.SharedFunctions;

public class PlayState : IStateBase
{		
	private StateManager manager;
	private GameObject menuPausa;
	private GameObject cameraObject;
	private bool inPause;

	public PlayState(StateManager manager) 
	{
		this.manager = manager;
		
		manager.pantallaJuego.SetActive (true);
		manager.pantallaInicio.SetActive(false);

		cameraObject = GameObject.Find ("Main Camera");
		// Each level raises the pitch, so a new game starts the music at normal speed again.
		cameraObject.audio.pitch = 1f;
		if(manager.gameDataRef.musicEnabled)
		{
			cameraObject.audio.clip = StateManager.instanceRef.music;
			cameraObject.audio.Play();
		}
		else
			cameraObject.audio.Stop();

		menuPausa = GameObject.Find ("MenuPause");
		UIEventListener.Get(menuPausa.transform.Find ("QuitButton").gameObject).onClick = quitPauseButton;
		UIEventListener.Get(menuPausa.transform.Find ("ContinueButton").gameObject).onClick = resumePauseButton;
		// The pause menu starts hidden by disabling its UIPanel; StateUpdate enables it again on
		// Escape.
		menuPausa.GetComponent<UIPanel>().enabled = false; 
	
		//Activar el score
		cameraObject.GetComponent<BirdsGenerator>().enabled = true;
		// The reset happens in the same frame as enabling, before the first spawns. Those are
		// delayed 2–3 s, so they see level 1.
		manager.gameDataRef.resetParams();
		GameObject.Find ("Score").GetComponent<UILabel>().text = "0";
		GameObject.Find ("Level").GetComponent<UILabel>().text = "1";
		
		// Mostrar las vidas
		for(int i=1; i <= GameData.MAX_LIVES; i++)
			GameObject.Find ("Vida" + i).GetComponent<UISprite>().enabled = true;
		
		inPause = false;
		
		// Pillar entidad con las plumas
		manager.gameDataRef.explosionPlumas = GameObject.Find ("ExplosionPlumas");
			
		manager.gameDataRef.inGame = true;
		
	}
	
	public void StateUpdate()
	{
		//Pulsar Android Delete
		if(Input.GetKeyDown(KeyCode.Escape) && manager.gameDataRef.inGame)
		{
			Time.timeScale = 0;
			if(manager.gameDataRef.musicEnabled)
			{
				// While paused, the slower menu track replaces the game music and starts from its
				// beginning.
				cameraObject.audio.clip = StateManager.instanceRef.slowMusic;
				cameraObject.audio.Play();
			}
			menuPausa.GetComponent<UIPanel>().enabled = true;
			
			inPause = true;
		}
	}
	
	public void Show()
	{
	}
	
	public void BombaHumo(GameObject go)
	{	
	}
	
	private void quitPauseButton(GameObject go)
	{
		// The inPause check keeps the buttons from acting when the menu was not opened by a pause.
		if(inPause)
		{
			// timeScale goes back to 1 before leaving, otherwise the menu and the next game would
			// stay frozen.
			Time.timeScale = 1;

			BirdsGenerator bg = cameraObject.GetComponent<BirdsGenerator>();
			bg.StopCalls(true);
			bg.enabled = false;

			StateManager.instanceRef.ShowInterstitial();
			manager.SwitchState(new BeginState(manager));
			inPause = false;
		}
	}

	private void resumePauseButton(GameObject go)
	{
		if(inPause)
		{
			Time.timeScale = 1;
			if(manager.gameDataRef.musicEnabled)
			{
				cameraObject.audio.clip = StateManager.instanceRef.music;
				cameraObject.audio.Play();
			}
			menuPausa.GetComponent<UIPanel>().enabled = false;
			inPause = false;
		}
	}

}
