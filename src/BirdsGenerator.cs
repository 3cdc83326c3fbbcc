/*
 * Spawns birds, a pig and a bad apple onto a tree during play. OnEnable starts three repeating
 * invokes whose coroutines claim one of the fifteen perches in positions through the static
 * ocupado array, which other scripts also free. A bird flies from a random spawner to its perch,
 * stays, then flies back, and one that returns unshot costs a life. At zero lives, GameOver stops
 * spawning, reports the score and switches back to BeginState. EnemigoController calls levelUp to
 * shorten the timings, and StopCalls cancels the invokes and clears every spawned enemy.
 */
using UnityEngine;
using System.Collections;
using System.Collections.Generic;
using ObnoNo.SharedFunctions;
using UnityEngine.SocialPlatforms;

public class BirdsGenerator : MonoBehaviour {
	
	/*
	 * Atributos públicos
	 */
	
	// Prefabs
	public Transform birdObject;
	/// <summary>
	/// Each bird gets a new instance of manzanaObject. piggyObject and appleObject are single
	/// objects that are moved and rescaled every time, never instantiated.
	/// </summary>
	public Transform manzanaObject;
	public Transform piggyObject;
	public Transform appleObject;
	public GameObject hojas;
	
	/*
	 * Atributos Privados
	 */
	
	// Spawners en la escena
	private GameObject[] spawners;
	
	// Booleanos para que no haya mas de una apariciones a la vez
	private bool piggyShown = false;
	/// <summary>
	/// These flags allow only one pig coroutine and one apple coroutine at a time, even though
	/// their invokes fire every 3 s and 1 s.
	/// </summary>
	private bool appleShown = false;
	
	// Modificables para aumentar dificultad
	private float newBirdTime = 3f;
	/// <summary>
	/// These are the starting timings. Until the first levelUp, the bird and pig intervals come
	/// from the fixed values in OnEnable instead of newBirdTime and newPigTime.
	/// </summary>
	private float flightTime = 3f;
	private float stayTime = 2f;
	private float pigStayTime = 2f;
	private float newPigTime = 3f;
	
	// Posiciones enemigo
	private static Vector3[] positions = new[]
	{
		new Vector3 (-2.0f, 0f, -1),
		new Vector3 (-0.8f, 0.5f, -1),
		new Vector3 (0.7f, 0.3f, -1),
		
		new Vector3 (3f, -0.6f, -1),
		new Vector3 (4.4f, 1.4f, -1f),
		new Vector3 (2.5f, 0.8f, -1),
		
		new Vector3 (2.5f, 2f, -1f),
		new Vector3 (0.9f, 2.2f, -1f),
		new Vector3 (-1.9f, 1.8f, -1f),
		new Vector3 (-3.4f, 1.5f, -1f),
		
		new Vector3 (-0.3f, 2.7f, -1f),
		new Vector3 (-1.3f, 3.4f, -1f),
		new Vector3 (-2.9f, 3.7f, -1f),
		new Vector3 (0.5f, 4.3f, -1f),
		new Vector3 (3.2f, 3.6f, -1f)
	};
	
	// Booleanos de ocupacion de posciones
	public static bool[] ocupado = new bool[positions.Length];
	
	/*
	 * 	Monobehaviour
	 */

	void Start () {
	
	}
		
	void Update () 
	{
	
	}
	
	/*
	 * 	Metodos
	 */
	
	public void StopCalls(bool stopCoroutines)
	{
		// GameOver passes false because it runs as one of this component's coroutines.
		if(stopCoroutines)
			StopAllCoroutines();
		
		CancelInvoke("SpawnBird");
		CancelInvoke("SpawnPiggy");
		CancelInvoke("SpawnApple");
		
		// Destruir enemigos activos
		GameObject[] activeBirds = GameObject.FindGameObjectsWithTag("birds");
		for(int i=0; i < activeBirds.Length; i++)
		{
			if(activeBirds[i].activeInHierarchy)
				Destroy(activeBirds[i]);
		}
		
		// Destuir cerdo
		GameObject pigInstance = GameObject.Find ("Piggy");
		// The pig and apple are shrunk to zero rather than destroyed because the same objects are
		// reused in every game.
		if(pigInstance != null)
			pigInstance.GetComponent<PiggyController>().removePiggy();
		
		//Destruir manzana
		GameObject appleInstance = GameObject.Find ("ManzanaPodrida");
		if(appleInstance != null)
			appleInstance.GetComponent<BadAppleController>().removeApple();
		
	}
	
