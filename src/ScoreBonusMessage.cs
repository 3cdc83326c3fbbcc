using UnityEngine;

public class ScoreBonusMessage : MonoBehaviour {

    // Use this for initialization
    void Start () {

    }
	
    // Update is called once per frame
    void Update () {
	
    }

    /// <summary>
    /// Called by name from the fading colour tween each frame, so renaming it stops the fade.
    /// </summary>
    private void updateAnim(Color c) {
        gameObject.GetComponent<UILabel>().color = c;
    }

    private void finishAnimation() {
        Destroy(gameObject);
    }
}
