// Stand-in for NGUI's UIAnchor: keeps its object at the centre of uiCamera's view (the only side the views use), and
// depthOffset in front of (negative) or behind its own depth, so that stacked screens come to the front.
using UnityEngine;

public class UIAnchor : MonoBehaviour
{
	public enum Side
	{
		Center,
	}

	public Camera uiCamera;
	public Side side = Side.Center;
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
		Vector3 v = uiCamera.ViewportToWorldPoint(new Vector3(0.5f, 0.5f, 0f));
		transform.position = new Vector3(v.x, v.y, transform.position.z);
		Vector3 local = transform.localPosition;
		transform.localPosition = new Vector3(local.x, local.y, m_BaseDepth + depthOffset);
	}
}
