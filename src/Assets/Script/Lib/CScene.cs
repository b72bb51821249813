/*
 * Builds and runs the layered level background. LoadScene loads a Far sprite and two copies each
 * of the Medium and Near batchers from Resources, and puts each layer at its own depth. It wraps
 * them in CScroll objects that move with the camera, and on ordinary sub-levels it also places a
 * blinking exit marker near the level's end. Update, called each frame with the camera and player
 * speed, advances the scrolls, the blink and any alpha fade. A fade started by TweenAlpha runs two
 * ways at once: a CTweenAlpha on the Far sprite, and a manual interpolation held in the m_bStart
 * fields that recolours every Medium and Near batched sprite.
 */
using UnityEngine;
using System.Collections.Generic;

public class CScene
{
	private tk2dSprite m_Far; // 永不移動背景
	private tk2dStaticSpriteBatcher m_Medium;  // 移動較慢的地形
	private tk2dStaticSpriteBatcher m_MediumNext; //Medium背景銜接地形
	private tk2dStaticSpriteBatcher m_Near;   // 和主角同步移動的地形
	private tk2dStaticSpriteBatcher m_NearNext;  //Near背景銜接地形
	
	private GameObject m_FarGameObj;
	private GameObject m_MediumGameObj;
	private GameObject m_MediumNextGameObj;
	private GameObject m_NearGameObj;
	private GameObject m_NearNextGameObj;

	private List<CScroll> m_ScrollList = new List<CScroll>();	//背景的滾動調整


	private bool m_BlackColor;

	private float m_LevelDistance = 1024;
	public float LevelDistance
	{
		get
		{
			return m_LevelDistance;
		}
		set
		{
			m_LevelDistance = value;

			// After LoadScene, a new distance slides the exit marker so it stays 58 units left of
			// the end. For example, 2048 puts it at x 1990.
			if(m_ExitSymbol != null)
			{
				m_ExitSymbol.transform.Translate(m_LevelDistance - m_ExitSymbol.transform.position.x -58, 0, 0);
			}
		}
	}

	//2013.5.17 為2.5結束判斷做調整
	private bool m_PlayerOutable = true;
	public bool PlayerOutable
	{
		get
		{
			return m_PlayerOutable;
		}
		set
		{
			m_PlayerOutable = value;
		}
	}

	/// <summary>
	/// Covers only the second Medium copy, and reads false before LoadScene.
	/// </summary>
	public bool MediumNextActive
	{
		get
		{
			if(m_MediumNext != null)
			{
				return m_MediumNext.gameObject.active;
			}
			else
			{
				return false;
			}

		}
		set
		{
			if(m_MediumNext != null)
			{
				m_MediumNext.gameObject.active =value;
			}
		}
	}

    //關卡出口素材
    private GameObject m_ExitSymbol;
	public CBlink ExitBlink
	{
		get
		{
			return m_ExitBlink;
		}
	}
    private CBlink m_ExitBlink;

    public CScene()
	{
		
	}

    /// <summary>
    /// Static, so shared by every scene. CReward reads these to put items on two lines, the second
    /// 56 units above the first.
    /// </summary>
    static float m_LineHeight1 = 45 + CGlobal.m_Offset;
	static float m_LineHeight2 = 101 + CGlobal.m_Offset; // 60 + 41 

	public static float LineHeight1
	{
		get
		{
			return m_LineHeight1;
		}
		set
		{
			m_LineHeight1 = value;
		}
	}

	public static float LineHeight2
	{
		get
		{
			return m_LineHeight2;
		}
		set
		{
			m_LineHeight2 = value;
		}
	}


	static float m_MediumLayerSpeed = 100f;
   	
   	/// <summary>
   	/// Static fields initialise in text order, so this copies m_LineHeight1's starting value. Later
   	/// sets of LineHeight1 do not move InitPoint.
   	/// </summary>
   	static Vector2 m_InitPoint = new Vector2(100, m_LineHeight1);

	public static Vector2 InitPoint
	{
		get
		{
			return m_InitPoint;
		}		
	}

