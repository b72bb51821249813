// Stand-in for 2D Toolkit's sprites (tk2dBaseSprite, tk2dSprite, tk2dSlicedSprite): data holders of what a sprite
// shows (collection, spriteId, colour, scale, dimensions). Nothing is drawn. GetBounds gives the bounds of the
// sprite's definition in its collection (boundsData: centre, size), times scale; no definition, no size. Build gives
// the object a BoxCollider when the definition has a box collider (colliderVertices: centre, half size).
using UnityEngine;

public class tk2dBaseSprite : MonoBehaviour
{
	public tk2dSpriteCollectionData collection;
	public int spriteId = 0;
	public Color color = Color.white;
	public Vector3 scale = Vector3.one;

	// Rebuilds the sprite (no mesh here) and its collider.
	public void Build()
	{
		tk2dSpriteDefinition definition = collection != null ? collection.GetDefinition(spriteId) : null;
		if (definition == null || definition.colliderType != tk2dSpriteDefinition.ColliderType.Box
			|| definition.colliderVertices == null || definition.colliderVertices.Length < 2)
		{
			return;
		}
		BoxCollider box = GetComponent<BoxCollider>();
		if (box == null)
		{
			box = gameObject.AddComponent<BoxCollider>();
		}
		Vector3 size = Vector3.Scale(definition.colliderVertices[1], scale) * 2f;
		box.center = Vector3.Scale(definition.colliderVertices[0], scale);
		box.size = new Vector3(Mathf.Abs(size.x), Mathf.Abs(size.y), Mathf.Abs(size.z));
	}

	public void FlipX()
	{
		scale = new Vector3(-scale.x, scale.y, scale.z);
	}

	public Bounds GetBounds()
	{
		Vector3[] boundsData = collection != null ? collection.GetBoundsData(spriteId) : null;
		if (boundsData == null)
		{
			return new Bounds(Vector3.zero, Vector3.zero);
		}
		return new Bounds(Vector3.Scale(boundsData[0], scale), Vector3.Scale(boundsData[1], scale));
	}
}

public class tk2dSprite : tk2dBaseSprite
{
}

public class tk2dSlicedSprite : tk2dBaseSprite
{
	public Vector2 dimensions = Vector2.zero;
}
