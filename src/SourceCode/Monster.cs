/*
 * Runs an enemy mob on top of CCharacter. InitMonster must run first: it binds the type's table
 * record into m_Attr, picks an AI component and loads the sprite, and most other members read
 * m_Attr. Each frame, Update runs the AI only while the mob is alive and not frozen, counts down
 * the freeze, then steps the knockback state machine in BounceUpdate. OnHit turns a CDamageUnit
 * into HP loss, effects and a hurt, freeze or death reaction, and may start a knockback. Attacks
 * begin in Attack1 but deal damage only when the animation's "atk" event reaches Attack1Count,
 * which hits a span through the static ExecuteAttackCount or launches fly items.
 */
using UnityEngine;
using System.Collections.Generic;

/// <summary>
/// Monster: 所有杂兵基本行为
/// 进出屏幕逻辑
/// 攻击角色行为
/// 特殊技巧
/// </summary>
public class CMonster : CCharacter {
	public enum eSpawnType {
		SPAWN_RIGHT = 0,
		SPAWN_LEFT,
        SPAWN_UP,
	}

    /// <summary>
    /// Stored as an int in m_BounceActive; DISABLE (0) means no knockback is running, and NORMAL or
    /// HITWALL selects the branch BounceUpdate takes in state 0.
    /// </summary>
    public enum eBounceType
    {
        DISABLE = 0,
        NORMAL,
        HITWALL,
    }

    /// <summary>
    /// Compared with the table's m_Type in InitMonster; a TBOX mob gets no AI component.
    /// </summary>
    public enum eMobType
    {
        NORMAL = 0,
        TBOX,   // QTE道具
    }

	/// <summary>
	/// Counts consecutive Update1Sec ticks spent outside the screen; it drops back to 0 on any tick
	/// inside the screen.
	/// </summary>
	private float m_OutScreenTime= 0;
	
	/// <summary>
	/// Stays null for TBOX mobs and for AI types outside the ranges InitMonster handles, so every
	/// use checks for null.
	/// </summary>
	private CMonsterAI m_AI;

    /// <summary>
    /// Nonzero while a knockback runs and holds the eBounceType as an int; PlayBounceAnimation
    /// ignores new requests until this returns to 0.
    /// </summary>
    private int     m_BounceActive = 0;
    /// <summary>
    /// Step of the BounceUpdate state machine: 0 start, 1 NORMAL push in progress, 2 start rebound,
    /// 3 wait for rebound to end.
    /// </summary>
    private float   m_BounceState = 0;
    /// <summary>
    /// Distance of the final rebound away from the stop point, never below 5.
    /// </summary>
    private float   m_BounceIntensity = 0;
    /// <summary>
    /// Requested knockback distance in state 0; in states 1 and 2 it is reused as a flag, where 1
    /// means play the rebound and 0 means skip it.
    /// </summary>
    private float   m_BackDistance = 0;
    /// <summary>
    /// +1 for rightward knockback, -1 for leftward; any other value makes the distance helpers
    /// return a fixed 10.
    /// </summary>
    private float   m_Direction = 0;
    /// <summary>
    /// Tween duration for the full initial distance; HITWALL scales it by the fraction of m_D0
    /// still left.
    /// </summary>
    private float   m_V0 = 0;
    private float   m_D0 = 0;
    /// <summary>
    /// World x the NORMAL knockback tweens toward.
    /// </summary>
    private float   m_knockBackPoint = 0;
    /// <summary>
    /// X where the knockback must stop: the camera bound in the travel direction, or the edge of a
    /// monster blocking the way.
    /// </summary>
    private float   m_BounceEndTarget = 0;
    /// <summary>
    /// Distance still left to m_BounceEndTarget, recomputed every frame; below 10 counts as
    /// touching the wall.
    /// </summary>
    private float   m_BoundDis = 10;    // 因为地图边界而碰撞
    private bool    m_CollisionFirstCheck = false;
    private float   m_BounceTime = 0;
    /// <summary>
    /// Seconds accumulated by states 1 and 3. It is cleared only by BounceReset, so time counted in
    /// state 1 carries into state 3.
    /// </summary>
    private float   m_Count = 0;
    
    private CMobFightAttr   m_Attr;
    /// <summary>
    /// Update1Sec ticks counted after death; the mob is despawned once this exceeds 3.
    /// </summary>
    private int             m_WaitDespawnCount = 0;

    private CMonsterSystem  m_MonsterSystem;

    /// <summary>
    /// Seconds of freeze left; while above 0 the AI is skipped and the sprite stays paused.
    /// </summary>
    private float m_FreezeEffectTime = 0;
    /// <summary>
    /// Handle of the freeze effect, -1 when none has been created; it is passed back to PlaySfx and
    /// DelSfx.
    /// </summary>
    private int   m_FreezeEffectSfxID = -1;

    private bool    m_AutoDespawn = true;

