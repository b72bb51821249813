// Stand-in for NGUI's widgets (UIWidget, UILabel, UISprite, UISlicedSprite): plain data holders of what a widget
// shows (text, sprite name, colour). Nothing is drawn; the host's `screen` command reads these fields.
using UnityEngine;

public class UIWidget : MonoBehaviour
{
	public Color color = Color.white;

	// Sizes the widget to its art; there is no art here.
	public void MakePixelPerfect()
	{
	}
}

public class UILabel : UIWidget
{
	public string text = "";
}

public class UISprite : UIWidget
{
	public string spriteName = "";
}

public class UISlicedSprite : UISprite
{
}
