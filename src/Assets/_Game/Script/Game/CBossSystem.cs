/*
 * Runs a boss fight: Init loads the boss entry from CGlobal.BossTable and builds the boss
 * character, while the class owns two Fist1 and two Fist2 attack objects plus their warning
 * symbols and tracks HP. While enabled, Update counts down a cooldown, picks a weighted random
 * attack pattern, launches fists through GoFist1/GoFist2, and waits until that pattern's fists go
 * inactive before restarting the cooldown. Update3FPS switches to the second AI mode once HP drops
 * below the angry threshold. OnHit subtracts damage; at zero HP, SetDead fades everything, shakes
 * the camera and slows time. Init with a found entry must run before enabling, because attack
 * picking reads the table SetAIMode builds.
 */
using System;
using UnityEngine;

public class CBossSystem {
	CBossChar m_BossChar;
	string m_sName;
	CBossFist1[] m_Fist1 = new CBossFist1[2];
	CBossFist2[] m_Fist2 = new CBossFist2[2];
	GameObject[] m_Fist1Symbol = new GameObject[2];
	GameObject[] m_Fist2Symbol = new GameObject[2];
	/// <summary>
	/// Starting x for a newly created boss character; it is static, so it is shared by every
	/// instance.
	/// </summary>
	static float m_BossInitPos = 1200f;
	
	float m_Fist1HintTime = 3;
	float m_Fist1StayTime = 3;
	
	float m_Fist2HintTime = 3;
	float m_Fist2MoveSpeed = 600; 
	
	float m_AttackPeriod = 5;
	float m_SecondAttackPeriod = 3;
	/// <summary>
	/// Countdown until pattern 1 launches its second Fist1; it is armed by ApplyAttack.
	/// </summary>
	float m_SecondAttackRemainTime; 
	
	/// <summary>
	/// Cooldown before the next pattern is picked. It is only decremented while no pattern is
	/// running.
	/// </summary>
	float m_AttackRemainTime; 
	System.Random m_RandomNumber = new System.Random();
	
	bool m_bEnable;
	
	/// <summary>
	/// -1 means no pattern is running; 0..4 select a case in ApplyAttack and _IsPatternFinish.
	/// </summary>
	int m_CurrentPattern = -1;
	/// <summary>
	/// Only pattern 1 uses this: 0 until the second fist is launched, then 1.
	/// </summary>
	int m_PatternState;
	
	Boss m_BossEntry;
	/// <summary>
	/// Cumulative weights built by SetAIMode; entry 4 is the total.
	/// </summary>
	int[] m_AttackModeRate;
	int m_HP;
	bool m_bPause;
	bool m_SlowMotinActive;
	/// <summary>
	/// Counted down with Time.deltaTime, which is scaled, so at timeScale 0.25 the value 1 lasts
	/// about four real seconds.
	/// </summary>
	float m_SlowMotionTime;
	
	void SetSlowMotion()
	{
		Time.timeScale = 0.25f;
		m_SlowMotionTime = 1f;
		m_SlowMotinActive = true;
	}
	/// <summary>
	/// Lets callers end slow motion early; it does the same reset SlowMotionUpdate does when the
	/// timer runs out.
	/// </summary>
	public void SlowMotinFinish()
	{
		m_SlowMotionTime = 0;
		Time.timeScale = 1;
		m_SlowMotinActive = false;
	}
	void SlowMotionUpdate()
	{
		if((m_SlowMotinActive == true))
		{
			if((m_SlowMotionTime<=0))
			{
				Time.timeScale = 1;
				m_SlowMotinActive = false;
			}
			else
			{
				m_SlowMotionTime-=Time.deltaTime;
			}
		}
	}
	public CBossFist1[] Fist1
	{
		get{return m_Fist1;}
	}
	public CBossFist2[] Fist2
	{
		get{return m_Fist2;}
	}
	public Boss BossEntry
	{
		get{return m_BossEntry;}
	}
	public bool pause
	{
		get{return m_bPause;}
		set{m_bPause=value;}
	}
	