	/// <summary>
	/// Width of the first Near batcher, or 0 before LoadScene.
	/// </summary>
	public float GetWidth()
	{
		if(m_Near != null)
		{
			return m_Near.renderer.bounds.size.x;
		}
		else
		{
			return 0;
		}
	}


	void Start()
	{
		
	}

	void Update()
	{
	
	}
    
    /// <summary>
    /// Order each frame: scrolls, exit blink, Far fade, then the Medium/Near fade, which runs only
    /// while a Near or Medium batcher exists.
    /// </summary>
    public void Update(CGameLevelCamera camera1, float playerspeed)
    {
        //各個地形之動態更新
		foreach(CScroll scroll in m_ScrollList)
		{
			scroll.Update(camera1, playerspeed);
		}

		//關卡素材跑馬燈
		if(m_ExitBlink != null)
		{
			m_ExitBlink.Update();
		}

		//reserve for color changed arguments.
		if(m_TweenAlphaFar != null)
		{
			m_TweenAlphaFar.Update();
		}
		
		if(m_Near != null || m_Medium != null)
		{
			BKUpdate();
		}
    }

	const float _stageLeft = 0;
	
	/// <summary>
	/// Always clears the previous scene first. The folder is Scene/boss on the last sub-level,
	/// Scene/1 for main stage 0, and otherwise Scene/ plus the stage number. For example, stage 3
	/// sub-level 1 loads Scene/3/Far, Scene/3/Medium and Scene/3/Near.
	/// </summary>
	public void LoadScene(int MainStageID, int SubStageID)
	{
		Destroy();

		string src = "Scene/";

		if (SubStageID == CGlobal.m_MaxStageSubLevel)
		{
			src += "boss";
		}
		else if (MainStageID == 0)
		{
			src += 1;
		}
		else
		{
			src += MainStageID;
		}

		// Far Scene					
		m_FarGameObj = Object.Instantiate(Resources.Load(src + "/Far")) as GameObject;
		
		m_Far = m_FarGameObj.GetComponent<tk2dSprite>();
		
		// Far is moved to x 0 and raised by 320 minus its height; a 200-high sprite lands at y
		// 120. Its z comes from CGlobal.
		float height = 320 - m_Far.GetBounds().size.y; 
		m_Far.transform.Translate( - m_Far.transform.position.x, height - m_Far.transform.position.y,  CGlobal.m_SceneFarZ - m_Far.transform.position.z);

		//2013.5.17 新增
		CScroll scroll = new CScroll(m_FarGameObj);
		if(scroll != null)
		{
			m_ScrollList.Add(scroll);
		}

		// Medium Scene
		Object Medium = Resources.Load(src + "/Medium");
		m_MediumGameObj = Object.Instantiate(Medium) as GameObject;
		m_Medium = m_MediumGameObj.GetComponent<tk2dStaticSpriteBatcher>();
		
		m_Medium.transform.Translate(- m_Medium.transform.position.x, - m_Medium.transform.position.y, CGlobal.m_SceneMediumZ - m_Medium.transform.position.z);
		
		// The same loaded Medium asset is instantiated twice, both at the origin. CScroll receives
		// the pair with speed 100 and the layer width.
		m_MediumNextGameObj = Object.Instantiate(Medium) as GameObject;
		m_MediumNext = m_MediumNextGameObj.GetComponent<tk2dStaticSpriteBatcher>();
		
		m_MediumNext.transform.Translate(- m_MediumNext.transform.position.x, - m_MediumNext.transform.position.y, CGlobal.m_SceneMediumZ - m_MediumNext.transform.position.z);
		
		//2013.5.17 新增
		scroll = new CScroll(m_MediumGameObj, m_MediumNextGameObj, m_MediumLayerSpeed, m_Medium.renderer.bounds.size.x);
		if(scroll != null)
		{
			m_ScrollList.Add(scroll);
		}
		
		// Near Scene
		string path1 = src + "/Near";
		Object obj1 = Resources.Load(path1);
		m_NearGameObj = Object.Instantiate(obj1) as GameObject;
		m_Near = m_NearGameObj.GetComponent<tk2dStaticSpriteBatcher>();		
		m_Near.transform.Translate(- m_Near.transform.position.x, - m_Near.transform.position.y, CGlobal.m_SceneNearZ - m_Near.transform.position.z);

		string path2 = src + "/Near";
		Object obj2 = Resources.Load(path2);
		m_NearNextGameObj = Object.Instantiate(obj2) as GameObject;
				
		m_NearNext = m_NearNextGameObj.GetComponent<tk2dStaticSpriteBatcher>();
		
		m_NearNext.transform.Translate(- m_NearNext.transform.position.x, - m_NearNext.transform.position.y, CGlobal.m_SceneNearZ - m_NearNext.transform.position.z);
		
		//2013.5.17 新增
		scroll = new CScroll(m_NearGameObj, m_NearNextGameObj , 0 , m_Near.renderer.bounds.size.x - 1);
		if(scroll != null)
		{
			m_ScrollList.Add(scroll);
		}

      //出口關卡素材
      if (SubStageID < CGlobal.m_MaxStageSubLevel && MainStageID != 0)
      {
          // Placed 58 units left of LevelDistance at y 153, and shifted 1 in z from its prefab
          // depth. It is skipped on the last sub-level and on main stage 0.
          string path = "Item/Symbol_EXIT";
          Object obj = Resources.Load(path);
          m_ExitSymbol = Object.Instantiate(obj) as GameObject;
		
			//2013.5.17決定移動量
			m_ExitSymbol.transform.Translate(LevelDistance - m_ExitSymbol.transform.position.x -58, 153 - m_ExitSymbol.transform.position.y, 1f);
			

		  m_ExitBlink = new CBlink(m_ExitSymbol);
      }
	}