	/// <summary>
	/// Runs each time PlayState enables the component, so every game starts with all slots free and
	/// fresh invokes.
	/// </summary>
	void OnEnable()
	{
		for(int i=0; i < positions.Length; i++)
		{
			ocupado[i] = false;
		}
		
		// Lanzamiento de pajaros cada x segundos
		spawners = GameObject.FindGameObjectsWithTag ("spawner");
		// A bird attempt happens every second, and an attempt that picks a taken slot does
		// nothing.
		InvokeRepeating ("SpawnBird", 2f, 1f);
		
		InvokeRepeating ("SpawnPiggy", 3f, 3f);
		
		InvokeRepeating ("SpawnApple", 2f, 1f);
		
		piggyShown = false;
		appleShown = false;
	}
	
	
	void SpawnBird()
	{
		StartCoroutine("SpawnBirdC");
	}
	
	public void levelUp()
	{
		// SpawnApple is left running because its timing does not depend on the level.
		CancelInvoke("SpawnBird");
		CancelInvoke("SpawnPiggy");
		
		//cambiar las frecuencias
		GameData data = StateManager.instanceRef.gameDataRef;
		
		// Pre-increment stores the new level in GameData and also uses it here.
		int level = ++data.level;
		
		// Level 2 gives stayTime 1.8, flightTime 2.7, newBirdTime 1.8, pigStayTime 1.8 and
		// newPigTime 2.8. Level 10 gives 1, 1.5, 1, 1 and 1.2. Above level 20 nothing changes.
		if(level <= 10)
		{
			//cambiar los intervalos
			stayTime = (10f - level) / 10f + 1;
			flightTime = (10f - level) / 10f * 1.5f + 1.5f;
			newBirdTime = (10f - level) / 10f + 1f;
			pigStayTime = (10f - level)/10f + 1f;
			newPigTime = (10f - level)/10f + pigStayTime + 0.2f;
		}
		else if(level <= 20)
		{
			// Bird attempts speed up from 1.0 s at level 11 to 0.1 s at level 20. The other
			// timings keep their level-10 values, except pigStayTime.
			newBirdTime = (20f-level)/10f + 0.1f;
			pigStayTime = 1f;
		}
		
		// The zero delay makes a bird attempt happen right after the level-up.
		InvokeRepeating ("SpawnBird", 0f, newBirdTime);
		
		InvokeRepeating ("SpawnPiggy", 1f, newPigTime);
		
		if(StateManager.instanceRef.gameDataRef.audioEnabled)
			AudioSource.PlayClipAtPoint(StateManager.instanceRef.levelUp, Vector3.zero);
		
	}
	
	IEnumerator SpawnBirdC()
	{
		// The slot and the spawner are picked independently. If the slot is taken, the attempt is
		// dropped with no retry.
		int pos = Random.Range (0, positions.Length);
		int spawnerInd = Random.Range (0, spawners.Length);
		
		if(!ocupado[pos])
		{
			ocupado[pos] = true;
		
			Transform transf = (Transform)Instantiate (birdObject, spawners[spawnerInd].transform.position, Quaternion.identity);
			GameObject go = transf.gameObject;
			// The apple is parented under the bird's Enemigo child so it moves with the bird until
			// EnemigoController detaches it.
			GameObject manzana = ((Transform)Instantiate (manzanaObject, spawners[spawnerInd].transform.position, Quaternion.identity)).gameObject;
			manzana.transform.parent = transf.Find("Enemigo");
			manzana.transform.localPosition = new Vector3(0.02f, -0.7f, -1);
			manzana.name = "Manzana";
			
			EnemigoController ec = go.gameObject.GetComponentInChildren<EnemigoController>();
			
			Animator animator = go.gameObject.GetComponentInChildren<Animator>();
			Animator manzanaAnimator = manzana.GetComponent<Animator>();
			
			// The controller keeps the slot index so it can free ocupado once the shot bird falls
			// off screen.
			ec.setPosition(pos);
			
			// Mover pajaro hasta la posicion
			Hashtable args = iTween.Hash("position", positions[pos],
				"time", flightTime,
				"easetype", "linear");
			
			iTween.MoveTo(go, args);
			
			yield return new WaitForSeconds(flightTime);
			
			// A shot bird has Caer set and is destroyed by EnemigoController, so these checks skip
			// the stay and the return flight.
			if(go != null && !animator.GetBool("Caer"))
			{
				animator.SetBool("Posado", true);
				manzanaAnimator.SetBool("Madurar", true);
				
				yield return new WaitForSeconds(stayTime);
			}
			
			if(go != null && !animator.GetBool("Caer"))
			{ 
				animator.SetBool("Posado", false);
				args = iTween.Hash("position", spawners[spawnerInd].transform.position,
				            "time", flightTime,
				            "easetype", "linear");
				
				iTween.MoveTo(go, args);
				
				yield return new WaitForSeconds(flightTime);
				
				// Still existing and not shot after the return flight means the bird escaped with the
				// apple and a life is lost.
				if(go != null && !animator.GetBool("Caer"))
				{
					Destroy ( go );
					StateManager.instanceRef.gameDataRef.lives--;
					// The life sprites are numbered from 1, and lives + 1 is the one just lost:
					// going from 3 to 2 lives hides Vida3.
					if(StateManager.instanceRef.gameDataRef.lives >= 0)
					{
						// Mostrar fallo
						GameObject.Find ("Vida" + (StateManager.instanceRef.gameDataRef.lives + 1)).GetComponent<UISprite>().enabled = false;
						
						//Hacer el sonido
						if(StateManager.instanceRef.gameDataRef.lives == 0)
						{
							// Game Over
							if(StateManager.instanceRef.gameDataRef.audioEnabled)
								AudioSource.PlayClipAtPoint(StateManager.instanceRef.gameOverSound, Vector3.zero);
							// Clearing inGame stops PlayState from opening the pause menu during
							// the game-over sequence.
							StateManager.instanceRef.gameDataRef.inGame = false;
							StartCoroutine("GameOver");
						}
						else
						{
							if(StateManager.instanceRef.gameDataRef.audioEnabled)
								AudioSource.PlayClipAtPoint(StateManager.instanceRef.appleLost, Vector3.zero);
						}
					}
				}
				
				// This runs whether or not the bird was shot on the way back.
				ocupado[pos] = false;
			}
		}
			
		yield return null;
		
	}
	