	///////////////////// get set /////////////////////////
	public float OutScreenTime
	{
		get{ return m_OutScreenTime; }
	}
	
	public CMobFightAttr FightAttr {
		get{ return m_Attr;}
	}

    public bool DisableAI
    {
        // Reports true when there is no AI, so a TBOX mob reads as disabled; the setter does
        // nothing without an AI.
        get { if (m_AI == null) { return true; } return m_AI.Disable; }
        set { if (m_AI != null) { m_AI.Disable = value; } }
    }

    public bool AutoDespawn
    {
        get { return m_AutoDespawn; }
        set { m_AutoDespawn = value; }
    }
	///////////////////// function /////////////////////////
    public override void Destroy()
    {
        base.Destroy();
        // Clears knockback state after the base teardown.
        BounceReset();
    }

	// Use this for initialization
	void Start () {
		// Adds CMonsterBehavior, whose Start and Update are empty.
		m_GameObject.AddComponent<CMonsterBehavior>();
	}

    /// <summary>
    /// Ends any knockback by zeroing m_BounceActive. m_BounceEndTarget and m_BounceIntensity are
    /// left alone; PlayBounceAnimation recomputes the intensity and resets the end target when the
    /// direction is ±1.
    /// </summary>
    private void BounceReset()
    {
        m_BounceActive = 0;
        m_BoundDis = 10;
        m_BounceState = 0;
        m_Direction = 0;
        m_BackDistance = 0;
        m_V0 = 0;
        m_D0 = 0;
        m_knockBackPoint = 0;
        m_CollisionFirstCheck = false;
        m_BounceTime = 0;
        m_Count = 0;
    }

    /// <summary>
    /// Starts a knockback only if none is running. It takes the camera bound in the travel
    /// direction as the stop point and derives duration and rebound from the distance to it.
    /// Example: x=100, right bound 420, direction 1 gives m_D0=320, m_V0=0.15*2=0.3 s and intensity
    /// 35*320/130≈86.2.
    /// </summary>
    public void PlayBounceAnimation(eBounceType type, float direction, float backdistance)
    {
        // A knockback requested during another one is dropped, not queued.
        if (m_BounceActive != 0)
            return;
        BounceReset();
        m_BounceActive = (int)type;   
        m_Direction = direction;
        if (m_Direction == 1)
        {
            m_BounceEndTarget = CGameStage.Inst.GameLevelCamera.GetRightBound();
        }
        else if (m_Direction == -1)
        {
            m_BounceEndTarget = CGameStage.Inst.GameLevelCamera.GetLeftBound();
        }

        m_BackDistance = backdistance;
        
        m_CollisionFirstCheck = false;

        // m_D0 keeps the starting distance so later HITWALL tweens can shorten their duration in
        // proportion.
        m_D0 = m_BoundDis = GetBounceDis();
        // 0.15 seconds per 160 units of distance to the bound.
        m_V0 = 0.15f * (m_BoundDis / 160);
        SetBounceIntensity(m_BoundDis);

    }

    private void SetBounceIntensity(float boundDis)
    {
        // Example: a distance of 130 gives 35; a distance of 13 gives 3.5, which is raised to 5,
        // as is any negative distance.
        m_BounceIntensity = 35 * (boundDis / 130);  // 消失在画面中所弹距离 / 1/4屏幕 * 屏幕距离
        if (m_BounceIntensity < 5)
        {
            m_BounceIntensity = 5;
        }
    }

    /// <summary>
    /// Distance from the current x to the camera bound in the travel direction; it turns negative
    /// once the mob is past the bound.
    /// </summary>
    private float GetBounceDis()
    {
        if (m_Direction == 1)
        {
            return CGameStage.Inst.GameLevelCamera.GetRightBound() - transform.position.x;
        }
        else if (m_Direction == -1)
        {
            return transform.position.x - CGameStage.Inst.GameLevelCamera.GetLeftBound();
        }
        return 10;
    }

    /// <summary>
    /// Like GetBounceDis, but measured to m_BounceEndTarget, which may be a blocking monster's edge
    /// instead of the screen bound.
    /// </summary>
    private float GetBlockBounceDis()
    {
        if (m_Direction == 1)
        {
            return m_BounceEndTarget - transform.position.x;
        }
        else if (m_Direction == -1)
        {
            return transform.position.x - m_BounceEndTarget;
        }
        return 10;
    }

