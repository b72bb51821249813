// Stand-in for 2D Toolkit's static sprite batcher: sprites of one collection (spriteId, position, localScale, colour)
// drawn as one mesh. Nothing is drawn; Build (run on Awake, as the mesh comes built with the prefab) gives the
// object's mesh the bounds of all its sprites, which is what renderer.bounds reports.
using System;
using UnityEngine;

public class tk2dStaticSpriteBatcher : MonoBehaviour
{
	public tk2dBatchedSprite[] batchedSprites = new tk2dBatchedSprite[0];
	public tk2dSpriteCollectionData spriteCollection;

	void Awake()
	{
		Build();
	}

	public void Build()
	{
		MeshFilter meshFilter = GetComponent<MeshFilter>();
		if (meshFilter == null)
		{
			meshFilter = gameObject.AddComponent<MeshFilter>();
			gameObject.AddComponent<MeshRenderer>();
		}
		if (meshFilter.mesh == null)
		{
			meshFilter.mesh = new Mesh();
		}
		Bounds bounds = new Bounds(Vector3.zero, Vector3.zero);
		bool first = true;
		foreach (tk2dBatchedSprite sprite in batchedSprites)
		{
			Vector3[] boundsData = spriteCollection != null ? spriteCollection.GetBoundsData(sprite.spriteId) : null;
			if (boundsData == null)
			{
				continue;
			}
			Bounds b = new Bounds(sprite.position + Vector3.Scale(boundsData[0], sprite.localScale), Vector3.Scale(boundsData[1], sprite.localScale));
			if (first)
			{
				bounds = b;
				first = false;
			}
			else
			{
				bounds.Encapsulate(b);
			}
		}
		meshFilter.mesh.bounds = bounds;
	}
}

[Serializable]
public class tk2dBatchedSprite
{
	public int spriteId = 0;
	public Vector3 position = Vector3.zero;
	public Vector3 localScale = Vector3.one;
	public Color color = Color.white;
}