	public void SpawnPiggy()
	{
		if(!piggyShown)
		{
			piggyShown = true;
			StartCoroutine(SpawnPiggyC());
		}
	}
	
	public IEnumerator SpawnPiggyC()
	{
	
		int level = StateManager.instanceRef.gameDataRef.level;
		
		// The random wait shrinks as levels rise: up to 10 s at level 1 and up to 2 s at level 5.
		float randomTime = Random.Range(0f, 10f/level);
		
		yield return new WaitForSeconds(randomTime);
		
		// The loop probes forward from a random slot and wraps around. If slots 14 and 0 are
		// taken, a start of 14 gives count 2 and slot 1.
		int pos = Random.Range(0, positions.Length);
		int count = 0;
		// Counts from pos to the first free slot, which the pig takes.
		while(count < ocupado.Length)
		{
			if(!ocupado[(pos + count) % ocupado.Length])
				break;
			count++;
		}
		pos = (pos + count) % ocupado.Length;
		
		// When all fifteen slots are taken, count reaches 15 and pos returns to its taken start,
		// so no pig appears this round.
		if(!ocupado[pos])
		{
			ocupado[pos] = true;
			
			piggyObject.position = positions[pos];
			// The pig starts at zero scale so the ScaleTo below pops it into view.
			piggyObject.localScale = new Vector3(0, 0, 1);
			
			GameObject go = piggyObject.gameObject;
			
			Hashtable args = iTween.Hash("scale", new Vector3(1.3f, 1.3f, 1f),
				"time", 0.1f,
				"easetype", "linear");
			
			iTween.ScaleTo(go, args);
			
			// Hacer el sonido de poof
			if(StateManager.instanceRef.gameDataRef.audioEnabled)
				AudioSource.PlayClipAtPoint(StateManager.instanceRef.hojasSound, Vector3.zero);
			
			Vector3 posi = positions[pos];
			posi.z = -1;
			hojas.transform.position = posi;
			
			// Enviar particulas
			hojas.particleSystem.Emit(8);
			yield return new WaitForSeconds(pigStayTime);
			
			if(go != null)
			{
				// Ocultar el cerdo
				args = iTween.Hash("scale", Vector3.zero,
				"time", 0.1f,
				"easetype", "linear");
				
				iTween.ScaleTo(go, args);
			}
			
			ocupado[pos] = false;
		}
		
		// Clearing the flag lets the next SpawnPiggy invoke start another pig.
		piggyShown = false;
		
		yield return null;
	}
	
	
	public void SpawnApple()
	{
		if(!appleShown)
		{
			appleShown = true;
			StartCoroutine(SpawnAppleC());
		}
	}
	