    /// <summary>
    /// Called every frame from Update. It first refreshes the stop point against other monsters,
    /// then advances the state machine: state 0 starts the push, 1 waits for a NORMAL push to land
    /// or time out, 2 starts the rebound, and 3 waits for it before resetting.
    /// </summary>
    private void BounceUpdate()
    {
        if (m_BounceActive > 0)
        {
            bool bFaceRight = true;
            bool ret;
            // Stays 0 when m_Direction is not ±1.
            float ScreenTarget = 0;
            if (m_Direction == 1)
            {
                bFaceRight = true;
                ScreenTarget = CGameStage.Inst.GameLevelCamera.GetRightBound();
            }
            else if (m_Direction == -1)
            {
                bFaceRight = false;
                ScreenTarget = CGameStage.Inst.GameLevelCamera.GetLeftBound();
            }

            // On the first frame the test runs against the stored camera bound; if a monster is in
            // the way, the end target moves to that monster's edge and the rebound strength is
            // recomputed from the shorter distance. Later frames retest from the camera bound and
            // overwrite the end target only when a block is found.
            if (!m_CollisionFirstCheck)
            {
                ret = CountCollision(bFaceRight, transform.position.x, ref m_BounceEndTarget);
                if (ret)
                    SetBounceIntensity(GetBlockBounceDis());
                m_CollisionFirstCheck = true;
            }
            else
            {
                ret = CountCollision(bFaceRight, transform.position.x, ref ScreenTarget);
                if (ret)
                    m_BounceEndTarget = ScreenTarget;
            }
            
            if (ret)
                m_BoundDis = GetBlockBounceDis();
            else
                m_BoundDis = GetBounceDis();
            // A negative distance means the mob already passed its stop point, so the knockback
            // ends at once with no rebound.
            if (m_BoundDis < 0)
            {
                BounceReset();
                return;
            }
            if (m_BounceState == 0)
            {
                if (m_BounceActive == (int)eBounceType.NORMAL)
                {
                    // NORMAL pushes by the requested distance over a fixed 0.3 s.
                    m_knockBackPoint = transform.position.x + m_Direction * m_BackDistance;
                    TweenTranslateX(transform.position.x, m_knockBackPoint, 0.3f);
                    m_BounceState = 1;
                }
                else if (m_BounceActive == (int)eBounceType.HITWALL)
                {
                    // HITWALL stays in state 0 and restarts a tween each frame over the remaining
                    // distance, with the duration scaled to what is left. Example: m_D0=320,
                    // m_V0=0.3 s, 160 left gives 0.15 s. Under 10 left, it moves to state 2 with
                    // the rebound flag set.
                    TweenTranslateX(transform.position.x, transform.position.x + m_Direction * m_BoundDis, m_V0 * (m_BoundDis / m_D0));

                    m_BackDistance = 1;
                    if (m_BoundDis < 10)
                    {
                        m_BounceState = 2;
                    }
                }
            }
            else if (m_BounceState == 1)
            {
                // Getting within 10 units of the stop point during a NORMAL push arms the rebound.
                if (m_BoundDis < 10)
                {
                    m_BounceState = 2;
                    m_BackDistance = 1;
                }

                // Reached-or-passed test in the travel direction; it runs after the wall check
                // and, when true, clears the rebound flag. Example: direction -1, point 50, x 48
                // gives (50-48)*-1=-2 ≤ 0, so the point is reached.
                if ((m_knockBackPoint - transform.position.x) * m_Direction <= 0)
                {
                    m_BounceState = 2;
                    m_BackDistance = 0;
                }
                else
                {
                    // If the push has not landed after 0.3 s in total, the knockback is abandoned.
                    m_Count += Time.deltaTime;
                    if (m_Count >= 0.3f)
                    {

                        BounceReset();
                    }
                }

            }
            else if (m_BounceState == 2)
            {
                // With the rebound flag set, the mob is tweened back against the travel direction
                // by m_BounceIntensity over 0.1 s while Y drops toward -6000. Otherwise the wait
                // time is 0, so state 3 ends on its next frame.
                if (m_BackDistance > 0)
                {
                    m_BounceTime = 0.1f; 
                    TweenTranslateX(transform.position.x, transform.position.x + m_Direction * -1 * m_BounceIntensity,
                                                m_BounceTime);
                    TweenDropY(transform.position.y, -6000, m_BounceTime);
                }
                else
                {
                    m_BounceTime = 0;
                }
                m_BounceState = 3;
            }else if (m_BounceState == 3)
            {
                // Waits out the rebound tween, then ends the knockback.
                m_Count += Time.deltaTime;
                if (m_Count >= m_BounceTime)
                {

                    BounceReset();
                }
            }
        }
    }

