// Stand-in for NGUI's UIGrid: lays its children out in cells (cellWidth x cellHeight, maxPerLine to a line, 0 = one
// line) on Start and on the next Update after repositionNow is set.
using UnityEngine;

public class UIGrid : MonoBehaviour
{
	public enum Arrangement
	{
		Horizontal,
		Vertical,
	}

	public Arrangement arrangement = Arrangement.Horizontal;
	public int maxPerLine = 0;
	public float cellWidth = 200f;
	public float cellHeight = 200f;
	public bool repositionNow = false;

	void Start()
	{
		Reposition();
	}

	void Update()
	{
		if (repositionNow)
		{
			repositionNow = false;
			Reposition();
		}
	}

	void Reposition()
	{
		int x = 0;
		int y = 0;
		for (int i = 0; i < transform.childCount; ++i)
		{
			Transform t = transform.GetChild(i);
			float depth = t.localPosition.z;
			if (arrangement == Arrangement.Horizontal)
			{
				t.localPosition = new Vector3(cellWidth * x, -cellHeight * y, depth);
			}
			else
			{
				t.localPosition = new Vector3(cellWidth * y, -cellHeight * x, depth);
			}
			if (++x >= maxPerLine && maxPerLine > 0)
			{
				x = 0;
				++y;
			}
		}
	}
}
