// Stands in for NGUI's widgets (UILabel, UISprite, UIFont, UIButton), NGUITools and AnimationOrTween.
// Own code written from the calls in src/; NGUI itself cannot run here.
using UnityEngine;

/// <summary>A text widget; nothing is drawn, the text, colour and font are kept.</summary>
public class UILabel : MonoBehaviour {
	public string text = "";
	public Color color = Color.white;
	public UIFont font;
}

/// <summary>An atlas sprite widget, known by its sprite's name.</summary>
public class UISprite : MonoBehaviour {
	public string spriteName = "";
}

/// <summary>A bitmap font, handed to labels.</summary>
public class UIFont : MonoBehaviour {
}

/// <summary>Marks an object as a button (HUD_Tabmenu finds its buttons by it).</summary>
public class UIButton : MonoBehaviour {
}

public static class NGUITools {
	/// <summary>Volume of NGUI's UI sounds, 0..1.</summary>
	public static float soundVolume = 1f;
}

namespace AnimationOrTween {
	public enum Direction { Reverse = -1, Toggle = 0, Forward = 1 }
}
