/*
 * Spawns a floating score label under the first NGUI root at a given world position, shows the
 * score with a sign, colours it by value, and then grows it while fading it out over one second.
 * The label's own updateAnim receives each faded colour, and finishAnimation destroys the label
 * when the scale tween ends.
 */
using UnityEngine;
using System.Collections;

public class ScoreBonusMessages : MonoBehaviour {

    public GameObject scoreBonusLabel;

    // Use this for initialization
    void Start () {
	
    }
	
    // Update is called once per frame
    void Update () {
	
    }

    public void showScoreBonusMessage(int score, Vector3 pos) {
        GameObject newGO = NGUITools.AddChild(UIRoot.list[0].gameObject, scoreBonusLabel);
        // The world point is converted into the parent's local space so the label appears where
        // the scoring event happened.
        newGO.transform.localPosition = newGO.transform.parent.InverseTransformPoint(pos);
        UILabel label = newGO.GetComponent<UILabel>();

        // For example, -5 becomes "-5", 5 becomes "+5", and 0 becomes "+0".
        if (score < 0) {
            label.text = "-" + (-score).ToString();
        } else {
            label.text = "+" + score.ToString();
        }

        // Only 1, 5 and -5 get a colour; any other score keeps the prefab's label colour.
        switch (score) {
            case 1:
                label.color = Color.white;
                break;
            case 5:
                label.color = Color.green;
                break;
            case -5:
                label.color = Color.red;
                break;
            default:
                break;
        }

        Hashtable args = iTween.Hash("scale", new Vector3(1.5f, 1.5f), "easetype", "linear", "time", 1f, "oncomplete", "finishAnimation", "oncompletetarget", newGO);
        // This must run after the switch so the fade starts from the chosen colour and only alpha
        // goes to zero.
        Color animColor = label.color;
        Color toColor = new Color(animColor.r, animColor.g, animColor.b, 0);
        Hashtable args2 = iTween.Hash("from", animColor, "to", toColor, "time", 1f, "easetype", "linear", "onupdate", "updateAnim", "onupdatetarget", newGO);
        iTween.ScaleTo(newGO, args);
        iTween.ValueTo(newGO, args2);

    }
}
