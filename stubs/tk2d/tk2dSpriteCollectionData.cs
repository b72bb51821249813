// Stand-in for 2D Toolkit's sprite collection data: the definitions of the sprites of one atlas, by spriteId
// (name, boundsData = { centre, size }, colliderType, colliderVertices = { centre, half size } of its box collider). A plain name in a data file gives a
// blank collection of that name with no definitions; "@path" loads one with its definitions from a resource.
using System;
using UnityEngine;

public class tk2dSpriteCollectionData : ScriptableObject
{
	public tk2dSpriteDefinition[] spriteDefinitions = new tk2dSpriteDefinition[0];

	// { centre, size } of sprite id, or null when the collection has no such definition.
	public Vector3[] GetBoundsData(int id)
	{
		tk2dSpriteDefinition definition = GetDefinition(id);
		if (definition == null || definition.boundsData == null || definition.boundsData.Length < 2)
		{
			return null;
		}
		return definition.boundsData;
	}

	public tk2dSpriteDefinition GetDefinition(int id)
	{
		if (spriteDefinitions == null || id < 0 || id >= spriteDefinitions.Length)
		{
			return null;
		}
		return spriteDefinitions[id];
	}
}

[Serializable]
public class tk2dSpriteDefinition
{
	public enum ColliderType
	{
		None,
		Box,
	}

	public string name = "";
	public ColliderType colliderType = ColliderType.None;
	public Vector3[] boundsData = new Vector3[0];
	public Vector3[] colliderVertices = new Vector3[0];
}
