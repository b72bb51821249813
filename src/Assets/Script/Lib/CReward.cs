/*
 * Builds and animates one dropped pickup. The first Init or InitSpray call creates a GameObject
 * with a tk2dAnimatedSprite and an ItemComponent, and loads the shared item animation. Each call
 * then places the sprite at a world position whose depth and scale depend on which of the two
 * lines it belongs to, and plays the clip that matches the reward type. PlayDropAnimation or
 * PlayDropAnimationSpray then start a horizontal tween and a vertical drop tween on the sprite's
 * transform. The owner must call Update every frame to move them. Destroy removes the GameObject,
 * and Type and AtFirstLine report what the last Init recorded.
 */
using UnityEngine;

public class CReward  
{
	/// <summary>
	/// Money to Diamond take 0 to 6 and Num is 7, so CollectionItem1 to CollectSprayRandom are 8 to
	/// 12. Init and InitSpray have a clip only for Money to Diamond and CollectionItem1 to 3. Num,
	/// CollectionItemMax and CollectSprayRandom fall to their default branch.
	/// </summary>
	public enum eReward
	{
		Money,
		MoreMoney,
		HP,
		Ammo,
		AddTime,
		SpAttackCount,
		Diamond,
		Num,
		CollectionItem1 = Num + 1,
		CollectionItem2 = Num + 2,
		CollectionItem3 = Num + 3,
		CollectionItemMax = Num + 4,
		CollectSprayRandom = Num + 5,
	}
	
	protected tk2dAnimatedSprite m_Data;

	protected GameObject m_GameObject;

	private eReward			m_Type;	
	private CTweenTranslateX m_TweenTranslateX;
	
	// 掉落參數
	private CTweenDropY m_TweenDropY;
	private bool m_bFirstLine;
	// 掉落參數 關卡2.5以後才要做大魚散落時間差
	private float m_DropDistance = 50;
	// 掉落時間
	private float m_DropTime = 0.5f;
	/// <summary>
	/// Second argument to CTweenDropY.Init in both drop animations. m_DropDistance and m_DropTime
	/// are read only by PlayDropAnimation.
	/// </summary>
	private float m_DropG = -2000;


	public CReward()
	{
		
	}

    public bool AtFirstLine
    {
        get
        {
            return m_bFirstLine;
        }
    }

	public eReward Type
	{
		get
		{
			return m_Type;
		}
	}

	//x,y為世界座標位置
	private int _Create(string sFullpath, string sName, float x, float y, bool bFirstLine)
	{


		//2013.5.27 獎勵容器第一行與第二行有差異
		if(m_GameObject==null){
		
			// The object and its components are made only once. Later calls reuse them, reload the
			// animation and move the sprite.
			m_GameObject = new GameObject(sName);
			m_Data = m_GameObject.AddComponent<tk2dAnimatedSprite>();
			
			m_GameObject.AddComponent<ItemComponent>();
			
		}


		string sPathname = (sFullpath + "/SpriteAnimation_" + sName );
		
		// Loads Item/SpriteAnimation_i_001 from Resources. If the load fails, the method returns
		// -1 before anything is positioned.
		m_Data.anim = (tk2dSpriteAnimation)Resources.Load(sPathname , typeof(tk2dSpriteAnimation));
		if(m_Data.anim == null) return -1;
		
		// The sprite collection is taken from the first frame of the first clip, so the asset
		// needs at least one clip with one frame.
		m_Data.collection = m_Data.anim.clips[0].frames[0].spriteCollection;
		m_Data.Build();
		
		float z = (bFirstLine == true)?  CGlobal.m_DropItemZ : (CGlobal.m_DropItemZ + CGlobal.m_SecondLineOffset);
		// Translate moves by the gap between the target and the current position, so the sprite
		// lands exactly at (x, y, z) wherever it was before.
		m_Data.transform.Translate(
			x - m_Data.transform.position.x,
			y - m_Data.transform.position.y,
			z - m_Data.transform.position.z);
		
		//2013.5.28 第二行小一點 否則大片的魚會把畫面塞爆
		if (bFirstLine==false)
		{
			m_Data.transform.localScale=new Vector3(CGlobal.Line2ScaleValue,CGlobal.Line2ScaleValue,1);
		}

		return 0;
	}
		
