// Stand-in for the NGUI widgets that the scripts use: a label's text, a sprite's name (a widget that
// can be shown or hidden), a button that can be disabled, and the listener that a click reaches.
using UnityEngine;

public class UIEventListener : MonoBehaviour {
	public delegate void VoidDelegate(GameObject go);

	public VoidDelegate onClick;

	// The host's click: it reaches onClick only on an active object whose UIButton, if any, is enabled.
	public static void Click(GameObject go) {
		UIEventListener listener = go.GetComponent<UIEventListener>();
		UIButton button = go.GetComponent<UIButton>();
		if (go.activeInHierarchy && listener != null && listener.onClick != null && (button == null || button.isEnabled)) {
			Engine.Catch(() => listener.onClick(go));
		}
	}
}

public class UILabel : MonoBehaviour {
	public string text = string.Empty;
}

public class UISprite : MonoBehaviour {
	public string spriteName = string.Empty;
}

public class UIButton : MonoBehaviour {
	public bool isEnabled = true;
}