	public void Init(int Level,int Sublevel)
	{
		// Level 0 reuses boss entry 1.
		if((Level==0))
		{
			CGlobal.BossTable.TryGetValue(1,out m_BossEntry);
		}
		else
		{
			CGlobal.BossTable.TryGetValue(Level,out m_BossEntry);
		}
		if((m_BossEntry!=null))
		{
			m_HP = m_BossEntry.m_MaxHP;
			SetAIMode(0);
			m_sName = m_BossEntry.m_Name;
		}
		// The character is only built from sublevel 7 up, and only once. Below that m_BossChar
		// stays null and the position and tween wrappers do nothing.
		if((Sublevel>=7))
		{
			if((m_BossChar==null))
			{
				m_BossChar = new CBossChar();
				m_BossChar.InitBoss(m_sName);
				m_BossChar.Teleport(m_BossInitPos,m_BossChar.transform.position.y);
			}
		}
	}
	
	public void Teleport(float x,float y)
	{
		if((m_BossChar!=null))
		{
			m_BossChar.Teleport(x,y);
		}
	}
	public void TweenTranslateX(float src,float dst,float sec)
	{
		if((m_BossChar!=null))
		{
			m_BossChar.TweenTranslateX(src,dst,sec);
		}
	}
	public void TweenTranslateY(float src,float dst,float sec)
	{
		if((m_BossChar!=null))
		{
			m_BossChar.TweenTranslateY(src,dst,sec);
		}
	}
	public float GetBossX()
	{
		if((m_BossChar!=null))
		{
			return m_BossChar.transform.position.x;
		}
		UnityEngine.Debug.Log("m_BossChar not exist!");
		return 0;
	}
	public void SetBossX(float posX)
	{
		if((m_BossChar!=null))
		{
			m_BossChar.transform.position = new Vector3(posX,m_BossChar.transform.position.y,m_BossChar.transform.position.z);
		}
		else
		{
			UnityEngine.Debug.Log("m_BossChar not exist!");
		}
	}
	public CBossChar GetBossChar()
	{
		if((m_BossChar!=null))
		{
			return m_BossChar;
		}
		return null;
	}
	
	/// <summary>
	/// Copies the timings for AI mode i (0 normal, 1 angry) and turns the five per-pattern
	/// probabilities into running totals. For example, weights {10,20,0,30,40} become
	/// {10,30,30,60,100}.
	/// </summary>
	void SetAIMode(int i)
	{
		m_Fist1HintTime = m_BossEntry.m_AI[i].m_Fist1HintTime;
		m_Fist1StayTime =    m_BossEntry.m_AI[i].m_Fist1StayTime;
		m_Fist2HintTime = m_BossEntry.m_AI[i].m_Fist2HintTime;
		m_Fist2MoveSpeed = m_BossEntry.m_AI[i].m_Fist2MoveSpeed;
		m_AttackPeriod = m_BossEntry.m_AI[i].m_AttackPeriod;
		m_SecondAttackPeriod = m_BossEntry.m_AI[i].m_SecondAttackPeriod;
		if((m_AttackModeRate==null))
		{
			m_AttackModeRate = new int[5]{0,0,0,0,0};
		}
		int rateSum = 0;
		for(int j=0;(j<5);j++)
		{
			m_AttackModeRate[j] = rateSum+m_BossEntry.m_AI[i].m_AttackModeProbability[j];
			rateSum = m_AttackModeRate[j];
		}
	}
	
	public bool Angry
	{
		get{
			if((m_BossChar!=null))
			{
				return m_BossChar.Angry;
			}
			return false;
		}
	}
	
