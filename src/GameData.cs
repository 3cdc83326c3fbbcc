/*
 * Holds the state shared by all gameplay scripts: score, lives, level, kill counter, the bad apple
 * and its touch counts, the feather effect and the inGame flag. Start and resetParams both restore
 * the defaults, but resetParams leaves inGame and the sound flags unchanged.
 */
using UnityEngine;

public class GameData : MonoBehaviour 
{
	// Constantes
	public static int NEW_LEVEL_MIN_BIRDS = 15;
	public static int MAX_LIVES = 3;
	
	
	// Atributos
	public int score;
	public int lives = MAX_LIVES;
	public bool audioEnabled;
	public bool musicEnabled;
	public int level = 1; 
	public int birdsKilledCounter;
	
	//Manzana podrida
	public GameObject appleOnTree = null;
	public int woodTouches = 0;
	public int woodNeededTouches = 7;
		
	public GameObject explosionPlumas = null;
	
	public bool inGame = false;
	
	// Use this for initialization
	void Start () {
	
		score = 0;
		lives = MAX_LIVES;
		level = 1;
		birdsKilledCounter = 0;
		appleOnTree = null;
		woodTouches = 0;
		woodNeededTouches = 7;
		inGame = false;
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	public void resetParams()
	{
		score = 0;
		lives = MAX_LIVES;
		level = 1;
		birdsKilledCounter = 0;
		appleOnTree = null;
		woodTouches = 0;
		woodNeededTouches = 7;
	}
	
	public void setNewWoodTouchesNeeded()
	{
		// The integer Random.Range excludes its upper bound, so this gives 5 to 10.
		woodNeededTouches = Random.Range(5, 11);
	}
	
}
