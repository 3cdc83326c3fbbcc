/*
 * Makes tapping the pig cost points. The first tap while unpaused subtracts five points, updates
 * the score label, shows a -5 message and shrinks the pig to zero. The touched flag blocks repeat
 * taps until the shrink finishes and piggyDead clears it. removePiggy shrinks the pig the same way
 * with no penalty.
 */
using UnityEngine;
using System.Collections;
using ObnoNo.SharedFunctions;

public class PiggyController : MonoBehaviour 
{

	private bool touched;
	private UILabel scoreLabel;
	public GameObject mainCamera;
	public GameObject guiCamera;

	void Start () 
	{
		touched = false;
		scoreLabel = GameObject.Find ("Score").GetComponent<UILabel>();
	}
	
	void Update () 
	{
	
	}
	
	void OnMouseDown()
	{
		if(Time.timeScale > 0 && !touched)
		{
			touched = true;
			
			Hashtable args = iTween.Hash("scale", Vector3.zero,
				"time", 0.1f,
				"easetype", "linear",
				"oncomplete", "piggyDead",
				"oncompletetarget", gameObject);
			
			iTween.ScaleTo(gameObject, args);
			
			if(StateManager.instanceRef.gameDataRef.audioEnabled)
			 AudioSource.PlayClipAtPoint(StateManager.instanceRef.pigHerido, Vector3.zero);
			
			StateManager.instanceRef.gameDataRef.score -= 5;
			
			// Actualizar el label de puntuacion
			if(StateManager.instanceRef.gameDataRef.score < 0)
				scoreLabel.text = "- " + (-StateManager.instanceRef.gameDataRef.score).ToString();
			else
				scoreLabel.text = StateManager.instanceRef.gameDataRef.score.ToString();
			
			// Mostar el mensaje de puntuacion
			Vector3 pos = mainCamera.camera.WorldToScreenPoint(gameObject.transform.position);
			// The position is converted to screen space by the main camera and back into world
			// space by the GUI camera, which places the message over the pig in the UI.
			mainCamera.GetComponent<ScoreBonusMessages>().showScoreBonusMessage(-5, guiCamera.camera.ScreenToWorldPoint(pos));
		
		}
	}
	
	void piggyDead()
	{
		touched = false;
	}
	
	public void removePiggy()
	{
		// Uses the same callback as a tap, so touched is cleared for the pig's next appearance.
		Hashtable args = iTween.Hash("scale", Vector3.zero,
		                             "time", 0.1f,
		                             "easetype", "linear",
		                             "oncomplete", "piggyDead",
		                             "oncompletetarget", gameObject);
		
		iTween.ScaleTo(gameObject, args);
	}
	
	
}
