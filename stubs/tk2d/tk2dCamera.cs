// Stand-in for 2D Toolkit's tk2dCamera: the fight's camera, on the object of its Camera. Its view is
// ScaledResolution = (320 * aspect, 320) world units, 320 units high whatever the screen.
using UnityEngine;

public class tk2dCamera : MonoBehaviour
{
	public Vector2 ScaledResolution
	{
		get { return new Vector2(320f * Screen.width / Screen.height, 320f); }
	}

	public Camera mainCamera
	{
		get { return camera; }
	}
}