	public void Destroy()
	{
	
		// Each object is destroyed only if present, so a repeat call, or a call before any load,
		// only clears the scroll list.
		m_ScrollList.Clear();

		
		if(m_FarGameObj != null)
		{
			GameObject.Destroy(m_FarGameObj);
			m_FarGameObj = null;
			// The Far fade and the exit blink are dropped together with their objects.
			m_TweenAlphaFar = null;
		}
		
		if(m_MediumGameObj != null)
		{
			GameObject.Destroy(m_MediumGameObj);
			m_MediumGameObj = null;
		}
		
		if(m_MediumNextGameObj != null)
		{
			GameObject.Destroy(m_MediumNextGameObj);
			m_MediumNextGameObj = null;
		}
		
		
		if(m_NearGameObj != null)
		{
			GameObject.Destroy(m_NearGameObj);
			m_NearGameObj = null;
		}
		
	
		
		if(m_NearNextGameObj != null)
		{
			GameObject.Destroy(m_NearNextGameObj);
			m_NearNextGameObj = null;
		}
		
      if (m_ExitSymbol != null)
      {
          GameObject.Destroy(m_ExitSymbol);
          m_ExitSymbol = null;
          m_ExitBlink = null;
      }
	}

	// 背景顯示與否
	private bool m_bShow = true;
	public bool show
	{
		get
		{
			return m_bShow;
		}
		set
		{
			if(m_bShow == value)
				return;
			
			m_bShow = value;
			// Writes all five layer objects directly, so LoadScene must have run before show
			// changes.
			m_FarGameObj.active = value;
			m_MediumGameObj.active = value;
			m_MediumNextGameObj.active = value;
			m_NearGameObj.active = value;
			m_NearNextGameObj.active = value;			
		}
	}
	
	//黑色背景或是其他顏色
	public bool blackcolor
	{
		get
		{
			return m_BlackColor;
		}
		set
		{
			if(m_BlackColor == value)
				return;
			
			m_BlackColor = value;
			// Both colours have alpha 1, so switching also replaces any alpha left by a fade.
			if(m_BlackColor)
			{
				m_Far.color = Color.black;
				_SetSpriteBatcherColor(m_Medium, Color.black);
				_SetSpriteBatcherColor(m_MediumNext, Color.black);
				_SetSpriteBatcherColor(m_Near, Color.black);
				_SetSpriteBatcherColor(m_NearNext, Color.black);
			}
			else
			{
				m_Far.color = Color.white;		
				_SetSpriteBatcherColor(m_Medium, Color.white);
				_SetSpriteBatcherColor(m_MediumNext, Color.white);
				_SetSpriteBatcherColor(m_Near, Color.white);
				_SetSpriteBatcherColor(m_NearNext, Color.white);
			}
		}
	}
	