	public override void Update () {
        base.Update();

        // The AI is skipped while dead or frozen. The freeze countdown below runs after this
        // check, so the AI resumes on the frame after the freeze ends.
        if (m_AI != null && !IsDead() && m_FreezeEffectTime <= 0)
		{
			m_AI.Update (Time.deltaTime);
		}

        if (m_FreezeEffectTime > 0)
        {
            m_FreezeEffectTime -= Time.deltaTime;
            if (m_FreezeEffectTime <= 0)
            {
                // Unpauses the sprite and removes the freeze effect once the time runs out.
                _RemoveFreezeEffect();
            }
        }

        // Runs after the AI so knockback tweens start from the position the AI left.
        BounceUpdate();
    }
	//Create one Monster, if fail , return value < 0
	public int InitMonster(CMonsterSystem mobsystem, int TypeID, int oid)
	{
        // Returns 0 on success, -1 when TypeID is missing from CGlobal.MonsterTable, and -2 when
        // sprite Init fails. m_Attr is created before the lookup, so after a -1 it holds only
        // TypeID and no DataEntry.
        m_MonsterSystem = mobsystem;
		m_Attr = new CMobFightAttr ();
		m_Attr.TypeID = TypeID;
		//Bind one database into CMonster
		Mob mob;
		if( CGlobal.MonsterTable.TryGetValue(TypeID, out mob) ){
			m_Attr.HalfBound 	= mob.m_HalfBound;
			m_Attr.HP 			= mob.m_MaxHP;
			m_Attr.DataEntry 	= mob;
            this.Collidable     = m_Attr.DataEntry.m_Collidable;
			//===============================
			//Create a component to handle monster AI
            if (m_Attr.DataEntry.m_Type != (int)eMobType.TBOX)
            {
                // AI types up to CHANGE_LINE get the basic AI with line-change wait times from the
                // game info table; types from NOPOSE_ATTACK through POSE_ATTACK always attack; any
                // other type gets no AI.
                if (m_Attr.DataEntry.m_AIType <= (int)CMonsterAI.Type.CHANGE_LINE)
                {
                    CMonsterAIBasic ai = new CMonsterAIBasic();
                    ai.Init(this);
                    ai.ChangeLineTimeMin = CGlobal.GameInfoTable.AIChangeLineWaitingTimeMin;
                    ai.ChangeLineTimeMax = CGlobal.GameInfoTable.AIChangeLineWaitingTimeMax;
                    m_AI = ai;
                }
                else if (m_Attr.DataEntry.m_AIType >= (int)CMonsterAI.Type.NOPOSE_ATTACK && m_Attr.DataEntry.m_AIType <= (int)CMonsterAI.Type.POSE_ATTACK)
                {
                    CMonsterAI_AlwaysAttack ai = new CMonsterAI_AlwaysAttack();
                    ai.Init(this);
                    m_AI = ai;
                }
            }


			Speed = m_Attr.DataEntry.m_MoveSpeed;
			int ret = Init(m_Attr.DataEntry.m_AnimationName);
			if( ret < 0 )	
				return -2;
			// Names the root object after the animation name and the oid.
			RootGameObject.name = m_Attr.DataEntry.m_AnimationName + "_" + oid;	//the object name, equal to AnimationName_(OID)
			return 0;
		}
		//ERROR no this kind of monster
		return -1;
	}
    
	//===========================================

	//Update and Update1sec are called periodically by the monster system
    public void Update3FPS()
	{
	}

	public void Update1Sec()
	{
		// Called by the monster system. OutScreenTime therefore counts consecutive ticks off
		// screen.
		if(IsInsideScreen())
		{
			m_OutScreenTime = 0;
		}
	    else
	    {
			m_OutScreenTime ++;
	    }

        if (IsDead())
        {
            m_WaitDespawnCount++;
            // Despawn is requested on the fourth tick after death, when the count first exceeds 3.
            if (m_WaitDespawnCount > 3)
            {
                m_MonsterSystem.Despawn(OID);
            }
        }
	}
    /////////////////////////////////
	public void OnDrawGizmos()
	{
        // The red box shows the skill range. It is shifted half a range ahead of the facing side
        // for most AI types, matching Attack1Count, and centered for the two attack-pose types.
        // The green box shows the body width from HalfBound.
        if (m_Sprite != null)
        {
            Gizmos.color = new Color(1, 0, 0, 1);
            float halfRange = m_Attr.DataEntry.m_Skill.m_Range * 0.5f;
            Vector3 ms = transform.position;
            if (m_Attr.DataEntry.m_AIType != (int)CMonsterAI.Type.POSE_ATTACK && m_Attr.DataEntry.m_AIType != (int)CMonsterAI.Type.NOPOSE_ATTACK)
            {
                if (FaceRight) { ms.x += halfRange; } else { ms.x -= halfRange; }
            }
            ms.y += 35;
            Gizmos.DrawWireCube(ms, new Vector3(m_Attr.DataEntry.m_Skill.m_Range, 70, 1));

            Gizmos.color = new Color(0, 1, 0, 0.5f);
            Vector3 ms2 = transform.position;
            ms2.y += 70;
            Gizmos.DrawWireCube(ms2, new Vector3(m_Attr.HalfBound * 2, 70, 1));
        }
	}
	
