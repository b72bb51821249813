// Stand-in for NGUI's UIAnchor: keeps its object at a side of uiCamera's view (plus relativeOffset, a fraction of the
// view), and depthOffset in front of (negative) or behind its own depth, so that stacked screens come to the front.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		BottomLeft,
		Left,
		TopLeft,
		Top,
		TopRight,
		Right,
		BottomRight,
		Bottom,
		Center,
	}

	public Camera uiCamera;
	public Side side = Side.Center;
	public Vector2 relativeOffset = Vector2.zero;
	public float depthOffset = 0f;

	private float m_BaseDepth;

	void Awake()
	{
		m_BaseDepth = transform.localPosition.z;
	}

	void Update()
	{
		if (uiCamera == null)
		{
			return;
		}
		float x = 0.5f;
		float y = 0.5f;
		if (side == Side.BottomLeft || side == Side.Left || side == Side.TopLeft)
		{
			x = 0f;
		}
		else if (side == Side.BottomRight || side == Side.Right || side == Side.TopRight)
		{
			x = 1f;
		}
		if (side == Side.BottomLeft || side == Side.Bottom || side == Side.BottomRight)
		{
			y = 0f;
		}
		else if (side == Side.TopLeft || side == Side.Top || side == Side.TopRight)
		{
			y = 1f;
		}
		Vector3 v = uiCamera.ViewportToWorldPoint(new Vector3(x + relativeOffset.x, y + relativeOffset.y, 0f));
		transform.position = new Vector3(v.x, v.y, transform.position.z);
		Vector3 local = transform.localPosition;
		transform.localPosition = new Vector3(local.x, local.y, m_BaseDepth + depthOffset);
	}
}
