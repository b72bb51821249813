// Stand-in for 2D Toolkit's sprite animation data (tk2dSpriteAnimation, tk2dSpriteAnimationClip,
// tk2dSpriteAnimationFrame), with tk2d's field names, as the data files (char/, Sfx/, Item/ prefabs) hold them.
using System;
using UnityEngine;

public class tk2dSpriteAnimation : MonoBehaviour
{
	public tk2dSpriteAnimationClip[] clips = new tk2dSpriteAnimationClip[0];

	// -1 when there is no clip of that name.
	public int GetClipIdByName(string name)
	{
		for (int i = 0; i < clips.Length; ++i)
		{
			if (clips[i].name == name)
			{
				return i;
			}
		}
		return -1;
	}
}

[Serializable]
public class tk2dSpriteAnimationClip
{
	public enum WrapMode
	{
		Loop,
		Once,
	}

	public string name = "";
	public tk2dSpriteAnimationFrame[] frames = new tk2dSpriteAnimationFrame[0];
	public float fps = 30f;
	public WrapMode wrapMode = WrapMode.Loop;
}

[Serializable]
public class tk2dSpriteAnimationFrame
{
	public tk2dSpriteCollectionData spriteCollection;
	public int spriteId = 0;
	public bool triggerEvent = false;
	public string eventInfo = "";
}