	/// <summary>
	/// Build runs only when at least one sprite was recoloured; an empty batcher is left as it is.
	/// </summary>
	private void _SetSpriteBatcherColor(tk2dStaticSpriteBatcher obj, Color color1)
	{
		//注意，Color此為struct,不會因参照而同一值。
		bool flag=false;
		foreach (tk2dBatchedSprite sp in obj.batchedSprites) 
		{
			sp.color = color1;
			flag=true;
		}
		
		//修改內容，必須重建此物件，否則看不出修改出果
		if(flag) obj.Build();
	}
	
	//--------------------------------------BEGIN-------------------------------------
	//FAR物件.

	private CTweenAlpha<tk2dSprite> m_TweenAlphaFar;

	/// <summary>
	/// Returns at once without a Far sprite. Medium/Near fading starts only when both m_Near and
	/// m_Medium exist, using the same src, dst and sec.
	/// </summary>
	public void TweenAlpha(float src, float dst, float sec)
	{
		if(m_Far == null)
		{
			return;
		}

		if(m_TweenAlphaFar == null)
		{
			m_TweenAlphaFar = new CTweenAlpha<tk2dSprite>(m_Far);
		}
		
		m_TweenAlphaFar.Init(src, dst, sec);


		//Medium, Near 物件.
		if(m_Near == null || m_Medium == null)
		{
			return;
		}

		m_SrcValue = src;
		m_DstValue = dst;
		// A sec of 0 needs no special case. The next BKUpdate finds the remaining time at or below
		// 0 and writes dst without dividing by m_TotalTime.
		m_TotalTime = m_RemainingTime = sec;
		m_bStart = true;
	
	}
	
	/// <summary>
	/// Jumps both fades to their end values.
	/// </summary>
	public void FinishTween()
	{
		if(m_TweenAlphaFar != null)
		{
			m_TweenAlphaFar.Finish();
		}
		
		//Medium, Near 物件.
		if(m_Near != null && m_Medium != null)
		{
			BKFinish();
		}



	}
	
	//非FAR物件.
	private bool m_bStart = false;
	private float m_SrcValue;
	private float m_DstValue;
	private float m_TotalTime;	// 過場時間(目的是為了算出中間的過場時間就好)
	private float m_RemainingTime;

	
	private void BKUpdate()
	{
		
		if(m_bStart)
		{
			m_RemainingTime -= Time.deltaTime;
			if(m_RemainingTime <= 0)
			{
				// At the end the exact dst alpha is written once and the fade stops, so no further
				// rebuilds happen.
				Color color2 = new Color(1, 1, 1, m_DstValue);
				_SetSpriteBatcherColor(m_Near, color2);
				_SetSpriteBatcherColor(m_NearNext, color2);
				_SetSpriteBatcherColor(m_Medium, color2);
				_SetSpriteBatcherColor(m_MediumNext, color2);
				m_bStart = false;
			}
			else
			{
				// Linear by elapsed time. For example, src 0, dst 1 and sec 2 with 1.5 s remaining
				// give 0.25.
				float fadeValue =  m_SrcValue + (m_TotalTime-m_RemainingTime) * (m_DstValue-m_SrcValue) / m_TotalTime;
				Color color2 = new Color(1, 1, 1, fadeValue);
				_SetSpriteBatcherColor(m_Near, color2);
				_SetSpriteBatcherColor(m_NearNext, color2);
				_SetSpriteBatcherColor(m_Medium, color2);
				_SetSpriteBatcherColor(m_MediumNext, color2);
			}
		}
	}
	
	/// <summary>
	/// Does nothing unless a Medium/Near fade is running.
	/// </summary>
	public void BKFinish()
	{
		if(m_bStart)
		{
			Color color2 = new Color(1, 1, 1, m_DstValue);
			_SetSpriteBatcherColor(m_Near, color2);
			_SetSpriteBatcherColor(m_NearNext, color2);
			_SetSpriteBatcherColor(m_Medium, color2);
			_SetSpriteBatcherColor(m_MediumNext, color2);
			m_bStart = false;
		}
	}
}
