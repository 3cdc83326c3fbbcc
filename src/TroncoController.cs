/*
 * Handles taps on the trunk during play: each tap plays a wood sound, shakes the camera unless a
 * shake is already running, and adds to the shared tap counter for the apple on the tree. Once the
 * counter reaches the required number, the apple is dropped and a second sound plays.
 */
using UnityEngine;
using System.Collections;

public class TroncoController : MonoBehaviour {

    private GameObject cameraObject;
    /// <summary>
    /// Blocks overlapping camera shakes; completeShake clears it when the shake tween finishes.
    /// </summary>
    private bool shaking;

    // Use this for initialization
    void Start () {
        cameraObject = GameObject.Find("Main Camera");
        shaking = false;
    }
	
    // Update is called once per frame
    void Update () {

    }

    void OnMouseDown() {
        if(Time.timeScale > 0 && StateManager.instanceRef.getActiveState() is PlayState) { //Evita Touch cuando estamos en pause o en otro estado
            if(StateManager.instanceRef.gameDataRef.audioEnabled) AudioSource.PlayClipAtPoint(StateManager.instanceRef.maderaSound, new Vector3(0,0));
            // Taps made during a shake still play sound and count, but they don't start a new
            // shake.
            if(!shaking) {
                shaking = true;
                Hashtable args = iTween.Hash("name", "shake", "amount", new Vector3(0.1f, 0.1f), "time", 0.5f, "oncomplete", "completeShake", "oncompletetarget", gameObject);
                iTween.ShakePosition(cameraObject, args);
            }
            GameObject badApple = StateManager.instanceRef.gameDataRef.appleOnTree;

            // Taps count only while an apple is on the tree and not already falling, so extra taps
            // after the drop aren't added.
            if (badApple != null && !badApple.GetComponent<BadAppleController>().isFalling()) {
                StateManager.instanceRef.gameDataRef.woodTouches++;
                int touches = StateManager.instanceRef.gameDataRef.woodTouches;


                // For example, if woodNeededTouches is 3, the third counted tap drops the apple.
                if (touches >= StateManager.instanceRef.gameDataRef.woodNeededTouches && badApple != null) {
                    badApple.GetComponent<BadAppleController>().dejarCaer();


                    if(StateManager.instanceRef.gameDataRef.audioEnabled) AudioSource.PlayClipAtPoint(StateManager.instanceRef.pioSound, new Vector3(0, 0));
                } 
            }
            }
    }

    /// <summary>
    /// iTween calls this through oncomplete after the 0.5-second shake.
    /// </summary>
    private void completeShake() {
        shaking = false;
    }
}