    /// <summary>
    /// Returns [x-HalfBound, x+HalfBound]; before a sprite exists it returns a fixed (0, 1).
    /// Example: x=200 with HalfBound 25 gives (175, 225).
    /// </summary>
    public override Vector2 GetBoundX()
    {
        if (m_Sprite == null)
        {
            return new Vector2(0, 1);
        }
        return new Vector2(transform.position.x - m_Attr.HalfBound, transform.position.x + m_Attr.HalfBound);
    }

    protected override float _GetZLayerSetting(bool bFirstLine)
    {
        if (bFirstLine)
        {
            return CGlobal.m_MonsterZ;
        }
        // The second line sits deeper in Z by m_SecondLineOffset.
        return CGlobal.m_MonsterZ + CGlobal.m_SecondLineOffset;
    }

    ////////////////////// Attack ownwer interface ////////////////////////////
    bool IsDead()
    {
        // Reads m_Attr, so it needs InitMonster to have run.
        return m_Attr.HP <= 0;
    }

    void SetDead()
    {
        // Clamps HP to exactly 0, then stops, plays the dead pose, fades alpha 1→0 over 2 s,
        // clears effects and plays the death sound.
        m_Attr.HP = 0;
        StopMove();
        ChangeState(ePoseState.DEAD, false);
        TweenAlpha(1.0f, 0.0f, 2.0f);
        ClearAllSfx();
        AudioClip deadSound = FightAttr.DataEntry.m_DeadSound;
        CGameApp.App.PlaySound(deadSound);
    }

    public void OnHit(CDamageUnit unit)
    {
        bool bHurtSfxHandled = false;
        // Convenience form that discards whether the mob played its own hurt effect.
        OnHit(unit, ref bHurtSfxHandled);
    }

    /// <summary>
    /// Hits on a dead mob are ignored, so a kill is only reported once. bHurtSfxHandled is set when
    /// the mob plays its own hurt effect, which lets ExecuteAttackCount skip the generic hit
    /// effect.
    /// </summary>
    public void OnHit(CDamageUnit unit, ref bool bHurtSfxHandled)
    {
        if (IsDead())
        {
            return;
        }
        int damage;
        // Level 0 passes fixed level and sub-level ids of 1, 1 to the damage formula; other levels
        // pass the current stage ids.
        if (CGameApp.App.gameinfo.CurrentLevel == 0)
        {
            damage = CFight.NormalDamageCount(unit.Damage,
                FightAttr.DataEntry.m_Defense, FightAttr.DataEntry.m_MaxHP,
                1, 1,
                unit.DamageOwnerType, CFight.eFightObjType.MOB, unit.AttackType, unit.HitNum,unit.DamageIncreaseRate);
        }
        else
        {
            damage = CFight.NormalDamageCount(unit.Damage,
                FightAttr.DataEntry.m_Defense, FightAttr.DataEntry.m_MaxHP,
                CGameStage.Inst.gamelevel.m_LevelID, CGameStage.Inst.gamelevel.m_SubLevelID,
                unit.DamageOwnerType, CFight.eFightObjType.MOB, unit.AttackType, unit.HitNum, unit.DamageIncreaseRate);
        }

        // eWeakType.Good mobs take 0 damage but still run the full hurt reaction below.
        if (FightAttr.DataEntry.m_HitType == (int)CFight.eWeakType.Good)
        {
            damage = 0;
        }
                 
		
        FightAttr.HP -= damage;
        if (unit.AttackType != CFight.eAttackType.ATKTYPE_SPATTACK)
            CGameStage.Inst.TextLabel.Create(transform.position, string.Format("-" + damage), Color.white);
        string HurtSfx = FightAttr.DataEntry.m_HurtSfx;
        if (!string.IsNullOrEmpty(HurtSfx))
        {
            float sfxPosX =  transform.position.x + FightAttr.DataEntry.m_HurtSfxPosX;
            // The effect height comes from m_HitSfxHeight.x on the first line or .y on the second,
            // plus the mob's own offset.
            float sfxPosY = AtFirstLine ? CGlobal.m_HitSfxHeight.x + transform.position.y + FightAttr.DataEntry.m_HurtSfxPosY : CGlobal.m_HitSfxHeight.y + transform.position.y + FightAttr.DataEntry.m_HurtSfxPosY;
            CGameStage.Inst.PlaySfx(HurtSfx, sfxPosX, sfxPosY, AtFirstLine, unit.Direction >= 0 ? true : false);
            bHurtSfxHandled = true;
        }

        if (m_Attr.HP <= 0)
		{
            // The freeze is removed first so the sprite is unpaused before the death pose and
            // fade.
            if (HaveFreezeEffect())
            {
                _RemoveFreezeEffect();
            }
			SetDead();
			CGameStage.Inst.OnMonsterDead(this,unit);	
			
            // Knockback from another mob's attack is never applied; a killing blow always uses
            // HITWALL.
            if (FightAttr.DataEntry.m_KnockbackEffectable && unit.DamageOwnerType != CFight.eFightObjType.MOB)
            {
                PlayBounceAnimation(eBounceType.HITWALL, unit.Direction, unit.KnockbackDistance);
            }
		}else{
            StopMove();

            if (unit.AttackType != CFight.eAttackType.ATKTYPE_SPATTACK)
			    CGameApp.App.PlaySound(FightAttr.DataEntry.m_HurtSound);
            // A freezing hit replaces the hurt pose with the freeze.
            if (unit.FreezeEffectTime > 0)
            {
                EnableFreezeEffect(unit.FreezeEffectTime);
            }
            else
            {
                ChangeState(ePoseState.HURT, true);
            }
            if (FightAttr.DataEntry.m_KnockbackEffectable && unit.DamageOwnerType != CFight.eFightObjType.MOB) 
            {
                // A non-negative knockback distance gives a NORMAL push; a negative one gives a
                // HITWALL slide to the edge.
                if (unit.KnockbackDistance >= 0)
                    PlayBounceAnimation(eBounceType.NORMAL, unit.Direction, unit.KnockbackDistance);
                else
                    PlayBounceAnimation(eBounceType.HITWALL, unit.Direction, unit.KnockbackDistance);
            }
		}
    }

