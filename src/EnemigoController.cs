/*
 * Handles shooting a bird. The first tap while unpaused emits feathers, sets the animator's Caer
 * flag, drops the carried apple, adds one point and levels up after GameData.NEW_LEVEL_MIN_BIRDS
 * kills. BirdsGenerator's spawn coroutine reads Caer to abandon the flight. Once the falling bird
 * is off screen, Update destroys the whole bird and frees its ocupado slot.
 */
using UnityEngine;

public class EnemigoController : MonoBehaviour {
	
	private int position;
	private bool cayendo;
	private Animator manzanaAnimator;
	private UILabel scoreLabel;
	private UILabel levelLabel;
	public GameObject mainCamera;
	public GameObject guiCamera;

	// Use this for initialization
	void Start () {
		
		scoreLabel = GameObject.Find ("Score").GetComponent<UILabel>();
		levelLabel = GameObject.Find("Level").GetComponent<UILabel>();
		mainCamera = GameObject.Find ("Main Camera");
		// These lookups overwrite the public fields, so any values set in the Inspector are
		// replaced.
		guiCamera = GameObject.FindGameObjectWithTag("uiCamera");
		cayendo = false;
		
	}
	
	// Update is called once per frame
	void Update () {
		if(cayendo && !renderer.isVisible)
		{
			// The component sits on the bird's Enemigo child, so destroying the parent removes the
			// whole bird, including the apple reparented there.
			Destroy(gameObject.transform.parent.gameObject);
			BirdsGenerator.ocupado[position] = false;
		}
	}
	
	void OnMouseDown()
	{
		// Taps are ignored while paused, because the pause sets timeScale to 0, and once the bird
		// is already falling.
		if(Time.timeScale > 0 && !cayendo)
		{
			GameObject pluma = StateManager.instanceRef.gameDataRef.explosionPlumas;
			pluma.transform.position = gameObject.transform.position;
			pluma.particleEmitter.Emit();
			
			StateManager.instanceRef.gameDataRef.birdsKilledCounter++;
			// Avisar al Animator para que el pajaro caiga
			GetComponent<Animator>().SetBool("Caer", true);
			
			// Quitar la manzana de las acnhuelas
			GameObject manzana = transform.Find("Manzana").gameObject;
			
			// The apple moves up to the bird's root so it animates apart from the falling child
			// but is still destroyed with the bird.
			manzana.transform.parent = transform.parent;
			manzana.GetComponent<Animator>().SetTrigger("Caer");
			
			cayendo = true;
			
			if(StateManager.instanceRef.gameDataRef.audioEnabled)
			AudioSource.PlayClipAtPoint(StateManager.instanceRef.shotSound, Vector3.zero, 4);
			StateManager.instanceRef.gameDataRef.score += 1;
			
			// The pig penalty can make the score negative, which shows as a separated sign: -3
			// becomes "- 3".
			if(StateManager.instanceRef.gameDataRef.score < 0)
				scoreLabel.text = "- " + (-StateManager.instanceRef.gameDataRef.score).ToString();
			else
				scoreLabel.text = StateManager.instanceRef.gameDataRef.score.ToString();
			
			// With 15, every fifteenth kill levels up and the counter starts over.
			if(StateManager.instanceRef.gameDataRef.birdsKilledCounter >= GameData.NEW_LEVEL_MIN_BIRDS)
			{
				StateManager.instanceRef.gameDataRef.birdsKilledCounter = 0;
				mainCamera.GetComponent<BirdsGenerator>().levelUp();
				
				//label
				levelLabel.text = StateManager.instanceRef.gameDataRef.level.ToString();
				// Music pitch rises by 0.01 per level; PlayState resets it to 1 for each new game.
				mainCamera.audio.pitch += 0.01f;
				
			}
			
			Vector3 pos = mainCamera.camera.WorldToScreenPoint(gameObject.transform.parent.position);
			mainCamera.GetComponent<ScoreBonusMessages>().showScoreBonusMessage(1, guiCamera.camera.ScreenToWorldPoint(pos));
	
		}
	}
	
	public void setPosition(int pos)
	{
		position = pos;
	}
	
	public int getPosition()
	{
		return position;
	}
}
