// Stand-in for NGUI, the game's UI library: labels, sprites, panels, toggles, click listeners, the UI
// root and the language setting. A click reaches an object as an OnClick message, as in NGUI.
using System.Collections.Generic;
using System.Linq;
using UnityEngine;

public class UILabel : MonoBehaviour
{
	public string text;
	public Color color = Color.white;
}

public class UISprite : MonoBehaviour { }

public class UIPanel : MonoBehaviour { }

/// <summary>A click flips it before the click handlers, added after it, see it.</summary>
public class UIToggle : MonoBehaviour
{
	public bool value;

	void OnClick() => value = !value;
}

public class UIEventListener : MonoBehaviour
{
	public delegate void VoidDelegate(GameObject go);
	public VoidDelegate onClick;

	/// <summary>The object's listener, added to it when missing.</summary>
	public static UIEventListener Get(GameObject go) => go.GetComponent<UIEventListener>() ?? go.AddComponent<UIEventListener>();

	void OnClick() => onClick?.Invoke(gameObject);
}

public class UIRoot : MonoBehaviour
{
	public static List<UIRoot> list => Engine.active.Select(g => g.GetComponent<UIRoot>()).Where(r => r != null).ToList();
}

public static class NGUITools
{
	public static GameObject AddChild(GameObject parent, GameObject prefab)
	{
		GameObject child = (GameObject)Object.Instantiate(prefab, parent.transform.position, Quaternion.identity);
		child.transform.parent = parent.transform;
		return child;
	}
}

public static class Localization
{
	public static string language;
}