	public bool Enable
	{
		get{return m_bEnable;}
		set{
			// Enabling resets to no pattern with zero cooldown, so the first attack is picked on
			// the next Update.
			if((m_bEnable!=value))
			{
				m_bEnable = value;
				if(m_bEnable)
				{
					m_CurrentPattern = -1;
					m_AttackRemainTime =0;
				}
			}
		}
	}
	public float HPPercent
	{
		get{
			if((m_BossEntry==null))
			{
				return 0;
			}
			// Example: 250 HP of 1000 gives 0.25.
			return m_HP/(float)m_BossEntry.m_MaxHP;
		}
	}
	public void Destroy()
	{
		if((m_BossChar!=null))
		{
			m_BossChar.Destroy();
			m_BossChar = null;
		}
		if((m_Fist1[0]!=null))
		{
			m_Fist1[0].Destroy();
			m_Fist1[0] = null;
		}
		if((m_Fist1[1]!=null))
		{
			m_Fist1[1].Destroy();
			m_Fist1[1] = null;
		}
		if((m_Fist2[0]!=null))
		{
			m_Fist2[0].Destroy();
			m_Fist2[0] = null;
		}
		if((m_Fist2[1]!=null))
		{
			m_Fist2[1].Destroy();
			m_Fist2[1] = null;
		}
		if((m_Fist1Symbol[0]!=null))
		{
			UnityEngine.Object.Destroy(m_Fist1Symbol[0]);
			m_Fist1Symbol[0] = null;
		}
		if((m_Fist1Symbol[1]!=null))
		{
			UnityEngine.Object.Destroy(m_Fist1Symbol[1]);
			m_Fist1Symbol[1] = null;
		}
		if((m_Fist2Symbol[0]!=null))
		{
			UnityEngine.Object.Destroy(m_Fist2Symbol[0]);
			m_Fist2Symbol[0] = null;
		}
		if((m_Fist2Symbol[1]!=null))
		{
			UnityEngine.Object.Destroy(m_Fist2Symbol[1]);
			m_Fist2Symbol[1] = null;
		}
	}
	
	
	/// <summary>
	/// Clears the fists and refills HP but keeps the entry. Symbol references stay set, but Unity
	/// compares destroyed objects equal to null, so ShowFistSymbol creates fresh ones.
	/// </summary>
	public void Restart()
	{
		pause = false;
		if((m_BossChar!=null))
		{
			m_BossChar.Destroy();
			m_BossChar = null;
		}
		if((m_Fist1[0]!=null))
		{
			m_Fist1[0].Destroy();
			m_Fist1[0] = null;
		}
		if((m_Fist1[1]!=null))
		{
			m_Fist1[1].Destroy();
			m_Fist1[1] = null;
		}
		if((m_Fist2[0]!=null))
		{
			m_Fist2[0].Destroy();
			m_Fist2[0] = null;
		}
		if((m_Fist2[1]!=null))
		{
			m_Fist2[1].Destroy();
			m_Fist2[1] = null;
		}
		if((m_BossEntry!=null))
		{
			m_HP = m_BossEntry.m_MaxHP;
		}
		if((m_Fist1Symbol[0]!=null))
		{
			UnityEngine.Object.Destroy(m_Fist1Symbol[0]);
		}
		if((m_Fist1Symbol[1]!=null))
		{
			UnityEngine.Object.Destroy(m_Fist1Symbol[1]);
		}
		if((m_Fist2Symbol[0]!=null))
		{
			UnityEngine.Object.Destroy(m_Fist2Symbol[0]);
		}
		if((m_Fist2Symbol[1]!=null))
		{
			UnityEngine.Object.Destroy(m_Fist2Symbol[1]);
		}
		// Stops attack selection until a caller enables the boss again.
		Enable=false;
	}
	public void Update()
	{
		if((pause))
		{
			return;
		}
		if((m_BossChar!=null))
		{
			m_BossChar.Update();
		}
		if((m_bEnable==true))
		{
			// Idle: the cooldown runs down, and reaching zero starts a pattern in this same frame.
			if((this.m_CurrentPattern<0))
			{
				m_AttackRemainTime-=Time.deltaTime;
				if((m_AttackRemainTime<=0))
				{
					this.RandomPickAttackMode();
				}
			}
			else
			{
				if((this._IsPatternFinish()))
				{
					// The cooldown restarts only after the whole pattern ends, so the time between
					// attacks is the pattern's duration plus m_AttackPeriod.
					m_CurrentPattern = -1;
					m_AttackRemainTime = m_AttackPeriod;
				}
			}
			// Pattern 1 launches its second Fist1 m_SecondAttackPeriod seconds after the first.
			// State 1 stops it from firing twice and lets _IsPatternFinish complete.
			if((((m_CurrentPattern==1)) && ((m_PatternState==0))))
			{
				m_SecondAttackRemainTime-=Time.deltaTime;
				if((m_SecondAttackRemainTime<=0))
				{
					this.ApplySecondFist1();
					m_PatternState = 1;
				}
			}
		}
		if((m_Fist1[0]!=null))
		{
			m_Fist1[0].Update();
		}
		if((m_Fist1[1]!=null))
		{
			m_Fist1[1].Update();
		}
		if((m_Fist2[0]!=null))
		{
			m_Fist2[0].Update();
		}
		if((m_Fist2[1]!=null))
		{
			m_Fist2[1].Update();
		}
		SlowMotionUpdate();
	}
	/// <summary>
	/// Entering angry mode happens only once: after Angry is set this branch is skipped, so
	/// SetAIMode(1) is applied a single time.
	/// </summary>
	public void Update3FPS()
	{
		if((m_BossChar!=null))
		{
			m_BossChar.Update3FPS();
			if((m_BossChar.Angry==false))
			{
				if((((this.HPPercent<CGlobal.GameInfoTable.BossAngryHPPercent)) && ((m_BossChar.Angry==false))))
				{
					m_BossChar.Angry = true;
					this.SetAIMode(1);
				}
			}
		}
	}
	public void GoFist2(int iOrder,bool bLeft,bool bFirstLine,bool bShowDanger=true)
	{
		if((m_Fist2[iOrder]==null))
		{
			m_Fist2[iOrder] = new CBossFist2();
			m_Fist2[iOrder].Init(m_sName,iOrder,this);
			// Speed is set only when the fist is created, so a later SetAIMode change to
			// m_Fist2MoveSpeed does not reach an existing Fist2.
			m_Fist2[iOrder].MoveSpeed = m_Fist2MoveSpeed;
		}
		// The hint time is reapplied on every launch, so switching to angry mode takes effect on
		// the next attack.
		m_Fist2[iOrder].HintTime = m_Fist2HintTime;
		m_Fist2[iOrder].SetInitType(bLeft,bFirstLine);
		ShowFistSymbol(1,iOrder,bShowDanger);
	}
	/// <summary>
	/// Aims the second Fist1 at the player. The exception is when the player is on the first fist's
	/// line and within two widths of it: then the fist lands one width beside the first fist on the
	/// player's side, or on the other side if its half-width edge would leave the camera bounds.
	/// Example: fistX 500, width 100, player 450 gives 400; if 350 is below the left bound, it
	/// becomes 600. The second fist faces the other way from the first.
	/// </summary>
	void ApplySecondFist1()
	{
		float targetX = CGameStage.Inst.MainPlayer.transform.position.x;
		float width = m_Fist1[0].width;
		float fistX = m_Fist1[0].transform.position.x;
		if((CGameStage.Inst.MainPlayer.AtFirstLine==m_Fist1[0].AtFirstLine))
		{
			if((Mathf.Abs(targetX-fistX)<width+width))
			{
				if((targetX<fistX))
				{
					targetX = fistX-width;
					CGameLevelCamera cam = CGameStage.Inst.GameLevelCamera;
					if((targetX-((int)(width*0.5f))<cam.GetLeftBound()))
					{
						targetX = fistX+width;
					}
				}
				else
				{
					targetX = fistX+width;
					CGameLevelCamera cam = CGameStage.Inst.GameLevelCamera;
					
					if((targetX+((int)(width*0.5f))>cam.GetRightBound()))
					{
						targetX = fistX-width;
					}
				}
				
			}
			GoFist1(1,(m_Fist1[0].FaceRight==false),targetX,CGameStage.Inst.MainPlayer.AtFirstLine);
		}
		else
		{
			GoFist1(1,(m_Fist1[0].FaceRight==false),targetX,CGameStage.Inst.MainPlayer.AtFirstLine);
		}
	}
	/// <summary>
	/// Creates fist slot iOrder on first use, then reapplies the timings, placement and warning
	/// symbol on every call.
	/// </summary>
	public void GoFist1(int iOrder,bool bFaceRight,float x,bool bFirstLine,bool bShowDanger=true)
	{
		if((m_Fist1[iOrder]==null))
		{
			m_Fist1[iOrder] = new CBossFist1(this);
			m_Fist1[iOrder].Init(m_sName,iOrder);
		}
		m_Fist1[iOrder].HintTime = m_Fist1HintTime;
		m_Fist1[iOrder].StayTime = m_Fist1StayTime;
		m_Fist1[iOrder].SetInitType(bFaceRight,x,bFirstLine);
		ShowFistSymbol(0,iOrder,bShowDanger);
	}
	void RandomPickAttackMode()
	{
		// Returns 1..total. The first running total that is at least the roll wins, so a pattern
		// with zero weight is never chosen. Example: with {10,30,30,60,100}, a roll of 45 picks
		// index 3. If every weight is 0, the roll is 1, nothing matches, and index ends at 5. No
		// case handles 5, so _IsPatternFinish ends it on the next Update.
		int iRand = m_RandomNumber.Next(1,(m_AttackModeRate[4]+1));
		int index=0;
		for( ; ((index<5)); index++ )
		{
			if((iRand<=m_AttackModeRate[index]))
			{
				break;
			}
		}
		ApplyAttack(index);
	}
	void ApplyAttack(int pattern)
	{
		m_CurrentPattern = pattern;
		m_PatternState = 0;
		switch(pattern)
		{
			case 0:
				{
					// A roll of 1..50 out of 100 gives the side with even odds.
					int iBelow50 = m_RandomNumber.Next(1,101);
					bool bLeft = iBelow50<=50;
					float x = CGameStage.Inst.MainPlayer.transform.position.x;
					GoFist1(0,bLeft,x,CGameStage.Inst.MainPlayer.AtFirstLine);
					m_SecondAttackRemainTime = m_SecondAttackPeriod;
				}
				break;
			// Launches the same first fist as case 0. The difference is the follow-up that Update
			// drives through m_PatternState.
			case 1:
				{
					int iBelow50 = m_RandomNumber.Next(1,101);
					bool bLeft = iBelow50<=50;
					float x = CGameStage.Inst.MainPlayer.transform.position.x;
					GoFist1(0,bLeft,x,CGameStage.Inst.MainPlayer.AtFirstLine);
					m_SecondAttackRemainTime = m_SecondAttackPeriod;
				}
				break;
			case 2:
				{
					bool bFirst = CGameStage.Inst.MainPlayer.AtFirstLine;
					int iBelow50 = m_RandomNumber.Next(1,101);
					bool bLeft = iBelow50<=50;
					GoFist2(0,bLeft,bFirst);
				}
				break;
			case 3:
				{
					// Two Fist2 from opposite sides on opposite lines; the roll decides which side
					// takes the first line.
					int iBelow50 = m_RandomNumber.Next(1,101);
					if((iBelow50<=50))
					{
						GoFist2(0,true,false);
						GoFist2(1,false,true);
					}
					else
					{
						GoFist2(0,true,true);
						GoFist2(1,false,false);
					}
				}
				break;
			case 4:
				{
					int iBelow50 = m_RandomNumber.Next(1,101);
					bool bLeft = iBelow50<=50;
					int iFirstBelow50 = m_RandomNumber.Next(1,101);
					// The Fist1 lands at the player's x on a random line, and a Fist2 sweeps the
					// other line from the opposite side.
					bool bFirst = iFirstBelow50<=50?CGameStage.Inst.MainPlayer.AtFirstLine:!CGameStage.Inst.MainPlayer.AtFirstLine;
					float x = CGameStage.Inst.MainPlayer.transform.position.x;
					GoFist1(0,bLeft,x,bFirst);
					GoFist2(0,!bLeft,!bFirst);
				}
				break;
		}
	}
	bool _IsPatternFinish()
	{
		switch(m_CurrentPattern)
		{
			case 0:
				{
					if((m_Fist1[0].Active==false))
					{
						return true;
					}
				}
				break;
			case 1:
				{
					if((((m_PatternState==1)) && (m_Fist1[1].Active==false)))
					{
						return true;
					}
				}
				break;
			case 2:
				{
					if((m_Fist2[0].Active==false))
					{
						return true;
					}
				}
				break;
			// Only fist 0 is checked, so the pattern can end while fist 1 is still moving.
			case 3:
				{
					if((m_Fist2[0].Active==false))
					{
						return true;
					}
				}
				break;
			case 4:
				{
					if((((m_Fist1[0].Active==false)) && (m_Fist2[0].Active==false)))
					{
						return true;
					}
				}
				break;
			default:
				return true;
		}
		return false;
	}

	
	public void OnDrawGizmos()
	{
		if((m_Fist1[0]!=null))
		{
			m_Fist1[0].OnDrawGizmos();
		}
		if((m_Fist1[1]!=null))
		{
			m_Fist1[1].OnDrawGizmos();
		}
		if((m_Fist2[0]!=null))
		{
			m_Fist2[0].OnDrawGizmos();
		}
		if((m_Fist2[1]!=null))
		{
			m_Fist2[1].OnDrawGizmos();
		}
	}
	bool IsDead()
	{
		return m_HP<=0;
	}
	/// <summary>
	/// Fades the boss and every active fist out over the same 3 seconds and hides any visible
	/// warning symbols. Disabling stops new patterns.
	/// </summary>
	public void SetDead()
	{
		m_HP = 0;
		
		m_BossChar.PlayAnimation("bossdead");
		CGameApp.App.PlaySound(CGlobal.GameInfoTable.BossDeadSound);
		const float fallTime = 3.0f;
		m_BossChar.TweenAlpha(1.0f,0.0f,fallTime);
		Enable = false;
		if((((m_Fist1[0]!=null)) && (m_Fist1[0].Active==true)))
		{
			m_Fist1[0].Active = false;
			m_Fist1[0].TweenAlpha(1.0f,0,fallTime);
		}
		if((((m_Fist1[1]!=null)) && (m_Fist1[1].Active==true)))
		{
			m_Fist1[1].Active = false;
			m_Fist1[1].TweenAlpha(1.0f,0,fallTime);
		}
		if((((m_Fist2[0]!=null)) && (m_Fist2[0].Active==true)))
		{
			m_Fist2[0].Active = false;
			m_Fist2[0].TweenAlpha(1.0f,0,fallTime);
		}
		if((((m_Fist2[1]!=null)) && (m_Fist2[1].Active==true)))
		{
			m_Fist2[1].Active = false;
			m_Fist2[1].TweenAlpha(1.0f,0,fallTime);
		}
		if((((m_Fist1Symbol[0]!=null)) && (m_Fist1Symbol[0].active==true)))
		{
			m_Fist1Symbol[0].SetActiveRecursively(false);
		}
		if((((m_Fist1Symbol[1]!=null)) && (m_Fist1Symbol[1].active==true)))
		{
			m_Fist1Symbol[1].SetActiveRecursively(false);
		}
		if((((m_Fist2Symbol[0]!=null)) && (m_Fist2Symbol[0].active==true)))
		{
			m_Fist2Symbol[0].SetActiveRecursively(false);
		}
		if((((m_Fist2Symbol[1]!=null)) && (m_Fist2Symbol[1].active==true)))
		{
			m_Fist2Symbol[1].SetActiveRecursively(false);
		}
		float duration = 5;
		CGameStage.Inst.GameLevelCamera.Shake(duration);
		SetSlowMotion();
	}
	public int OnHit(CDamageUnit unit)
	{
		// Hits after death return 0, so OnBossBonus runs only on the killing hit.
		if((this.IsDead()))
		{
			return 0;
		}
		int damage = CFight.NormalDamageCount(unit.Damage,m_BossEntry.m_Defense,m_BossEntry.m_MaxHP,CGameStage.Inst.gamelevel.m_LevelID,CGameStage.Inst.gamelevel.m_SubLevelID,unit.DamageOwnerType,CFight.eFightObjType.BOSS,CFight.eAttackType.ATKTYPE_ATK1,unit.HitNum,unit.DamageIncreaseRate,0);
		m_HP-=damage;
		if((m_HP<=0))
		{
			SetDead();
			CGameStage.Inst.OnBossBonus();
		}
		else
		{
			// Flashes the boss and its fists between blue and white to show the hit.
			TweenColor(new Vector3(0,0,1),new Vector3(1,1,1),0.1f,0.8f);
		}
		return damage;
	}
	public void TweenColor(Vector3 color1,Vector3 color2,float changeperiod,float sec)
	{
		if((m_BossChar!=null))
		{
			m_BossChar.TweenColor(color1,color2,changeperiod,sec);
		}
		if((m_Fist1[0]!=null))
		{
			m_Fist1[0].TweenColor(color1,color2,changeperiod,sec);
		}
		if((m_Fist1[1]!=null))
		{
			m_Fist1[1].TweenColor(color1,color2,changeperiod,sec);
		}
		if((m_Fist2[0]!=null))
		{
			m_Fist2[0].TweenColor(color1,color2,changeperiod,sec);
		}
		if((m_Fist2[1]!=null))
		{
			m_Fist2[1].TweenColor(color1,color2,changeperiod,sec);
		}
	}
	/// <summary>
	/// Builds a horizontal hit range from the skill. Facing right with x 100, FlyItemX 20 and range
	/// 50 gives 120..170; facing left gives 30..80. With CountDirByCenter, the push direction
	/// points from the range's center toward the player instead of following the facing.
	/// </summary>
	public void _CountAttack(int i,bool bFaceRight,float x,bool atfirstline,bool CountDirByCenter)
	{
		SkillUnit skill = BossEntry.m_Skill[i];
		int skilltype = skill.SkillType;
		if((skilltype==(int)SkillUnit.eSkillType.NORMAL))
		{
			float range = skill.m_Range;
			float scaner_left;
			float scaner_right;
			if((bFaceRight))
			{
				scaner_left = x+skill.FlyItemX;
				scaner_right = x+range+skill.FlyItemX;
			}
			else
			{
				scaner_right = x-skill.FlyItemX;
				scaner_left = x-range-skill.FlyItemX;
			}
			float AtkCenter_x = (scaner_left+scaner_right)*0.5f;
			float player_x = CGameStage.Inst.MainPlayer.transform.position.x;
			float BossDir = bFaceRight?1:-1;
			if((CountDirByCenter))
			{
				BossDir = (AtkCenter_x<player_x)?1:-1;
			}
			CMonster.ExecuteAttackCount(atfirstline,skill,scaner_left,scaner_right,BossDir,0,false);
		}
	}
	/// <summary>
	/// Hides the warning symbol once fist `order` of the given type (0 Fist1, else Fist2) strikes.
	/// </summary>
	public void OnAttack(int type,int order)
	{
		GameObject fist = null;
		if((type==0))
		{
			fist = m_Fist1Symbol[order];
		}
		else
		{
			fist = m_Fist2Symbol[order];
		}
		if((fist!=null))
		{
			fist.SetActiveRecursively(false);
		}
	}
	/// <summary>
	/// Shows or hides the warning for fist `order`; type 0 is Fist1, anything else is Fist2.
	/// Showing creates the symbol on first use from the Boss/fistsymbol resource.
	/// </summary>
	void ShowFistSymbol(int type,int order,bool bShow)
	{
		GameObject fistSymbol = null;
		if(bShow)
		{
			if((type==0))
			{
				if((m_Fist1Symbol[order]==null))
				{
					m_Fist1Symbol[order] = UnityEngine.Object.Instantiate((UnityEngine.Resources.Load("Boss/fistsymbol"))) as GameObject;
					m_Fist1Symbol[order].name = "fistsymbol";
				}
				fistSymbol = m_Fist1Symbol[order];
				fistSymbol.SetActiveRecursively(true);
				Vector3 fist_pos = m_Fist1[order].transform.position;
				// Moves the symbol by the difference so it sits 80 units above the fist.
				fistSymbol.transform.Translate(fist_pos.x-fistSymbol.transform.position.x,(fist_pos.y+80)-fistSymbol.transform.position.y,fist_pos.z-fistSymbol.transform.position.z);
			}
			else
			{
				if((m_Fist2Symbol[order]==null))
				{
					m_Fist2Symbol[order] = UnityEngine.Object.Instantiate((UnityEngine.Resources.Load("Boss/fistsymbol"))) as GameObject;
					m_Fist2Symbol[order].name = "fistsymbol";
					// The symbol is parented under the fist at creation, which the GameObject.Find
					// path below depends on.
					m_Fist2Symbol[order].transform.parent = m_Fist2[order].transform;
				}
				fistSymbol = m_Fist2Symbol[order];
				fistSymbol.SetActiveRecursively(true);
				Vector3 fist_pos = m_Fist2[order].transform.position;
				float shiftY = fist_pos.y-fistSymbol.transform.position.y+60;
				float shiftX=0;
				float angleX=0;
				float angleY=0;
				float offset = 68;
				float angleZ = 0;
				// The warning sits 60 units up and half the fist width plus 68 units past the fist
				// on its leading side. Its arrow is rotated 90 degrees for a fist coming from the
				// left and 270 for one from the right.
				if((m_Fist2[order].FromLeft))
				{
					shiftX = fist_pos.x-fistSymbol.transform.position.x+(m_Fist2[order].width*0.5f)+offset;
					angleZ = 90;
				}
				else
				{
					shiftX = fist_pos.x-fistSymbol.transform.position.x-(m_Fist2[order].width*0.5f)-offset;
					angleZ = 270;
				}
				GameObject rotatebase = GameObject.Find(m_Fist2[order].name+"/fistsymbol/arrowbase/rotatebase");
				Vector3 eular = new Vector3(angleX,angleY,angleZ);
				rotatebase.transform.localEulerAngles=eular;
				fistSymbol.transform.Translate(shiftX,shiftY,fist_pos.z-fistSymbol.transform.position.z);
				
				// Keeps the symbol attached so it travels with the moving fist.
				fistSymbol.transform.parent = m_Fist2[order].transform;
			}
		}
		else
		{
			if((type==0))
			{
				fistSymbol = m_Fist1Symbol[order];
			}
			else
			{
				fistSymbol = m_Fist2Symbol[order];
			}
			if((fistSymbol))
			{
				fistSymbol.SetActiveRecursively(false);
			}
		}
	}
}
