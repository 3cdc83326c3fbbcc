/*
 * After waiting delay seconds, moves the object in a straight line to x = -12 over time seconds
 * and repeats that move forever, restarting from the starting position.
 */
using UnityEngine;
using System.Collections;
using ObnoNo.SharedFunctions;

public class CloudAnimation : MonoBehaviour 
{
	public float time;
	public float delay;

	// Use this for initialization
	IEnumerator Start () 
	{
		yield return new WaitForSeconds(delay);
		Hashtable args = iTween.Hash("x", -12f,
		                             "time", time,
		                             "looptype", iTween.LoopType.loop,
		                             "easetype", iTween.EaseType.linear);
		
		iTween.MoveTo(gameObject, args);
	}
	
	// Update is called once per frame
	void Update () {
	
	}
}