	//x,y為世界座標位置 此函式不可換行，會影響子彈碰撞判斷結果
	public int Init(eReward rewardtype, float x, bool bFirstLine)
	{
		
		string sFName = "i_001";
		string sPathName = "Item";

		float fOffset = 9;

		// y is not passed in. It is the line height from CScene less 9; for example LineHeight1 of
		// 45 plus CGlobal.m_Offset becomes 36 plus that offset.
		float y = (bFirstLine == true) ? CScene.LineHeight1 : CScene.LineHeight2;
		y -= fOffset;
		int iRet = _Create(sPathName, sFName, x, y, bFirstLine);
		switch(rewardtype)
		{
		case eReward.Money:
			m_Data.Play("money");
			break;
		case eReward.MoreMoney:
			m_Data.Play("money");
			break;
		case eReward.HP:
			m_Data.Play("hp");
			break;
		case eReward.Ammo:
			m_Data.Play("ammo0");
			break;
		case eReward.AddTime:
			m_Data.Play("time");
			break;
		case eReward.SpAttackCount:
			m_Data.Play("spattack");
			break;
			//2013.8.26 希望有掉寶石，用來教育小孩。
		case eReward.Diamond:
			m_Data.Play("diamond");
			break;
		case eReward.CollectionItem1:
			m_Data.Play("ring");
			break;
		case eReward.CollectionItem2:
			m_Data.Play("necklace");
			break;
		case eReward.CollectionItem3:
			m_Data.Play("shoes");
			break;
		default:
			m_Data.Play("money");
			// Unmapped types still show the money clip, so the setting error shows only in the
			// log.
			Debug.LogError(string.Format("Reward Type:({0}) setting error!", rewardtype.ToString()));
			break;
		}
		
		m_Type = rewardtype;

		m_bFirstLine = bFirstLine;
		// Returns 0, or the -1 from _Create when the animation asset did not load.
		return iRet;
	}

	//x,y為世界座標位置 此函式不可換行，會影響子彈碰撞判斷結果
	public int InitSpray(eReward rewardtype, float x, float y,bool bFirstLine)
	{
		
		// Works like Init, except the caller gives y directly instead of taking it from a line
		// height.
		string sFName = "i_001";
		string sPathName = "Item";

		int iRet = _Create(sPathName, sFName, x, y, bFirstLine);
		switch(rewardtype)
		{
		case eReward.Money:
			m_Data.Play("money");
			break;
		case eReward.MoreMoney:
			m_Data.Play("money");
			break;
		case eReward.HP:
			m_Data.Play("hp");
			break;
		case eReward.Ammo:
			m_Data.Play("ammo0");
			break;
		case eReward.AddTime:
			m_Data.Play("time");
			break;
		case eReward.SpAttackCount:
			m_Data.Play("spattack");
			break;
			//2013.8.26 希望有掉寶石，用來教育小孩。
		case eReward.Diamond:
			m_Data.Play("diamond");
			break;
		case eReward.CollectionItem1:
			m_Data.Play("ring");
			break;
		case eReward.CollectionItem2:
			m_Data.Play("necklace");
			break;
		case eReward.CollectionItem3:
			m_Data.Play("shoes");
			break;
		default:
			m_Data.Play("money");
			Debug.LogError(string.Format("Reward Type:({0}) setting error!", rewardtype.ToString()));
			break;
		}
		
		m_Type = rewardtype;

		m_bFirstLine = bFirstLine;

		return iRet;
	}


	public void Destroy()
	{
		GameObject.Destroy(m_GameObject);
		// With m_GameObject null again, the next Init builds a new object.
		m_GameObject = null;
		m_Data = null;
	}


	public GameObject gameobject
	{
		get
		{
			return m_GameObject;
		}
	}

