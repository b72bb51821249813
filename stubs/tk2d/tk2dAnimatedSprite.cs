// Stand-in for 2D Toolkit's tk2dAnimatedSprite: plays the clips of its tk2dSpriteAnimation (anim). Each Update
// advances the clip by Time.deltaTime at the clip's fps (unless Paused), shows the frame's sprite (and builds it), calls
// animationEventDelegate for every frame reached whose triggerEvent is set, and at the end of a Once clip stops on
// its last frame and calls animationCompleteDelegate. Loop clips start again.
using UnityEngine;

public class tk2dAnimatedSprite : tk2dSprite
{
	public delegate void AnimationCompleteDelegate(tk2dAnimatedSprite sprite, int clipId);
	public delegate void AnimationEventDelegate(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum);

	public tk2dSpriteAnimation anim;
	public int clipId = 0;
	public bool playAutomatically = false;
	public AnimationCompleteDelegate animationCompleteDelegate;
	public AnimationEventDelegate animationEventDelegate;

	private tk2dSpriteAnimationClip m_CurrentClip = null;
	private bool m_bPlaying = false;
	private bool m_bPaused = false;
	private float m_ClipTime = 0f;		// in frames
	private int m_PreviousFrame = -1;	// last frame whose event was handled
	private int m_PlayCount = 0;		// changes with each Play: a delegate that plays another clip ends this step

	public tk2dSpriteAnimationClip CurrentClip
	{
		get { return m_CurrentClip; }
	}

	public bool Paused
	{
		get { return m_bPaused; }
		set { m_bPaused = value; }
	}

	void Start()
	{
		if (playAutomatically)
		{
			Play(clipId, 0f);
		}
	}

	public int GetClipIdByName(string name)
	{
		return anim != null ? anim.GetClipIdByName(name) : -1;
	}

	public void Play(string name)
	{
		Play(GetClipIdByName(name), 0f);
	}

	public void Play(string name, float clipStartTime)
	{
		Play(GetClipIdByName(name), clipStartTime);
	}

	// An unknown clip (id -1, or no anim) plays nothing.
	public void Play(int id, float clipStartTime)
	{
		if (anim == null || id < 0 || id >= anim.clips.Length)
		{
			return;
		}
		clipId = id;
		tk2dSpriteAnimationClip clip = anim.clips[id];
		m_CurrentClip = clip;
		m_bPlaying = true;
		++m_PlayCount;
		m_ClipTime = clipStartTime * clip.fps;
		m_PreviousFrame = Mathf.Min((int)m_ClipTime, clip.frames.Length - 1) - 1;
		_SetFrame(m_PreviousFrame + 1);
	}

	public void PlayFromFrame(string name, int frame)
	{
		int id = GetClipIdByName(name);
		if (id < 0)
		{
			return;
		}
		tk2dSpriteAnimationClip clip = anim.clips[id];
		Play(id, clip.fps > 0f ? Mathf.Min(frame, clip.frames.Length - 1) / clip.fps : 0f);
	}

	void Update()
	{
		if (!m_bPlaying || m_bPaused || m_CurrentClip == null)
		{
			return;
		}
		tk2dSpriteAnimationClip clip = m_CurrentClip;
		int count = clip.frames.Length;
		if (count == 0)
		{
			return;
		}
		m_ClipTime += Time.deltaTime * clip.fps;

		if (clip.wrapMode == tk2dSpriteAnimationClip.WrapMode.Once)
		{
			if (m_ClipTime >= count)
			{
				if (!_FireEvents(clip, count - 1))
				{
					return;
				}
				m_bPlaying = false;
				if (animationCompleteDelegate != null)
				{
					animationCompleteDelegate(this, clipId);
				}
				return;
			}
			_FireEvents(clip, (int)m_ClipTime);
		}
		else
		{
			while (m_ClipTime >= count)
			{
				if (!_FireEvents(clip, count - 1))
				{
					return;
				}
				m_ClipTime -= count;
				m_PreviousFrame = -1;
			}
			_FireEvents(clip, (int)m_ClipTime);
		}
	}

	// Shows each frame from the one after the last handled up to frame, calling the event delegate on event frames.
	// False when a delegate played, stopped or paused the sprite: the rest of this step is left to that.
	bool _FireEvents(tk2dSpriteAnimationClip clip, int frame)
	{
		int playCount = m_PlayCount;
		while (m_PreviousFrame < frame)
		{
			++m_PreviousFrame;
			_SetFrame(m_PreviousFrame);
			tk2dSpriteAnimationFrame f = clip.frames[m_PreviousFrame];
			if (f.triggerEvent && animationEventDelegate != null)
			{
				animationEventDelegate(this, clip, f, m_PreviousFrame);
				if (playCount != m_PlayCount || !m_bPlaying || m_bPaused)
				{
					return false;
				}
			}
		}
		return true;
	}

	void _SetFrame(int frame)
	{
		if (frame < 0 || frame >= m_CurrentClip.frames.Length)
		{
			return;
		}
		tk2dSpriteAnimationFrame f = m_CurrentClip.frames[frame];
		tk2dSpriteCollectionData newCollection = f.spriteCollection != null ? f.spriteCollection : collection;
		if (newCollection != collection || f.spriteId != spriteId)
		{
			collection = newCollection;
			spriteId = f.spriteId;
			Build();
		}
	}
}