	public IEnumerator SpawnAppleC()
	{
	
		int pos = Random.Range(0, positions.Length);
		// The slot is claimed before the 5–15 s wait, so birds cannot land there while the apple
		// waits to appear.
		float randomTime = Random.Range(5f, 15f);
		
		int count = 0;
		while(count < ocupado.Length)
		{
			if(!ocupado[(pos + count) % ocupado.Length])
				break;
			count++;
		}
		pos = (pos + count) % ocupado.Length;
		
		if(!ocupado[pos])
		{
			ocupado[pos] = true;
			
			yield return new WaitForSeconds(randomTime);
			
			appleObject.position = positions[pos];
			appleObject.localScale = new Vector3(0, 0, 1);
			
			GameObject go = appleObject.gameObject;
			go.GetComponent<BadAppleController>().setPosition(pos);
			// Publishes the apple in the shared data and resets the touch count. The required
			// count is redrawn between 5 and 10.
			StateManager.instanceRef.gameDataRef.appleOnTree = go;
			StateManager.instanceRef.gameDataRef.woodTouches = 0;
			StateManager.instanceRef.gameDataRef.setNewWoodTouchesNeeded();
			
			Hashtable args = iTween.Hash("scale", new Vector3(0.5f, 0.5f, 1f),
				"time", 0.1f,
				"easetype", "linear");
			
			iTween.ScaleTo(go, args);
			
			// Hacer el sonido de poof
			if(StateManager.instanceRef.gameDataRef.audioEnabled)
				AudioSource.PlayClipAtPoint(StateManager.instanceRef.hojasSound, Vector3.zero);
			
			Vector3 posi = positions[pos];
			posi.z = -1;
			hojas.transform.position = posi;
			
			// Enviar particulas
			hojas.particleSystem.Emit(8);
			
			// An untouched apple stays on the tree for 5 s.
			yield return new WaitForSeconds(5f);
			
			// A knocked apple frees its slot itself when it leaves the screen, so only an apple still
			// on the tree frees it here.
			bool enArbol = StateManager.instanceRef.gameDataRef.appleOnTree == go && !go.GetComponent<BadAppleController>().isFalling();
			
			if(go != null)
			{
				// Ocultar la apple
				StateManager.instanceRef.gameDataRef.appleOnTree = null;
				args = iTween.Hash("scale", Vector3.zero,
				"time", 0.1f,
				"easetype", "linear");
				
				iTween.ScaleTo(go, args);
			}
			
			if(enArbol)
				ocupado[pos] = false;
			
		}
		
		appleShown = false;
		yield return null;
	}
	
	private IEnumerator GameOver()
	{
		// Passing false keeps this coroutine running; the pig and apple are shrunk and live birds
		// destroyed.
		StopCalls(false);
		
		// Desaparecer 
		GameObject gameOverObject = GameObject.Find("GameOver");
		
		if(StateManager.instanceRef.gameDataRef.musicEnabled)
			GameObject.Find("Main Camera").audio.Stop();
		
		Hashtable args = iTween.Hash("scale", new Vector3(1.2f, 1.2f, 1),
		                             "time", 1f);
		
		iTween.ScaleTo(gameOverObject, args);
		
		yield return new WaitForSeconds(1);
		
		// Pulsar el texto
		args = iTween.Hash("name", "gameOverScale",
		                   "scale", new Vector3(1, 1),
		                   "time", 0.5f,
		                   "looptype", iTween.LoopType.pingPong,
		                   "easetype", "linear");
		
		iTween.ScaleTo(gameOverObject, args);
		
		yield return new WaitForSeconds(2);
		
		// Dejar de pulsar
		iTween.StopByName(gameOverObject, "gameOverScale");
		
		// Subir puntuacion si logueado
		if(Social.localUser.authenticated)
		{
			// The report's result is ignored.
			Social.ReportScore(StateManager.instanceRef.gameDataRef.score, 
			                   "YOUR_LEADERBOARD_ID", 
			                   (bool success) => {
			});
		}
		
		//Continuar con el juego
		yield return new WaitForSeconds(4);
		// Resetting the scale to zero keeps the text hidden until the next game over grows it
		// again.
		gameOverObject.transform.localScale = new Vector3(0, 0);
		StateManager.instanceRef.ShowInterstitial();
		StateManager.instanceRef.SwitchState(new BeginState(StateManager.instanceRef));
		// Disabling the component keeps it idle until PlayState enables it again, which re-runs
		// OnEnable.
		this.enabled = false;
		StopCalls(false);
		StopAllCoroutines();
		
		yield return null;
	}
	
}