	// 本方法時間單位為sec
	public void TweenTranslateX(float src, float dst, float sec)
	{	
		if(m_TweenTranslateX==null)
		{
			// Created on first use and bound to the sprite's transform, so Init must have run
			// before any tween method.
			m_TweenTranslateX = new CTweenTranslateX(m_Data.transform);
		}
		
		m_TweenTranslateX.Init(src, dst, sec);
	}

	// 掉落動畫
	public void PlayDropAnimation(float direction)
	{
		// Both tweens are created on first use. The target x is the current x plus 50 times
		// direction. If that falls outside 0..LevelDistance, the item instead slides 20 units
		// inward from the crossed edge over 1 second. For example, x 30 with direction -1 aims at
		// -20 and becomes a tween from 0 to 20.
		if(m_TweenTranslateX==null)
		{
			m_TweenTranslateX = new CTweenTranslateX(m_Data.transform);
		}

		if(m_TweenDropY==null)
		{
			m_TweenDropY = new CTweenDropY(m_Data.transform);
		}

		// 判斷是否超出左邊界跟右邊界
		if(m_Data.transform.position.x + (m_DropDistance * direction)< 0)
			m_TweenTranslateX.Init(0, 20, 1.0f);
		else if(m_Data.transform.position.x + (m_DropDistance * direction) > CGameStage.Inst.Scene.LevelDistance)
			m_TweenTranslateX.Init(CGameStage.Inst.Scene.LevelDistance  , CGameStage.Inst.Scene.LevelDistance- 20, 1.0f);
		else
			m_TweenTranslateX.Init(m_Data.transform.position.x, m_Data.transform.position.x + m_DropDistance * direction, m_DropTime);

		// Starts from the current y with the class's gravity value and drop time. It runs
		// alongside the horizontal tween, and Update advances both.
		m_TweenDropY.Init(m_Data.transform.position.y, m_DropG, m_DropTime);
	}

	// 散落動畫
	public void PlayDropAnimationSpray(float direction, float startY,bool line,float dropTime)
	{
		if(m_TweenTranslateX==null)
		{
			m_TweenTranslateX = new CTweenTranslateX(m_Data.transform);
		}
		
		if(m_TweenDropY==null)
		{
			m_TweenDropY = new CTweenDropY(m_Data.transform);
		}

		// Next(-250, 250) gives a signed distance, so the item can land on either side. The edge
		// handling matches PlayDropAnimation, but the in-range slide always lasts 1 second.
		float DropDistance = CGameStage.Inst.m_RandomNumber.Next(-250, 250);// 掉落距離為隨機
		
		// 判斷是否超出左邊界跟右邊界
		if(m_Data.transform.position.x + (DropDistance * direction)< 0)
			m_TweenTranslateX.Init(0, 20, 1.0f);
		else if(m_Data.transform.position.x + (DropDistance * direction) > CGameStage.Inst.Scene.LevelDistance)
			m_TweenTranslateX.Init(CGameStage.Inst.Scene.LevelDistance  , CGameStage.Inst.Scene.LevelDistance- 20, 1.0f);
		else
			m_TweenTranslateX.Init(m_Data.transform.position.x, m_Data.transform.position.x + DropDistance * direction, 1.0f);

		//2013/5/7 屬以初速度自由落體
		//2013.5.27 第二行飄揚減低初速
		if (line==true)
		{
			// The vertical tween gets fixed values: 66 and 0.2 for the first line, 122 and 0.12
			// for the second, plus the caller's dropTime.
			m_TweenDropY.Init(66f, m_DropG, dropTime, 0.2f);
		}
		else
		{
			m_TweenDropY.Init(122f, m_DropG, dropTime, 0.12f);

		}
	}


	public void Update()
	{
		// Must run every frame from the owner. Tweens that were never started are skipped.
		if(m_TweenTranslateX!=null)
		{	
			m_TweenTranslateX.Update();
		}

		if(m_TweenDropY!=null)
		{
			m_TweenDropY.Update();
		}
	}

}