	protected override void OnAnimationEvent( tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// Damage is applied only at the "atk" frame and only while still in ATTACK1, so an attack
		// interrupted by a hurt or death deals nothing.
		if (frame.eventInfo == "atk" && PoseState == ePoseState.ATTACK1 )
		{
            Attack1Count();
		}
	}

    //////////////////////////////////////
    public bool IsHitable()
    {
        // Mobs changing line or marked Unhurtable cannot be hit; Good mobs can be hit but take 0
        // damage.
        if (IsDead() || m_bChangingLine)
        {
            return false;
        }
        if (FightAttr.DataEntry.m_HitType == (int)CFight.eWeakType.Unhurtable)
        {
            return false;
        }
        return true;
    }

    public bool IsAttackable()
    {
        if (IsDead() || m_bChangingLine)
        {
            return false;
        }
        if (m_PoseState == ePoseState.WAIT)
        {
            return true;
        }
        if (m_PoseState == ePoseState.MOVE)
        {
            return true;
        }
        return false;
    }

    /// <summary>
    /// Only starts the pose and sound; damage comes later from the animation event.
    /// </summary>
    public override void Attack1()
    {
        if (!IsAttackable())
        {
            return;
        }
        StopMove();
        ChangeState(ePoseState.ATTACK1, false);
        AudioClip sound = FightAttr.DataEntry.m_Skill.Sound;
        CGameApp.App.PlaySound(sound);
    }

    /// <summary>
    /// For NORMAL skills it hits a span centered on the mob; for example, range 100 at x=300 covers
    /// 250..350. Direction 0 lets each target be pushed away from that center, and other monsters
    /// are never included.
    /// </summary>
    public void Attack1CountNoDirection()
    {
        SkillUnit skillunit = FightAttr.DataEntry.m_Skill;

        int skillType = (int)skillunit.SkillType;
        switch (skillType)
        {
            case (int)SkillUnit.eSkillType.NORMAL:
                //Close Attack
                float range = FightAttr.DataEntry.m_Skill.m_Range;

                float attackminpos, attackmaxpos;
                float halfrange = range * 0.5f;
                attackminpos = this.transform.position.x - halfrange;
                attackmaxpos = this.transform.position.x + halfrange;
                ExecuteAttackCount(AtFirstLine, FightAttr.DataEntry.m_Skill, attackminpos, attackmaxpos, 0, this.OID, false);
                break;
        }

    }


