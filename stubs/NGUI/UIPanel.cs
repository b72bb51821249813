// Stand-in for NGUI's UIPanel: holds the clipping rectangle (x, y, width, height) that callers read and set.
using UnityEngine;

public class UIPanel : MonoBehaviour
{
	public Vector4 clipRange = Vector4.zero;
}
