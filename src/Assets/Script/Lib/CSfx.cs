/*
 * Shows a sprite-animation effect at a world position. Init creates a root GameObject whose child
 * holds a tk2dAnimatedSprite, loads Sfx/SpriteAnimation_ plus the name, plays the looping or
 * one-shot clip, and activates the child. Playing becomes false when the clip's completion
 * callback fires, or when Update's countdown of m_Duration (an hour by default) runs out. Callers
 * poll Playing to decide what comes next.
 */
using UnityEngine;

public class CSfx
{
	protected tk2dAnimatedSprite m_Sprite;
	protected GameObject m_RootGameObject;

	protected GameObject m_GameObject;

	//影像播放旗標
	private bool m_bPlaying;
	public bool Playing
	{
		get
		{
			return m_bPlaying;
		}
		set
		{
			m_bPlaying = value;
			// Also shows or hides the sprite child, so Init must have run first.
			m_GameObject.active = m_bPlaying;
		}
	}
	
	private bool m_bLoop;
	public bool Loop
	{
		get
		{
			return m_bLoop;
		}
		set
		{
			if(m_bLoop == value)
			{
				return;
			}			
			
			// A real change restarts the sprite on the matching clip at once, so it needs an
			// initialised sprite.
			m_bLoop = value;

			if(m_bLoop)
			{	
				m_Sprite.Play("sfxloop");
			}
			else
			{
				m_Sprite.Play("sfx");
			}
		}
	}

	/// <summary>
	/// In seconds. Update counts it down only while Playing is true.
	/// </summary>
	private float m_Duration = 60*60;

	//物件方向
	private bool m_bFaceRight = true;
	public bool FaceRight
	{
		get
		{
			return m_bFaceRight;
		}
		set
		{
			if(m_bFaceRight == value)
			{
				return;
			}
			
			m_bFaceRight = value;
			
			//圖片對調
			if(m_Sprite != null)
			{
				// Flips only on a real change of direction, so repeated sets never double-flip.
				m_Sprite.FlipX();
			}			
		}
	}

	private bool m_bAutoDel = false;
	public bool AutoDel
	{
		get
		{
			return m_bAutoDel;
		}
		set
		{
			m_bAutoDel = value;
		}
	}

	
	public CSfx()
	{
		
	}
	
	public void Destroy()
	{
		GameObject.Destroy(m_RootGameObject);
	}

	public Transform transform
	{
		get
		{
			if(m_RootGameObject != null)
			{
				return m_RootGameObject.transform;
			}
			
			return null;
		}
	}

	public GameObject gameObject
	{
		get
		{
			return m_RootGameObject;
		}
	}

	public tk2dAnimatedSprite sprite
	{
		get
		{
			return m_Sprite;
		}
	}
	//x,y為世界座標位置
	public int Init(string sName, float x, float y, bool bFirstLine)
	{
		if(m_RootGameObject == null)
		{
			m_RootGameObject = new GameObject(sName);

		}

		if(m_GameObject == null)
		{	
			m_GameObject = new GameObject(sName);
			m_GameObject.transform.parent = m_RootGameObject.transform;
			
			m_Sprite = m_GameObject.AddComponent<tk2dAnimatedSprite>();
		}

		m_Sprite.anim = (tk2dSpriteAnimation)Resources.Load("Sfx/SpriteAnimation_" + sName, typeof(tk2dSpriteAnimation));
		if(m_Sprite.anim == null) return -1;
		m_Sprite.collection = m_Sprite.anim.clips[0].frames[0].spriteCollection;
		m_Sprite.Build();

		if(m_bLoop)
		{
			m_Sprite.Play("sfxloop");
		}
		else
		{
			m_Sprite.Play("sfx");
		}

		m_Sprite.animationCompleteDelegate = OnAnimationComplete;

		float z = (bFirstLine == true)?  CGlobal.m_SfxZ : (CGlobal.m_SfxZ + CGlobal.m_SecondLineOffset);
		// The root is moved by the gap between the target and the sprite's world position, so the
		// sprite ends at (x, y, z).
		transform.Translate(
			x - m_Sprite.transform.position.x,
			y - m_Sprite.transform.position.y,
			z - m_Sprite.transform.position.z);
			
		if(bFirstLine == false)
		{	
			m_Sprite.transform.localScale=new Vector3(CGlobal.Line2ScaleValue,CGlobal.Line2ScaleValue,1);
		}
		else
		{	
			// Resets first-line effects to scale 1, so a reused object loses any second-line
			// scale.
			m_Sprite.transform.localScale=new Vector3(1,1,1);
		}

		Playing = true;
		
		return 0;
	}

	//x,y為世界座標位置
	public int Init(string sName, float x, float y, bool bFirstLine, float sec)
	{
		// Returns -1 if the animation failed to load; otherwise it also sets the countdown to sec.
		int iRet = Init(sName, x, y, bFirstLine);
		if(iRet < 0)
		{
			return iRet;
		}
		
		m_Duration = sec;
		
		return 0;
	}

	/// <summary>
	/// Clears only the flag. The object stays visible until Playing or Show hides it.
	/// </summary>
	public void OnAnimationComplete(tk2dAnimatedSprite sprite, int clipId)
	{

		//因為不在sprite.update，此旗標作用不同
		m_bPlaying = false;
		
	}


	public bool IsShow()
	{
		if(m_GameObject == null)
			return false;
		
		return m_GameObject.active;	
	}
	
	public void Show(bool bEnable)
	{
		if(m_GameObject != null)
			m_GameObject.active = bEnable;
	}
	
	public bool IsInsideScreen()
	{
		if(m_Sprite == null)
		{
			return false;
		}
		
		
		tk2dCamera tk2cam = CGameStage.Inst.GameLevelCamera.tk2dCamera;
		// The visible span starts at the camera parent's x and is ScaledResolution.x wide; for
		// example 100 and 480 give 100 to 580.
		float screenWidth = tk2cam.ScaledResolution.x;
		float screenLeft = tk2cam.transform.parent.position.x;
		float screenRight = screenLeft + screenWidth;



		// Abs keeps the half-width positive even if the bounds size is negative.
		float absSize = Mathf.Abs(m_Sprite.GetBounds().size.x * 0.5f);
		float objLeft = m_Sprite.transform.position.x - absSize;
		float objRight = m_Sprite.transform.position.x + absSize;
	
		return CMath.IsInside(objLeft, objRight, screenLeft, screenRight);
	}
	
	public void Play()
	{
		
	}
	
	public void Update()
	{
		// A duration at or below 0 never counts down.
		if(m_Duration > 0 && m_bPlaying == true)
		{
			m_Duration -= Time.deltaTime;
			if(m_Duration <= 0)
			{
				m_bPlaying = false;
			}
		}
	}
}
