using UnityEngine;
using System.Collections;

public class BolaController : MonoBehaviour {

	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	
	}
	
	/// <summary>
	/// Moves the shot to the target over 0.5 s and destroys it on arrival through iTween's
	/// oncomplete.
	/// </summary>
	public void Shoot(Vector3 target)
	{
		Hashtable args = iTween.Hash("position", target,
			"time", 0.5f,
			"oncomplete", "OnShootCompleted",
			"easetype", "linear");
		iTween.MoveTo(gameObject,args);
	}
	
	private void OnShootCompleted()
	{
		Destroy(gameObject);
	}
}
