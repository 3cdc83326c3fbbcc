using UnityEngine;
using System.Collections;

/// <summary>
/// Rotten apple that appears on the tree; once knocked down it falls under physics and frees its
/// slot in BirdsGenerator.ocupado when it leaves the screen.
/// </summary>
public class BadAppleController : MonoBehaviour 
{

	/*
	 *	Atributes
	 */ 
	
	private bool cayendo;
	private int position;
	private UILabel scoreLabel;
	public GameObject mainCamera;
	public GameObject guiCamera;
	
	/*
	 * 	Monobehaviour
	 */
	
	void Start()
	{
		scoreLabel = GameObject.Find("Score").GetComponent<UILabel>();
		cayendo = false;
	}
	
	void Update () 
	{
		// isVisible turns false only after the falling apple has left every camera, so the slot is
		// held for the whole fall.
		if(cayendo && !renderer.isVisible)
		{
			// Quitar la manzana
			Destroy(gameObject.GetComponent<Rigidbody>());
			
			BirdsGenerator.ocupado[position] = false;
			// The fallen apple is no longer on the tree, so trunk taps count nothing until the next one.
			StateManager.instanceRef.gameDataRef.appleOnTree = null;
			// Cleared so the slot is freed once per fall; the object itself stays and is reused by
			// the next spawn.
			cayendo = false;
		}
		
	}
	
	/*
	 * 	Metodos
	 */
	
	public void setPosition(int pos)
	{
		position = pos;
	}
	
	/// <summary>
	/// Adds a Rigidbody each call, so it must run once per appearance; Update removes it after the
	/// fall.
	/// </summary>
	public void dejarCaer()
	{
		cayendo = true;
		
		//anadimps fisicas
		Rigidbody newRigidbody = gameObject.AddComponent<Rigidbody>();
		newRigidbody.mass = 2.0f;
		
		//Sumamos punutacion y lo mostramos
		StateManager.instanceRef.gameDataRef.score += 5;
		// Negative scores are shown as "- n", e.g. -3 shows "- 3".
		if(StateManager.instanceRef.gameDataRef.score < 0)
			scoreLabel.text = "- " + (-StateManager.instanceRef.gameDataRef.score).ToString();
		else
			scoreLabel.text = StateManager.instanceRef.gameDataRef.score.ToString();
		
		// Mostar el mensaje de puntuacion
		Vector3 pos = mainCamera.camera.WorldToScreenPoint(gameObject.transform.position);
		// Converts the apple's world position to screen space and back through the GUI camera so
		// the message appears over it.
		mainCamera.GetComponent<ScoreBonusMessages>().showScoreBonusMessage(5, guiCamera.camera.ScreenToWorldPoint(pos));
	}
	
	public bool isFalling()
	{
		return cayendo;
	}
	
	public void removeApple()
	{
		// Cleared first so nothing keeps counting touches toward an apple that is shrinking away.
		StateManager.instanceRef.gameDataRef.appleOnTree = null;
		
		Hashtable args = iTween.Hash("scale", Vector3.zero,
		                             "time", 0.1f,
		                             "easetype", "linear");
		
		iTween.ScaleTo(gameObject, args);
	}

}