    /// <summary>
    /// NORMAL skills hit a span starting FlyItemX ahead of the mob; for example, facing right at
    /// x=300 with FlyItemX 20 and range 100 covers 320..420. FLY skills launch m_FlyItemAmount
    /// items, each delayed m_FlyItemDelayTime longer than the previous one.
    /// </summary>
    private void Attack1Count()
    {
        SkillUnit skillunit = FightAttr.DataEntry.m_Skill;
        int skillType = (int)skillunit.SkillType;
        switch (skillType)
        {
            case (int)SkillUnit.eSkillType.NORMAL://Close Attack
                {
                    float range = FightAttr.DataEntry.m_Skill.m_Range;

                    float sposX, eposX;
                    if (FaceRight)
                    {
                        sposX = this.transform.position.x + skillunit.FlyItemX;
                        eposX = this.transform.position.x + range + skillunit.FlyItemX;
                    }
                    else
                    {
                        eposX = this.transform.position.x - skillunit.FlyItemX;
                        sposX = this.transform.position.x - range - skillunit.FlyItemX;
                    }
                    float Direction = FaceRight ? 1 : -1;
                    // An offset span may lie on either side of a target, so the push side is left
                    // for ExecuteAttackCount to decide per target.
                    if (skillunit.FlyItemX != 0)
                    {
                        Direction = 0;
                    }

                    bool IncludeMob = false;
                    // Only POSE_ATTACK mobs also damage other monsters.
                    if (FightAttr.DataEntry.m_AIType == (int)CMonsterAI.Type.POSE_ATTACK)
                    {
                        IncludeMob = true;
                    }
                    ExecuteAttackCount(AtFirstLine, FightAttr.DataEntry.m_Skill, sposX, eposX, Direction, this.OID, IncludeMob);
                    break;
                }
            case (int)SkillUnit.eSkillType.FLY://Fly Skill
                {
                    float flydelay = 0;
                    for (int i = 0; i < skillunit.m_FlyItemAmount; i++)
                    {
                        CFlyItem flyitem = new CFlyItem();
                        float flyitemx = FaceRight ? this.transform.position.x + skillunit.m_FlyItemX : this.transform.position.x - skillunit.FlyItemX;
                        float flyitemy = this.transform.position.y + skillunit.FlyItemY;
                        float flyitemdirect = FaceRight ? 1 : -1;
                        flyitem.Init(skillunit.FlyItemName, skillunit.FlyItemSize, flyitemx, flyitemy, AtFirstLine, flyitemdirect, skillunit.FlyItemSpeed);
                        flyitem.OwnerType = CFight.eFightObjType.MOB;
                        flyitem.skillunit = FightAttr.DataEntry.m_Skill;
                        // Each item travels to 400 units ahead of its start point in the facing
                        // direction.
                        flyitem.DestPos = flyitemx = flyitemx + flyitemdirect * 400;
                        CGameStage.Inst.InsertFlyItem(flyitem, flydelay);
                        flydelay += FightAttr.DataEntry.m_Skill.m_FlyItemDelayTime;
                    }
                    break;
                }
        }
    }

    /// <summary>
    /// Damages the player, then optionally every other hitable monster on the same line whose
    /// bounds overlap the span per CMath.IsInside. A single CDamageUnit is built on the first hit
    /// and shared, with only Direction rewritten per target. Returns true if anything was hit.
    /// </summary>
    public static bool ExecuteAttackCount(bool bFirstLine, SkillUnit skillunit, float attackminpos, float attackmaxpos, float Direction, int attackerOID, bool bIncludeMob)
    {
        bool bHit = false;

        CDamageUnit unit = null;
        
        string HitSfxName = skillunit.m_HitSfxName;

        
		CPlayer player = CGameStage.Inst.MainPlayer;
		if( bFirstLine == player.AtFirstLine && player.IsHitable() && player.show)
		{
			Vector2 bound = player.GetBoundX();
			if( CMath.IsInside(attackminpos, attackmaxpos, bound.x, bound.y) )
			{
                if (unit == null)
                {
                    unit = new CDamageUnit(CFight.eFightObjType.MOB);
                    unit.Damage = skillunit.Damage;
                    unit.KnockbackDistance = skillunit.m_KnockbackDistance;
                }
                if (Direction == 0)
                {
                    // Compares doubled centers: an attack center to the right of the target pushes
                    // it left. Example: span 320..420 (sum 740) against a target at 350..390 (sum
                    // 740) is not > 0, so the push is +1.
                    if ((attackmaxpos + attackminpos) - (bound.x + bound.y) > 0)
                    {
                        unit.Direction = -1;
                    }
                    else
                    {
                        unit.Direction = 1;
                    }
                }
                else unit.Direction = Direction;
                player.OnHit(unit);
                float PlayerHitSfxPosY = bFirstLine ? CGlobal.m_HitSfxHeight.x + player.transform.position.y : CGlobal.m_HitSfxHeight.y + player.transform.position.y;
                CGameStage.Inst.PlaySfx(HitSfxName, player.transform.position.x, PlayerHitSfxPosY, player.AtFirstLine, true);
                bHit = true; 
			}
		}
		if( bIncludeMob )
        {
            Dictionary<int, CMonster> monsterList = CGameStage.Inst.MonsterSystem.Data;
            foreach (KeyValuePair<int, CMonster> pair in monsterList)
            {
                // Skips the attacker itself.
                if (pair.Value.OID == attackerOID)
                {
                    continue;
                }
                if (bFirstLine != pair.Value.AtFirstLine)
                {
                    continue;
                }
                if (!pair.Value.IsHitable())
                {
                    continue;
                }
                Vector2 mbound = pair.Value.GetBoundX();
                if (!CMath.IsInside(attackminpos, attackmaxpos, mbound.x, mbound.y))
                {
                    continue;
                }

                if (unit == null)
                {
                    unit = new CDamageUnit(CFight.eFightObjType.MOB);
                    unit.Damage = skillunit.Damage;
                    unit.KnockbackDistance = skillunit.m_KnockbackDistance;
                }
                if (Direction == 0)
                {
                    if ((attackmaxpos + attackminpos) - (mbound.x + mbound.y) > 0)
                    {
                        unit.Direction = -1;
                    }
                    else
                    {
                        unit.Direction = 1;
                    }
                }
                else unit.Direction = Direction;
                bool HurtSfxHandled = false;
                pair.Value.OnHit(unit, ref HurtSfxHandled);
                // The generic hit effect plays only when the monster did not play its own hurt
                // effect.
                if (!HurtSfxHandled)
                {
                    float monsterHitSfxPosY = bFirstLine ? CGlobal.m_HitSfxHeight.x + pair.Value.transform.position.y : CGlobal.m_HitSfxHeight.y + pair.Value.transform.position.y;

                    CGameStage.Inst.PlaySfx(HitSfxName, pair.Value.transform.position.x, monsterHitSfxPosY, pair.Value.AtFirstLine, true);
                }
                bHit = true;
            }
        }
        return bHit;
	}

