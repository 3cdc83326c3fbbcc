// Stand-in for iTween, the game's tweening library: each tween is a component on the tweened object,
// advanced each frame by Time.deltaTime, with linear easing. A new tween of the same kind on an object
// replaces the running one.
using System.Collections;
using System.Linq;
using UnityEngine;

public class iTween : MonoBehaviour
{
	public enum LoopType { none, loop, pingPong }
	public enum EaseType { linear }

	string kind;
	Hashtable args;
	Vector3 from, to;
	float elapsed;

	public static Hashtable Hash(params object[] args)
	{
		Hashtable hash = new Hashtable();
		for (int i = 0; i < args.Length; i += 2)
			hash[args[i]] = args[i + 1];
		return hash;
	}

	public static void MoveTo(GameObject target, Hashtable args)
	{
		Vector3 p = target.transform.position;
		Launch(target, "move", args, p, args.ContainsKey("x") ? new Vector3((float)args["x"], p.y, p.z) : (Vector3)args["position"]);
	}

	public static void ScaleTo(GameObject target, Hashtable args) => Launch(target, "scale", args, target.transform.localScale, (Vector3)args["scale"]);

	/// <summary>Shakes by up to "amount" and ends back at the start.</summary>
	public static void ShakePosition(GameObject target, Hashtable args) => Launch(target, "shake", args, target.transform.position, (Vector3)args["amount"]);

	/// <summary>Sends the colour between "from" and "to" to "onupdate" each frame.</summary>
	public static void ValueTo(GameObject target, Hashtable args) => Launch(target, "value", args, Vector3.zero, Vector3.zero);

	public static void StopByName(GameObject target, string name)
	{
		foreach (iTween tween in target.components.OfType<iTween>().Where(t => (string)t.args["name"] == name).ToList())
			DestroyImmediate(tween);
	}

	static void Launch(GameObject target, string kind, Hashtable args, Vector3 from, Vector3 to)
	{
		foreach (iTween old in target.components.OfType<iTween>().Where(t => t.kind == kind).ToList())
			DestroyImmediate(old);
		iTween tween = target.AddComponent<iTween>();
		tween.kind = kind;
		tween.args = args;
		tween.from = from;
		tween.to = to;
	}

	void Update()
	{
		elapsed += Time.deltaTime;
		float p = elapsed / (float)args["time"];
		bool done = args["looptype"] == null && p >= 1;
		p = args["looptype"] is LoopType.loop ? p % 1 : args["looptype"] is LoopType.pingPong ? 1 - System.Math.Abs(p % 2 - 1) : System.Math.Min(p, 1);
		if (kind == "move")
			transform.position = Vector3.Lerp(from, to, p);
		else if (kind == "scale")
			transform.localScale = Vector3.Lerp(from, to, p);
		else if (kind == "shake")
			transform.position = done ? from : from + new Vector3(to.x * Random.Range(-1f, 1f), to.y * Random.Range(-1f, 1f), to.z * Random.Range(-1f, 1f));
		else
			Target("onupdatetarget").SendMessage((string)args["onupdate"], Color.Lerp((Color)args["from"], (Color)args["to"], p));
		if (done)
		{
			DestroyImmediate(this);
			if (args["oncomplete"] is string message)
				Target("oncompletetarget").SendMessage(message);
		}
	}

	GameObject Target(string key) => args[key] as GameObject ?? gameObject;
}