    /// <summary>
    /// Unlike IsAttackable, this checks only the pose and ignores death and line changes.
    /// </summary>
    public bool IsControlable()
    {
        if (m_PoseState == ePoseState.WAIT || m_PoseState == ePoseState.MOVE)
        {
            return true;
        }
        return false;
    }

    protected override int DebugType
    {
        get
        {
            return 1;
        }
    }

    private bool HaveFreezeEffect()
    {
        return m_FreezeEffectTime > 0;
    }

    /// <summary>
    /// Plays or reuses the freeze effect, stops movement and pauses the sprite. The time is
    /// overwritten, not added to any freeze still running.
    /// </summary>
    public void EnableFreezeEffect(float time)
    {
        m_FreezeEffectSfxID = PlaySfx(m_FreezeEffectSfxID, CGlobal.GameInfoTable.FreezeEffectSfx, transform.position.x, transform.position.y, 0, false);
       
        m_FreezeEffectTime = time;
        StopMove();
        m_Sprite.Paused = true;
    }

    private void _RemoveFreezeEffect()
    {
        DelSfx(m_FreezeEffectSfxID);
        m_Sprite.Paused = false;
        m_FreezeEffectTime = 0;
    }
  
    public bool CountCollision(bool bFaceRight, float originpos, ref float targetpos)
    {
        return _CountCollision(bFaceRight, originpos, ref targetpos);
    }
   
    /// <summary>
    /// Among other monsters that are hitable, on screen, on the same line, collidable and on the
    /// facing side of originpos, it finds the smallest gap between this mob's body placed at
    /// targetpos and the other's near edge. If that gap is negative, targetpos is pulled back so
    /// the edges touch and the method returns true. Example: facing right, targetpos 400, HalfBound
    /// 20, other at 380..420 gives a gap of -40 and a new targetpos of 360.
    /// </summary>
    protected override bool _CountCollision(bool bFaceRight, float originpos, ref float targetpos)
    {
        float dest = targetpos;
        // Acts as "nothing found yet".
        float nearest = 99999;
        float offsetX;
        float dis;
        Dictionary<int, CMonster> mList = m_MonsterSystem.Data;
        CMonster m;
        CMonster collide = null; 
        foreach (KeyValuePair<int, CMonster> pair in mList)
        {
            m = pair.Value;
            if (m == this)
            {
                continue;
            }
            if (!m.IsHitable())
            {
                continue;
            }
            if (!m.IsInsideScreen())
            {
                continue;
            }
            if (m.AtFirstLine != AtFirstLine)
            {
                continue;
            }
            if (!m.Collidable)
            {
                continue;
            }
            offsetX = m.transform.position.x - originpos;
            if (bFaceRight && offsetX >= 0)
            {
                dis = m.GetBoundX().x - (dest + m_Attr.HalfBound);
                if (dis < nearest)
                {
                    nearest = dis;
                    collide = m;
                }
            }
            else if (!bFaceRight && offsetX <= 0)
            {
                dis = dest - m_Attr.HalfBound - m.GetBoundX().y;
                if (dis < nearest)
                {
                    nearest = dis;
                    collide = m;
                }
            }
        }
        if (collide != null && nearest < 0)
        {
            if (bFaceRight)
            {
                targetpos = collide.GetBoundX().x - m_Attr.HalfBound;
            }
            else
            {
                targetpos = collide.GetBoundX().y + m_Attr.HalfBound;
            }
            return true;
        }
        return false;
    }

    /// <summary>
    /// Forwards the collision to the AI when there is one.
    /// </summary>
    protected override void OnCollision()
    {
        if (m_AI != null)
        {
            m_AI.OnCollision();
        }
    }

    public bool CanBeEffectedSPAttack()
    {
        // True only for AI types below NOPOSE_ATTACK.
        return FightAttr.DataEntry.m_AIType < (int)CMonsterAI.Type.NOPOSE_ATTACK;
    }
}
