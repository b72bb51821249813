/*
 * Runs the player character: Init loads the current job's attributes and animation, button methods
 * switch into attack poses, and animation frame events then turn those poses into area hits,
 * projectiles or a continuous laser. Hit tests scan the stage's monsters, the two pairs of boss
 * fists and the fly-item list, filtering by line and by overlap of x ranges. Laser state is set by
 * Attack1 or Attack2, started by the "atk" frame event, ticked for width and damage in Update, and
 * cleared by the end methods or SetDead. Update also counts down cooldown and invincibility timers
 * and, while a charge effect is shown, applies HP and energy regeneration. Init must run before
 * anything that reads FightAttr.
 */
using UnityEngine;

public class CPlayer : CCharacter {
	/// <summary>
	/// Created in Init and null until then; RecoverStatus and RestoreStatus guard against null, but
	/// most other members read it directly.
	/// </summary>
	CPlayerFightAttr m_Attr;
    /// <summary>
    /// The job table row for the current job, indexed by the job enum; it supplies the animation
    /// name and the hurt sound.
    /// </summary>
    JobUnit m_JobUnit;

	public CPlayerFightAttr FightAttr
	{
		get{ return m_Attr; }
	}

	/// <summary>
	/// Laser effects: 1 is the muzzle effect and 2 is the beam, both parented to the player, and 3
	/// is the hit effect moved onto the target each frame. All three are created together in
	/// _EnableLaserAttack, so a non-null m_LaserSfx1 means the other two exist.
	/// </summary>
	CSfx m_LaserSfx1;
	CSfx m_LaserSfx2;
    CSfx m_LaserSfx3;

	/// <summary>
	/// Set by Attack1 or Attack2 when the skill is a laser, before the beam effect exists, and
	/// cleared only in _DisableLaserAttack.
	/// </summary>
	bool m_bLaserAttack;
	CFight.eAttackType m_LaserAttackType;
	/// <summary>
	/// The beam's own x offset from the player; it is subtracted from the beam length so the beam
	/// ends at the target's near edge.
	/// </summary>
	float m_LaserSfx2PosX;
    /// <summary>
    /// Loaded from the skill's fly-item speed field and used as an extra x shift of the hit effect
    /// in the facing direction.
    /// </summary>
    float m_LaserSfx3PosX;
    /// <summary>
    /// The period comes from the skill's fly-item delay time; the count runs down to the next
    /// damage tick and is then reset to the period.
    /// </summary>
    float m_LaserAttackPeriod;
	float m_LaserAttackCount;
    bool m_LaserMultiTarget;
	
    SkillUnitBase m_LaserAttackSkillUnit;
	
	/// <summary>
	/// Raised by m_ChangeLineCooldown whenever a CHANGE_LINE animation completes; while it is
	/// positive, IsChangelinable returns false.
	/// </summary>
	float m_ChangeLineCooldownTimeCount = 0.0f;
	/// <summary>
	/// Personal invincibility from the SP invincible attack; stacks by addition and is cleared by
	/// RestoreStatus.
	/// </summary>
	public float m_InvincibleDuration = 0.0f;
    /// <summary>
    /// Invincibility set by SpAttack from the global table value; it is assigned rather than added,
    /// so a second SP use restarts it.
    /// </summary>
    float m_GlobalSpInvincibleDuration = 0.0f;
    public float GlobalSpInvincibleDuration
    {
        get { return m_GlobalSpInvincibleDuration; }
        set { m_GlobalSpInvincibleDuration = value; }
    }

	public void Init()
	{
		// Job must be assigned before m_Attr.Init and before the job table lookup, because the
		// table is indexed by (int)m_Attr.Job.
		m_Attr = new CPlayerFightAttr();
        m_Attr.Job = CGameApp.App.gameinfo.CurrentJob;
		m_Attr.Init();
        m_JobUnit = CGlobal.PCJobTable.m_Job[(int)m_Attr.Job];
		// The base Init sets up the sprite from the job's animation; m_Sprite is used only after
		// this call.
		Init(m_JobUnit.m_AnimationName);
		MoveInTheScene = true;
		m_Sprite.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
		SpeedUpMaxTime = 0.2f;
		Speed = m_Attr.MoveSpeed;
        // The SP usage counter restarts at zero on each Init.
        m_UseSpAttackCount = 0;
        float offsetX = 0.0f, offsetY = 0.0f;
        // Plays the ATK1 attack effect once at its configured offset, when the job defines one.
        string attackSfx = FightAttr.GetAttackSfx(CFight.eAttackType.ATKTYPE_ATK1, false, ref offsetX, ref offsetY);
        if (!string.IsNullOrEmpty(attackSfx))
        {
            _PlaySfx(attackSfx, offsetX, offsetY);
        }
	}

	/// <summary>
	/// Gives the reach of DELAY skills, which is their Range. SP attacks, missing skills and every
	/// other skill type give 0, and only _AttackCount calls it, for DELAY skills.
	/// </summary>
	float GetAttackDistance(CFight.eAttackType type, bool ExtraAttack)
	{
		if(type == CFight.eAttackType.ATKTYPE_SPATTACK)
			return 0.0f;
		PCSkillUnit skillunit = FightAttr.GetSkill(type, ExtraAttack);
         
		if(skillunit == null)
			return 0;

		if(skillunit.SkillType == (int)SkillUnitBase.eSkillType.DELAY)
			{
			return skillunit.Range;
		}
		return 0.0f;

	}

    /// <summary>
    /// One tick length shared by HP and energy regeneration.
    /// </summary>
    static readonly float m_RecoverTickTime = 1.0f;    //time unit: second
    bool m_HPRecoverEnabled = false;
    float m_HPRecoverTimeCount = 0.0f;
    /// <summary>
    /// The timer is reset only on a false-to-true change, so setting true again while already
    /// enabled does not restart the current tick.
    /// </summary>
    public bool HPRecoverEnabled
    {
        get { return m_HPRecoverEnabled; }
        set
        {
            if (m_HPRecoverEnabled != value)
            {
                m_HPRecoverEnabled = value;
                if (value) m_HPRecoverTimeCount = 0.0f;
            }
        }
    }

    bool m_EnergyRecoverEnabled = false;
    float m_EnergyRecoverTimeCount = 0.0f;
    public bool EnergyRecoverEnabled
    {
        get { return m_EnergyRecoverEnabled; }
        set
        {
            if (m_EnergyRecoverEnabled != value)
            {
                m_EnergyRecoverEnabled = value;
                // Starting at -0.5 makes the first energy tick arrive 1.5 seconds after enabling,
                // against 1 second for HP.
                if (value) m_EnergyRecoverTimeCount = -0.5f;     //add extra 0.5 second
            }
        }
    }
    
    /// <summary>
    /// Copied from the skill's m_MultiTarget when the laser starts.
    /// </summary>
    bool LaserMultiTarget
    {
        get { return m_LaserMultiTarget; }
    }

    public override void Update()
	{
		// The base update runs first, so pose and movement are current before the timers and the
		// laser below read them.
		base.Update();

		// Timers drop by deltaTime and may end slightly below zero; every reader checks for a
		// value above zero.
		if(m_ChangeLineCooldownTimeCount > 0.0f)
			{
			m_ChangeLineCooldownTimeCount -= Time.deltaTime;
		}

        if (m_GlobalSpInvincibleDuration > 0.0f)
        {
            m_GlobalSpInvincibleDuration -= Time.deltaTime;
        }

        if (m_InvincibleDuration > 0.0f)
        {
            m_InvincibleDuration -= Time.deltaTime;
            // The invincibility UI is refreshed only while personal invincibility counts down; the
            // global SP timer has no UI here.
            CGameStage.Inst.uifightstage.InvincibleTime.Update();
        }

		// The laser block runs only while the muzzle effect plays; it relies on the other two
		// effects having been created alongside it.
		if(m_LaserSfx1 != null && m_LaserSfx1.Playing)
		{
			m_LaserSfx1.Update();
			m_LaserSfx2.Update();
            m_LaserSfx3.Update();

            CLaserTarget closeTarget;

            // The counter type is always read from the ATK2 skill, whichever attack started the
            // laser.
            SkillUnitBase.eCounterType CounterType = FightAttr.GetSkillCounterType(CFight.eAttackType.ATKTYPE_ATK2, false);
            // A single-target laser searches for the nearest object ahead; a multi-target laser
            // searches for the furthest one, so the beam spans everything in between.
            _UpdateLasterWidth(out closeTarget, CounterType, !LaserMultiTarget);

            // After a tick the count is reset to the full period, not reduced by it, so overshoot
            // is dropped. With a 0.5 second period and 0.016 second frames, a tick lands every 32
            // frames, about 0.512 seconds.
            if (m_LaserAttackCount > 0.0f)
            {
                m_LaserAttackCount -= Time.deltaTime;
                if (m_LaserAttackCount <= 0.0f)
                {
                    m_LaserAttackCount = m_LaserAttackPeriod;

                    bool res = _OnLaserAttackDamage(closeTarget, CounterType, LaserMultiTarget);

					// A false result means ATK2 ammo reached zero on this tick, so the player is
					// told and the laser stops.
					if(!res)
					{
						string msg = CGlobal.GetStringValue("outofenergy");
						CGameStage.Inst.AddMessage(msg);

						EndLaserAttack();
					}
				}
			}

		}

        if (HPRecoverEnabled)
        {
            // The tick length is subtracted rather than the timer zeroed, so leftover time carries
            // into the next tick.
            m_HPRecoverTimeCount += Time.deltaTime;
            if (m_HPRecoverTimeCount >= m_RecoverTickTime)
            {
                m_HPRecoverTimeCount -= m_RecoverTickTime;

                float recoverRate = FightAttr.GetHPRecoverRate();
                if (recoverRate > 0)
                {
                    // Heal amount is MaxHP times the rate, truncated, at least 1, and HP is capped
                    // at MaxHP. MaxHP 250 at rate 0.01 gives 2; MaxHP 50 at rate 0.01 gives 0,
                    // raised to 1.
                    int addvalue = (int)((float)m_Attr.MaxHP * recoverRate);
                    if (addvalue <= 0)
                    {
                        addvalue = 1;
                    }
                    m_Attr.HP = Mathf.Min(m_Attr.HP + addvalue, m_Attr.MaxHP);
                    CGameStage.Inst.TextLabel.Create(transform.position, string.Format("+{0}", addvalue), new Color(0.604f, 0.988f, 0.529f));
                }
            }
        }

        if (EnergyRecoverEnabled )
        {
            m_EnergyRecoverTimeCount += Time.deltaTime;
            if (m_EnergyRecoverTimeCount >= m_RecoverTickTime)
            {
                m_EnergyRecoverTimeCount -= m_RecoverTickTime;
                float recoverRate = FightAttr.GetEnergyRecoverRate();
                if (recoverRate > 0)
                {
                    // Energy uses the same rule on MaxAmmoNum: 30 at rate 0.05 gives 1.5,
                    // truncated to 1.
                    int addvalue = (int)((float)m_Attr.MaxAmmoNum * recoverRate);
                    if (addvalue <= 0)
                    {
                        addvalue = 1;
                    }
                    m_Attr.AmmoNum += addvalue ;
                    CGameStage.Inst.TextLabel.Create(transform.position, string.Format("+{0}", addvalue), Color.white);
                }
            } 
        }
	}

	protected override void OnChangeStatePost(ePoseState origin_state, ePoseState target_state)
	{
		// Leaving DASH hides the dash effect whose id HandleDashTask stored in m_DashSfxID.
		if (origin_state == ePoseState.DASH && target_state != ePoseState.DASH)
        {
            ShowSfx(m_DashSfxID, false);
		}
	}

	public bool Invincible
	{
        // Either timer being positive is enough; OnHit ignores all damage while this is true.
        get { return m_InvincibleDuration > 0.0f || m_GlobalSpInvincibleDuration > 0.0f; }
	}

	public Vector3 Position
	{
		get
		{
			// Before the sprite exists, the origin is returned instead of the transform position.
			if(m_Sprite != null)
				return transform.position;
			return new Vector3(0.0f, 0.0f, 0.0f);
		}
	}
	
	#region operation

	public bool IsControlable()
	{
		// Only the Normal game state allows control, and only in WAIT, MOVE, HURT or DASH;
		// attacks, SP attacks and line changes are all gated by this.
		if(CGameStage.Inst.gamestate != CGameStage.eGameState.Normal)
			{
			return false;
		}

		if(m_PoseState == ePoseState.WAIT ||
		   m_PoseState == ePoseState.MOVE ||
		   m_PoseState == ePoseState.HURT ||
		   m_PoseState == ePoseState.DASH)
			{
			return true;
		}
		return false;
	}

    public bool IsChangeFaceable()
    {
        if(CGameStage.Inst.gamestate != CGameStage.eGameState.Normal)
		{
			return false;
		}
		
		// Beyond the controllable poses, turning is allowed in an attack pose until its hit frame
		// has been counted (AttackCount still false), and at any time while the laser runs.
		if(m_PoseState == ePoseState.WAIT ||
		   m_PoseState == ePoseState.MOVE ||
		   m_PoseState == ePoseState.HURT ||
		   (((m_PoseState == ePoseState.ATTACK1) || 
		    (m_PoseState == ePoseState.ATTACK2) || 
		    (m_PoseState == ePoseState.CHARGEATTACK)) && !AttackCount) 
		    || IsLaserAttacking() )
		{
			return true;
		}

		return false;
    }

	public override void Attack1()
	{
		if(!IsControlable())
			{
			return;
		}

        // The pose name is set before ChangeState so the state change uses this skill's animation.
        AttackPose = FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_ATK1, false).PoseName;
		ChangeState(ePoseState.ATTACK1);

        // A laser ATK1 gets no one-shot sound because _EnableLaserAttack starts a looped one; the
        // beam itself starts only when the "atk" frame event fires.
        if (!IsLaserAttack(CFight.eAttackType.ATKTYPE_ATK1 ) )
        {
            AudioClip clip = FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_ATK1, false).Sound;
            CGameApp.App.PlaySound(clip);
        }
        else
        {
            m_bLaserAttack = true;
            m_LaserAttackType = CFight.eAttackType.ATKTYPE_ATK1;
        }
	}

	public override void Attack2()
	{
		if(!IsControlable())
			{
			return;
		}

        // Needs at least one ammo to start.
        if (m_Attr.AmmoNum == 0)
        {
            return;
        }

        AttackPose = FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_ATK2, false).PoseName;
        ChangeState(ePoseState.ATTACK2);

        if (!IsLaserAttack(CFight.eAttackType.ATKTYPE_ATK2))
        {
            // A normal ATK2 spends one ammo up front; a laser ATK2 instead spends ammo on each
            // damage tick in _OnLaserAttackDamage.
            --m_Attr.AmmoNum;

            AudioClip clip = FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_ATK2, false).Sound;
            CGameApp.App.PlaySound(clip);
        }
        else
        {
            m_bLaserAttack = true;
            m_LaserAttackType = CFight.eAttackType.ATKTYPE_ATK2;
        }
	}

    public bool IsLaserAttack(CFight.eAttackType type)
    {
        // Checks the non-extra skill for the type; the skill lookup result is used without a null
        // check.
        int skillType = FightAttr.GetSkill(type, false).m_SkillType;
        return skillType == (int)SkillUnitBase.eSkillType.LASER;
	}

	public bool IsLaserAttacking()
	{
		return m_bLaserAttack;
	}

	public void EndLaserAttack()
	{
        if (!m_bLaserAttack)
        {
            return;
        }

		// Ends whichever attack started the laser; with m_bLaserAttack false, nothing happens.
		if(m_LaserAttackType == CFight.eAttackType.ATKTYPE_ATK1)
		{
			EndAttack1();
		}
		else if(m_LaserAttackType ==  CFight.eAttackType.ATKTYPE_ATK2)
		{
			EndAttack2();
		}
	}

	public void EndAttack1()
	{
        // A non-laser ATK1 is left to finish its pose. This method does not check m_bLaserAttack,
        // so with a laser ATK1 skill it forces WAIT even when no beam is active.
        if (!IsLaserAttack(CFight.eAttackType.ATKTYPE_ATK1))
            return;

        _DisableLaserAttack();

        ChangeState(ePoseState.WAIT);

	}

	public void EndAttack2()
	{
        // Unlike EndAttack1, this also requires an active laser before switching back to WAIT.
        if (!IsLaserAttack(CFight.eAttackType.ATKTYPE_ATK2))
            return;

        if (!m_bLaserAttack)
            return;

        _DisableLaserAttack();

        ChangeState(ePoseState.WAIT , true);
	}

	public void ChargeAttack()
	{
		if(!IsControlable())
			{
			return;
		}

        PCSkillUnit skillunit = FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_CHARGE, false);

        // Requires ammo of at least the skill's cost, which is taken before the pose starts; with
        // a cost of 3 and 2 ammo, nothing happens.
        if (m_Attr.AmmoNum < skillunit.m_AmmoCost)
        {
            return;
        }

		m_Attr.AmmoNum -= skillunit.m_AmmoCost;
		
        AttackPose = skillunit.PoseName;

        ChangeState(ePoseState.CHARGEATTACK);

        AudioClip clip = skillunit.Sound;
        CGameApp.App.PlaySound(clip);
	}

    /// <summary>
    /// Counts SP attacks used since Init.
    /// </summary>
    int m_UseSpAttackCount = 0;
    public int UseSpAttackCount
    {
        get { return m_UseSpAttackCount; }
    }

    public int SpAttack()
    {
        // Returns 0 on success, 1 when the player cannot act, and 2 when the current job has no SP
        // charges left.
        if (!IsControlable())
            return 1;

        if (CGameApp.App.gameinfo.CurrentJobSpAttack <= 0)
        {
            return 2;
        }

        // One charge is spent before any effect; the actual SP effect is applied later by the
        // "spattack" frame event through _BeginSpAttack.
        CGameApp.App.gameinfo.AddCurrentJobSPAttack(-1, CJobInfo.CheckSPLimitType.Check);

        m_UseSpAttackCount++;

        // Tutorial levels do not count toward the stage's SP usage statistic.
        if (!CGameApp.App.gameinfo.IsTutorialLevel())
        {
            CGameStage.Inst.GameStageInfo.UseSP++;
        }

        ChangeState(ePoseState.SPATTACK);

        CGameStage.Inst.TweenBlack(1);

        // Global SP invincibility starts now, at launch, before the frame event applies the job's
        // SP effect.
        m_GlobalSpInvincibleDuration = CGlobal.GameInfoTable.GlobalSpAttackInvincibleTime;

        AudioClip clip = CGlobal.PCJobTable.m_Job[(int)m_Attr.Job].m_SpAttackLaunchSound;
        CGameApp.App.PlaySound(clip);

        return 0;
	}

#endregion

	void _OnHandleCommandTockens(string[] tokens)
	{
        int j;
        int count;

        j = 0;
        // Each handler returns how many tokens it consumed; unknown tokens return 0 and are
        // skipped one at a time, so the loop always advances. "sfx atk" makes two calls, each
        // consuming one token.
        while (j < tokens.Length)
        {
            count = _OnHandleCommand(tokens, j);
            if (count == 0)
            {
                ++j;
            }
            else 
            {
                j += count;
            }
        }
	}

	int _OnHandleCommand(string[] tokens, int i)
	{
		if(tokens[i] == "sfx")
		{
            _OnHandleSfx();
           
            return 1;
		}

		// Resolves the hit of the current attack pose, then sets AttackCount, which
		// IsChangeFaceable reads to lock facing. In any other pose the token is consumed with no
		// effect.
		if(tokens[i] == "atk")
		{
			if(PoseState == ePoseState.ATTACK1)
			{
				_AttackCount(CFight.eAttackType.ATKTYPE_ATK1, false);
				AttackCount = true;
            }
            else if (PoseState == ePoseState.ATTACK2)
            {
				_AttackCount(CFight.eAttackType.ATKTYPE_ATK2, false);
				AttackCount = true;
			}
            else if ( PoseState== ePoseState.CHARGEATTACK )
            {
				_AttackCount(CFight.eAttackType.ATKTYPE_CHARGE, false);
				AttackCount = true;
			}

			return 1;
		}
		if(tokens[i] == "spattack")
		{
			_BeginSpAttack(0);
			return 1;
		}
		// Same as "atk" but resolves the extra variant of each skill.
		if(tokens[i] == "extraatk")
		{
			if(PoseState == ePoseState.ATTACK1)
			{
                _AttackCount(CFight.eAttackType.ATKTYPE_ATK1, true);
				AttackCount = true;
			}
			else if (PoseState == ePoseState.ATTACK2)
			{
                _AttackCount(CFight.eAttackType.ATKTYPE_ATK2, true);
				AttackCount = true;
			}
            else if ( PoseState== ePoseState.CHARGEATTACK )
            {
                _AttackCount(CFight.eAttackType.ATKTYPE_CHARGE, true);
				AttackCount = true;
			}

			return 1;
		}
		return 0;
	}

    protected override void OnAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
	{
		// Split on single spaces; doubled spaces give empty tokens, which the command loop skips.
		string[] tokens = frame.eventInfo.Split(' ');
        _OnHandleCommandTockens(tokens);
	}
    
    
    void _OnHandleSfx()
	{
		// Plays the current attack pose's effect through _PlaySfx; any pose besides the three
		// attack poses plays nothing.
		if(PoseState == ePoseState.ATTACK1)
		{
			float offsetX = 0.0f;
			float offsetY = 0.0f;
            string attackSfx = FightAttr.GetAttackSfx(CFight.eAttackType.ATKTYPE_ATK1, false, ref offsetX, ref offsetY);
            if (!string.IsNullOrEmpty(attackSfx))
            {
                _PlaySfx(attackSfx, offsetX, offsetY);
            }
		}
		else if(PoseState == ePoseState.ATTACK2)
		{
			float offsetX = 0.0f;
			float offsetY = 0.0f;
            string attackSfx = FightAttr.GetAttackSfx(CFight.eAttackType.ATKTYPE_ATK2, false, ref offsetX, ref offsetY);
            if (!string.IsNullOrEmpty(attackSfx))
            {
                _PlaySfx(attackSfx, offsetX, offsetY);
            }
		}
		else if(PoseState == ePoseState.CHARGEATTACK)
		{
			float offsetX = 0.0f;
			float offsetY = 0.0f;
            string attackSfx = FightAttr.GetAttackSfx(CFight.eAttackType.ATKTYPE_CHARGE, false, ref offsetX, ref offsetY);
            if (!string.IsNullOrEmpty(attackSfx))
            {
                _PlaySfx(attackSfx, offsetX, offsetY);
            }
		}
	}

   
	void _AttackCount(CFight.eAttackType type, bool ExtraAttack)
	{
        PCSkillUnit skillunit = FightAttr.GetSkill(type, ExtraAttack);

        if (skillunit == null)
            return;

        int skillType = skillunit.m_SkillType;
        int attackLine = skillunit.m_AttackLine;
		// DELAY skills hit at once within an x range in front of the player, starting FlyItemX
		// away and reaching Range further. Facing right at x=100 with FlyItemX 20 and Range 80
		// gives [120,200]; facing left gives [0,80].
		if (skillType == (int)SkillUnitBase.eSkillType.DELAY)
		{
			float dist = GetAttackDistance(type, ExtraAttack);

			float attackminpos, attackmaxpos;
			if(FaceRight)
			{
                attackminpos = transform.position.x + skillunit.FlyItemX;
                attackmaxpos = transform.position.x + dist + skillunit.FlyItemX;;
			}
			else
			{
                attackmaxpos = transform.position.x - skillunit.FlyItemX;
				attackminpos = transform.position.x - dist - skillunit.FlyItemX;
			}

            // The push direction follows facing, but a non-zero FlyItemX sets it to 0 so
            // ExecuteAttackCount pushes each target away from the middle of the range instead.
            float directValue = FaceRight ? 1 : -1;

            if (skillunit.FlyItemX != 0.0f)
            {
                directValue = 0.0f;
            }

            ExecuteAttackCount(AtFirstLine, type , attackLine , attackminpos, attackmaxpos, directValue, ExtraAttack);

            if (skillunit.ShakeCamera)
            {
                CGameStage.Inst.GameLevelCamera.Shake(0.5f);
            }
		}
		else if (skillType == (int)SkillUnitBase.eSkillType.CHASE)
		{
            float offsetX = 0.0f, offsetY = 0.0f;
            string sfxType = FightAttr.GetFlyItemName(type, ExtraAttack, ref offsetX, ref offsetY);

            float freezeCameraSec = 0.0f;
			for(int i = 0 ; i < skillunit.m_FlyItemAmount ; ++i)
			{
				CFlyItem item = new CFlyItem();
				float pitemx = FaceRight ? transform.position.x + offsetX : transform.position.x - offsetX;
                float pitemy = transform.position.y + offsetY;
                float dir = FaceRight ? 1.0f : -1.0f;

                item.Init(sfxType, skillunit.FlyItemSize, pitemx, pitemy, AtFirstLine, dir, skillunit.FlyItemSpeed);
				item.OwnerType = CFight.eFightObjType.PC;
                item.AttackType = type;
                item.ExtraAttack = ExtraAttack;
                item.AttackLine = skillunit.m_AttackLine;

                pitemx = pitemx + dir * 400.0f;
                item.DestPos = pitemx; 
				CGameStage.Inst.InsertFlyItem(item, freezeCameraSec);
                freezeCameraSec += skillunit.m_FlyItemDelayTime;
            }

            if (skillunit.ShakeCamera)
            {
                CGameStage.Inst.GameLevelCamera.Shake(0.5f);
            }
		}
        else if (skillType == (int)SkillUnitBase.eSkillType.LASER)
		{
            // LASER skills start the beam effect and looped sound; damage then ticks from Update.
            _EnableLaserAttack(skillunit);
        }
	}

   
	/// <summary>
	/// Returns how many objects were hit: monsters, boss fists, and countered or destroyed fly
	/// items. An AttackLine below 2 limits hits to the line given by bFirstLine; 2 or more reaches
	/// both lines.
	/// </summary>
	public int ExecuteAttackCount(bool bFirstLine, CFight.eAttackType type, int AttackLine, float attackminpos, float attackmaxpos, float Direction, bool ExtraAttack)
	{
        CDamageUnit damageUnit = null;

        float attackmiddlepos = 0.0f;
        // With Direction 0, each target is pushed away from the middle of the attack range.
        if (Direction == 0.0f)
        {
            attackmiddlepos = (attackminpos + attackmaxpos) * 0.5f;
        }

        PCSkillUnit skillunit = FightAttr.GetSkill(type, ExtraAttack);
        if (skillunit == null)
            return 0;

        int countValue = 0;
		var Monsters = CGameStage.Inst.MonsterSystem.Data;
		foreach(var monster_kv in Monsters)
		{
            if(AttackLine < 2)
            {
                if (bFirstLine != monster_kv.Value.AtFirstLine)
                    continue;
            }

            if (!monster_kv.Value.IsHitable())
				continue;
			Vector2 bound = monster_kv.Value.GetBoundX();

			if(!CMath.IsInside(attackminpos, attackmaxpos, bound.x, bound.y))
				continue;

            // One damage unit is built on the first hit and reused for every later target, so its
            // Direction is overwritten per monster.
            if (damageUnit == null)
            {
                damageUnit = new CDamageUnit(CFight.eFightObjType.PC);
                damageUnit.Damage = m_Attr.GetDamage(type, ExtraAttack);
                damageUnit.HitNum = skillunit.HitNum;
                damageUnit.DamageIncreaseRate = skillunit.DamageIncreaseRate;
                damageUnit.KnockbackDistance = m_Attr.GetKnockbackDistance(type);
                damageUnit.AttackType = type;
                damageUnit.FreezeEffectTime = m_Attr.GetEffectFreezeTime(type);
            }
            if (Direction == 0.0f)
            {
                damageUnit.Direction = attackmiddlepos < monster_kv.Value.transform.position.x ? 1 : -1;
            }
            else
            {
                damageUnit.Direction = Direction;
            }

			bool isDead = false;
			monster_kv.Value.OnHit(damageUnit, ref isDead);

            // Hit effects play only on monsters that survive and only for non-laser skills; the
            // effect height uses the player's own line.
            if( !isDead && skillunit.m_SkillType != ((int)SkillUnitBase.eSkillType.LASER))
            {
                float hitSfxY = AtFirstLine ? CGlobal.m_HitSfxHeight.x + monster_kv.Value.transform.position.y : CGlobal.m_HitSfxHeight.y + monster_kv.Value.transform.position.y;
                 
                string hitsfx = FightAttr.GetHitSfx(type, ExtraAttack);
                CGameStage.Inst.PlaySfx(hitsfx, monster_kv.Value.transform.position.x, hitSfxY, monster_kv.Value.AtFirstLine);
            }

            ++countValue;
        }

        CBossSystem boss = CGameStage.Inst.BossSystem;
		if(boss != null)
		{
		    // Each boss has two fist slots of each kind. A unit first built here carries no freeze
		    // time and uses Direction as given; one already built for a monster is reused with its
		    // last direction.
		    for( int i=0; i< 2; ++i )
		    {
                CBossFist1 fist1 = boss.Fist1[i];
                if (fist1 == null)
                    continue;
                if (!fist1.EnableAttack || !fist1.Active)
                {
                    continue;
                }

                if (AttackLine < 2 && (bFirstLine != fist1.AtFirstLine))
                    continue;

                float halfx = fist1.width * 0.5f;
                float xmin = fist1.transform.position.x - halfx;
                float xmax = fist1.transform.position.x + halfx;
                if (!CMath.IsInside(attackminpos, attackmaxpos, xmin, xmax))
                    continue;

                if (damageUnit == null)
                {
                    damageUnit = new CDamageUnit(CFight.eFightObjType.PC);
                    damageUnit.Damage = m_Attr.GetDamage(type, ExtraAttack);
                    damageUnit.HitNum = skillunit.HitNum;
                    damageUnit.DamageIncreaseRate = skillunit.DamageIncreaseRate; 
                    damageUnit.KnockbackDistance = m_Attr.GetKnockbackDistance(type);
                    damageUnit.AttackType = type;
                    damageUnit.Direction = Direction;
                }
                ++countValue;

                fist1.OnHit(damageUnit);         
		    }

            for (int i = 0; i < 2; ++i)
            {
                CBossFist2 fist2 = boss.Fist2[i];
                if (fist2 == null)
                    continue;
                if (!fist2.Active)
                {
                    continue;
                }

                if (AttackLine < 2 && (bFirstLine != fist2.AtFirstLine))
                    continue;

                float halfx = fist2.width * 0.5f;
                float xmin = fist2.transform.position.x - halfx;
                float xmax = fist2.transform.position.x + halfx;
                if (!CMath.IsInside(attackminpos, attackmaxpos, xmin, xmax))
                    continue;

                if (damageUnit == null)
                {
                    damageUnit = new CDamageUnit(CFight.eFightObjType.PC);
                    damageUnit.Damage = m_Attr.GetDamage(type, ExtraAttack);
                    damageUnit.HitNum = skillunit.HitNum;
                    damageUnit.DamageIncreaseRate = skillunit.DamageIncreaseRate; 
                    damageUnit.KnockbackDistance = m_Attr.GetKnockbackDistance(type);
                    damageUnit.AttackType = type;
                    damageUnit.Direction = Direction;
                }
                ++countValue;

                fist2.OnHit(damageUnit);
            }
		}
		var counterType = FightAttr.GetSkillCounterType(type, ExtraAttack);
		// COUNTER hands each overlapping projectile to the player: owner, attack type and a target
		// 400 units along its own direction. Only DELAY skills can counter several; any other
		// skill stops after the first.
		if(counterType == SkillUnitBase.eCounterType.COUNTER)
		{
			var FlyItems = CGameStage.Inst.FlyItemList;
			foreach( CFlyItem item in FlyItems )
			{
                if (AttackLine < 2)
                {
                    if (bFirstLine != item.AtFirstLine)
                        continue;
                }

				if(!item.IsHitable())
					continue;
				Vector2 bound = item.GetBoundX();
				if(!CMath.IsInside(attackminpos, attackmaxpos, bound.x, bound.y))
					continue;
				item.Counter();

                float dir = item.Direction;
                item.OwnerType = CFight.eFightObjType.PC;
                item.AttackType = type;
                item.DestPos = item.transform.position.x + dir * 400.0f;

                float hitSfxY = item.transform.position.y;
                string hitsfx = FightAttr.GetHitSfx(type, ExtraAttack);
                CGameStage.Inst.PlaySfx(hitsfx, item.transform.position.x, hitSfxY, item.AtFirstLine);

                ++countValue;

                if (skillunit.m_SkillType != ((int)SkillUnitBase.eSkillType.DELAY))
                {
                    break;
                }
			}
		}
        else if (counterType == SkillUnitBase.eCounterType.DESTROY)
        {
            var FlyItems = CGameStage.Inst.FlyItemList;
            foreach (CFlyItem item in FlyItems)
            {
                if (AttackLine < 2)
                {
                    if (bFirstLine != item.AtFirstLine)
                        continue;
                }

                if (!item.IsHitable())
                    continue;
                Vector2 bound = item.GetBoundX();
                if (!CMath.IsInside(attackminpos, attackmaxpos, bound.x, bound.y))
                    continue;
                item.TryDestroy();

                float hitSfxY = item.transform.position.y;
                string hitsfx = FightAttr.GetHitSfx(type, ExtraAttack);
                CGameStage.Inst.PlaySfx(hitsfx, item.transform.position.x, hitSfxY, item.AtFirstLine);

                ++countValue;

                if (skillunit.m_SkillType != ((int)SkillUnitBase.eSkillType.DELAY))
                {
                    break;
                }
            }

        }
        return countValue;
	}

	public void OnDrawGizmos()
	{
		// Debug drawing: the red box is the ATK1 range, its near edge FlyItemX ahead for DELAY
		// skills, matching the range in _AttackCount; the green box is the body, 2 times HalfBound
		// wide. Both are 70 units tall, raised by 35.
		if(m_Sprite != null)
		{
	        Gizmos.color = new Color(1.0f, 0.0f, 0.0f, 0.5f); 
            Vector3 pos = transform.position;

            PCSkillUnit skillunit = FightAttr.GetSkill(CFight.eAttackType.ATKTYPE_ATK1, false);
            float halfx = skillunit.Range * 0.5f;
            float flyItemX = 0.0f;
            if (skillunit.m_SkillType == ((int)SkillUnitBase.eSkillType.DELAY))
            {
                flyItemX = skillunit.FlyItemX;
            }
			if(FaceRight)
				{
				pos.x += (halfx + flyItemX);
			}
			else
				{
				pos.x -= (halfx + flyItemX);
			}

			pos.y += 35.0f;
            Gizmos.DrawWireCube(pos, new Vector3(halfx * 2, 70, 1));

            Gizmos.color = new Color(0.0f, 1.0f, 0.0f, 0.5f);
			Vector3 bodypos = transform.position;
			bodypos.y += 35.0f;
            Gizmos.DrawWireCube(bodypos, new Vector3(m_Attr.HalfBound * 2, 70, 1));
		}
	}

	protected override float _GetZLayerSetting(bool bFirstLine)
	{
		// The second line is drawn at the player depth plus the line offset.
		if(bFirstLine)
			{
			return CGlobal.m_PCZ;
		}
		return CGlobal.m_PCZ + CGlobal.m_SecondLineOffset;
	}



	public override Vector2 GetBoundX()
	{
		// The bound is [x - HalfBound, x + HalfBound]; before the sprite exists, a fixed (0,1) is
		// returned.
		if(m_Sprite == null)
			return new Vector2(0.0f, 1.0f);
		return new Vector2(transform.position.x - m_Attr.HalfBound, transform.position.x + m_Attr.HalfBound);
	}

    public void RecoverStatus()
    {
        // Restores attributes and returns to a standing WAIT without moving the player, changing
        // line or clearing invincibility.
        FinishTween();

        if (m_Attr != null)
        {
            m_Attr.Restore();
        }
        StopMove(true);
        ChangeState(ePoseState.WAIT, true);
    }

	public void RestoreStatus()
	{
        // Does the same as RecoverStatus, then ends any line change, sets the first line,
        // teleports to x = -100 at the scene's start height, calls FaceTo(true) and clears
        // personal invincibility; the global SP timer is kept.
        FinishTween();

        if (m_Attr != null)
        {
            m_Attr.Restore();
        }
		StopMove(true);
		ChangeState(ePoseState.WAIT, true);
		m_bChangingLine = false;
		SetLine(true);
		Teleport(-100.0f, CScene.InitPoint.y);
		FaceTo(true);

		m_InvincibleDuration = 0.0f;
		
	}

	public void SetDead()
	{
		// HP is zeroed first so IsDead is already true during the calls that follow.
		m_Attr.HP = 0;
		StopMove(false);
		ChangeState(ePoseState.DEAD);
        // Hiding the charge effect also turns both regenerations off.
        EnableChargeSfx(0, false);
        if( m_bLaserAttack )
        {
            // The laser is stopped directly rather than through EndLaserAttack, so the DEAD state
            // is not replaced by WAIT.
            _DisableLaserAttack();
        }

        AudioClip clip = CGlobal.PCJobTable.m_Job[(int)m_Attr.Job].m_DeadSound;
        CGameApp.App.PlaySound(clip);

        // The stage is told last, after the state, effects and sound are settled.
        CGameStage.Inst.OnPlayerDead();
    }

	public bool IsDead()
	{
		return m_Attr.HP <= 0;
	}

	public bool IsHitable()
	{
		// The player cannot be hit while dead or while moving between lines.
		if(IsDead() || m_bChangingLine)
			{
			return false;
		}

		return true;
	}

    public bool IsChangelinable()
    {
        if(m_ChangeLineCooldownTimeCount > 0.0f)
        {
            return false;
        }

        if (!IsControlable())
        {
            return false;
        }

        return true;
    }

    public void OnHit(CDamageUnit unit)
    {
        // Hits on a dead or invincible player are ignored without any feedback.
        if (IsDead())
            return;
        if (Invincible)
            return;

        if (CGameApp.App.gameinfo.IsTutorialLevel())
        {
            // Tutorial damage uses level and sub-level 1 in the formula; other levels pass the
            // current level ids.
            int dvalue = CFight.NormalDamageCount(unit.Damage, m_Attr.Defense, m_Attr.MaxHP,1, 1, unit.DamageOwnerType, CFight.eFightObjType.PC, unit.AttackType, unit.HitNum, unit.DamageIncreaseRate, m_Attr.DamageReduceRate);
            m_Attr.HP -= dvalue;

            CGameStage.Inst.TextLabel.Create(Position,string.Format("-" + dvalue.ToString()), Color.red );
        }
        else 
        {
            int dvalue = CFight.NormalDamageCount(unit.Damage, m_Attr.Defense, m_Attr.MaxHP, CGameStage.Inst.gamelevel.m_LevelID, CGameStage.Inst.gamelevel.m_SubLevelID, unit.DamageOwnerType, CFight.eFightObjType.PC, unit.AttackType, unit.HitNum, unit.DamageIncreaseRate, m_Attr.DamageReduceRate);
            m_Attr.HP -= dvalue;

            CGameStage.Inst.TextLabel.Create(Position, string.Format("-" + dvalue.ToString()), Color.red);
        }

        if (m_Attr.HP <= 0)
        {
            // A stocked potion is used up to refill HP, so the player survives this hit and the
            // potion UI state is set to 1.
            if (CGameStage.Inst.PotionSlot > 0)
            {
                m_Attr.FullHP();
                CGameStage.Inst.PotionSlot = 0;

                CGameStage.Inst.TextLabel.Create(Position, "+" + m_Attr.MaxHP.ToString(), new Color(154f / 255, 252f / 255, 135f / 255));
                CGameApp.App.PlaySound(CGlobal.GameInfoTable.GetRewardSound);

                CGameStage.Inst.uifightstage.PotionState = 1;
            }
            else
            {
                SetDead();
            }

        }
        else
        {

            AudioClip clip = m_JobUnit.m_HurtSound;

            CGameApp.App.PlaySound(clip);

            ChangeState(ePoseState.HURT);

            // Knockback is applied only when the player is more than HalfBound inside both camera
            // bounds. With left bound 0 and HalfBound 20, a player at x = 15 gets none; the tween
            // target is x + Direction times KnockbackDistance over 0.3 seconds.
            if (transform.position.x > CGameStage.Inst.GameLevelCamera.GetLeftBound() + m_Attr.HalfBound)
            {
                if (transform.position.x < CGameStage.Inst.GameLevelCamera.GetRightBound() - m_Attr.HalfBound)
                {
                    TweenTranslateX(transform.position.x, transform.position.x + unit.Direction * unit.KnockbackDistance, 0.3f);
                }
            }
        }
    }

    /// <summary>
    /// -1 means no charge effect is showing; otherwise this holds the type last shown, 0 or any
    /// other value.
    /// </summary>
    int m_ChargeSfxType = -1;
	int m_ChargeSfxID = -1;
    int m_DashSfxID = -1;
    public void EnableChargeSfx(int type, bool bShow)
	{
        // Showing the type already shown, or hiding when nothing is shown, does nothing, so
        // callers may call this every frame.
        if (bShow)
        {
            if (m_ChargeSfxType == type)
                return;
        }
        else 
        {
            if (m_ChargeSfxType == -1)
                return;
        }

		if(bShow)
		{
            if (type == 0)
            {
                // The previous effect id is passed back in, and type 0 and other types use
                // different effects and looped sounds on the same channel.
                m_ChargeSfxID = PlaySfx(m_ChargeSfxID, "e_002", transform.position.x, transform.position.y + CGlobal.ChargeSfxHeight, 0.0f, false);

                CGameApp.App.PlayLoopSound(CBGMList.eSOUNDCHANNEL.CHARGE, CGlobal.PCJobTable.m_ChargeSound1);
            }
            else 
            {
                m_ChargeSfxID = PlaySfx(m_ChargeSfxID, "e_003", transform.position.x, transform.position.y + CGlobal.ChargeSfxHeight, 0.0f, false);

                CGameApp.App.PlayLoopSound(CBGMList.eSOUNDCHANNEL.CHARGE, CGlobal.PCJobTable.m_ChargeSound2);
            }

            m_ChargeSfxType = type;
                
            {
                // Showing a charge effect turns on each regeneration whose rate is positive;
                // hiding it turns both off.
                if (m_Attr.GetHPRecoverRate() > 0)
                {
                    HPRecoverEnabled = true;
                }
            }

            {
                if (m_Attr.GetEnergyRecoverRate() > 0)
                {
                    EnergyRecoverEnabled = true;
                }

            }
		}
        else
		{
			ShowSfx(m_ChargeSfxID, false);
            CGameApp.App.StopSound(CBGMList.eSOUNDCHANNEL.CHARGE);
            m_ChargeSfxType = -1;
			HPRecoverEnabled = false;
			EnergyRecoverEnabled = false;
		}
	}
    protected override void OnAnimationComplete(tk2dAnimatedSprite sprite, int clipId)
    {
        ePoseState state = m_PoseState;
        switch (state)
        {
            case ePoseState.CHANGE_LINE:
                // The cooldown is added rather than assigned, so a slightly negative leftover
                // shortens it: -0.01 with a 0.5 cooldown gives 0.49.
                m_ChangeLineCooldownTimeCount += CGlobal.m_ChangeLineCooldown;
                break;
            case ePoseState.DASH:
                break;
        }
        // The base handler runs after the cooldown update.
        base.OnAnimationComplete(sprite, clipId);
    }
	public bool IsVisibleByMob()
	{
		// Monsters can see the player only in the Normal game state.
		if(CGameStage.Inst.gamestate != CGameStage.eGameState.Normal)
			return false;
		return true;
	}

	void _BeginSpAttack(int state)
	{
		// Only state 0 is handled; the job's SP type 0, 1 or 2 picks invincibility, freeze or
		// _SpAttackKill, and any other value plays only the launch effect.
		if(state == 0)
		{
			CGameStage.Inst.PlaySfx("e_005", transform.position.x, transform.position.y + 120.0f, AtFirstLine);

			var SPAttackType = CGlobal.PCJobTable.m_Job[(int)m_Attr.Job].m_SpAttackType;
			if(SPAttackType == 0)
			{
				_SpAttackInvincible();
			}
			else if (SPAttackType == 1)
			{
				_SpAttackFreeze();
			}
            else if (SPAttackType == 2)
            {
                _SpAttackKill();
            }
		}
	}

     

    void _SpAttackKill()
    {
        bool bFeedback = false;
        CDamageUnit damageUnit = null;
        var Monsters = CGameStage.Inst.MonsterSystem.Data;
        foreach (var monster_kv in Monsters)
        {
            // Only on-screen, hitable monsters that accept SP attacks are affected; one damage
            // unit is shared by all of them.
            if (!monster_kv.Value.IsHitable())
                continue;

            if (!monster_kv.Value.CanBeEffectedSPAttack())
                continue;

            if (!monster_kv.Value.IsInsideScreen())
                continue;

            if (damageUnit == null)
            {
                damageUnit = new CDamageUnit(CFight.eFightObjType.PC);
            }
            damageUnit.Damage = 99999;
            damageUnit.AttackType = CFight.eAttackType.ATKTYPE_SPATTACK;
            monster_kv.Value.OnHit(damageUnit);

            float hitSfxY = monster_kv.Value.transform.position.y - CGlobal.m_SpAttackHitSfxOffset;
            // The second effect's height uses the player's line, while the first uses the
            // monster's position minus the SP offset.
            float pz = AtFirstLine ? CGlobal.m_SpAttackHitSfxHeight.x + monster_kv.Value.transform.position.y : CGlobal.m_SpAttackHitSfxHeight.y + monster_kv.Value.transform.position.y;
            CGameStage.Inst.PlaySfx("e_006", monster_kv.Value.transform.position.x, hitSfxY, monster_kv.Value.AtFirstLine);

            // Type 0 monsters also get the second effect and are hidden.
            if (monster_kv.Value.FightAttr.DataEntry.m_Type == 0)
            {
                CGameStage.Inst.PlaySfx("e_007", monster_kv.Value.transform.position.x, pz, monster_kv.Value.AtFirstLine, 1.5f);
                monster_kv.Value.show = false;
            }

            bFeedback = true;
        }

        // Bosses are handled separately; the hit sound plays once if anything at all was affected.
        if (_SpAttackBoss())
            bFeedback = true;

        if (bFeedback)
        {
            AudioClip clip = CGlobal.PCJobTable.m_Job[(int)m_Attr.Job].m_SpAttackHitSound;
            CGameApp.App.PlaySound(clip);
        }
    }
	void _SpAttackFreeze()
	{
		bool bFeedback = false;
		CDamageUnit damageUnit = null;
		var Monsters = CGameStage.Inst.MonsterSystem.Data;
        foreach (var monster_kv in Monsters)
        {
			if(!monster_kv.Value.IsHitable())
				continue;

            if (!monster_kv.Value.CanBeEffectedSPAttack())
                continue;

            if (!monster_kv.Value.IsInsideScreen())
                continue;
				
			if(damageUnit == null)
				{
				damageUnit = new CDamageUnit(CFight.eFightObjType.PC);
				}
            var monsterType = monster_kv.Value.FightAttr.DataEntry.m_Type;
            // Type 0 monsters take no damage but lose AI, enter FREEZE1 and are hidden; type 1
            // monsters take the large fixed damage.
            if (monsterType == 0)
            {
                damageUnit.Damage = 0;
            }
            else if (monsterType == 1)
            {
                damageUnit.Damage = 99999;
            }
            damageUnit.AttackType = CFight.eAttackType.ATKTYPE_SPATTACK;
			monster_kv.Value.OnHit(damageUnit);

            float hitSfxY = monster_kv.Value.transform.position.y - CGlobal.m_SpAttackHitSfxOffset;
            float pz = AtFirstLine ? CGlobal.m_SpAttackHitSfxHeight.x + monster_kv.Value.transform.position.y : CGlobal.m_SpAttackHitSfxHeight.y + monster_kv.Value.transform.position.y;
            CGameStage.Inst.PlaySfx("e_006", monster_kv.Value.transform.position.x, hitSfxY, monster_kv.Value.AtFirstLine);

            if (monsterType == 0)
            {
                // The freeze effect is attached to the monster itself, unlike the stage-level
                // effect played just above.
                monster_kv.Value.PlaySfx(-1, "e_007", monster_kv.Value.transform.position.x, pz, 0.0f, true);
                monster_kv.Value.DisableAI = true;
                monster_kv.Value.ChangeState(CCharacter.ePoseState.FREEZE1);
                monster_kv.Value.show = false;
            }

			bFeedback = true;
		}


        if (_SpAttackBoss())
            bFeedback = true;

        if (bFeedback)
        {
            AudioClip clip = CGlobal.PCJobTable.m_Job[(int)m_Attr.Job].m_SpAttackHitSound;
            CGameApp.App.PlaySound(clip);
        }
	}

	void _SpAttackInvincible()
	{
        float hitSfxY = transform.position.y - CGlobal.m_SpAttackHitSfxOffset;
        CGameStage.Inst.PlaySfx("e_006", transform.position.x, hitSfxY, AtFirstLine);

        float SpAttackInvincibleTime = FightAttr.SpAttackInvincibleTime;
		// Invincibility adds to any time left, and the colour tween runs for the full new
		// duration.
		m_InvincibleDuration += SpAttackInvincibleTime;
		TweenColor(new Vector3(0, 0, 1), new Vector3(1, 0, 0), 0.2f, m_InvincibleDuration);

        CGameStage.Inst.uifightstage.InvincibleTime.Enable();

        AudioClip clip = CGlobal.PCJobTable.m_Job[(int)m_Attr.Job].m_SpAttackHitSound;
        CGameApp.App.PlaySound(clip);
    }

    bool _SpAttackBoss()
    {
        bool bFeedback = false;
        CDamageUnit damageUnit = null;
        CBossSystem boss = CGameStage.Inst.BossSystem;

        if (boss != null)
        {
            // Each active fist gets only an effect; the boss takes one OnHit with a single unit if
            // any fist qualified. No line filter applies here, unlike ExecuteAttackCount.
            for (int i = 0; i < 2; ++i)
            {
                CBossFist1 fist1 = boss.Fist1[i];
                if (fist1 == null)
                    continue;
                if (!fist1.EnableAttack || !fist1.Active)
                {
                    continue;
                }

                if (damageUnit == null)
                {
                    damageUnit = new CDamageUnit(CFight.eFightObjType.PC);
                    damageUnit.Damage = 99999;
                    damageUnit.AttackType = CFight.eAttackType.ATKTYPE_SPATTACK;
                }
                bFeedback = true;
                float hitSfxY = fist1.transform.position.y - CGlobal.m_SpAttackHitSfxOffset;
                CGameStage.Inst.PlaySfx("e_006", fist1.transform.position.x, hitSfxY, fist1.AtFirstLine);
            }

            for (int i = 0; i < 2; ++i)
            {
                CBossFist2 fist2 = boss.Fist2[i];
                if (fist2 == null)
                    continue;
                if (!fist2.Active)
                {
                    continue;
                }

                if (damageUnit == null)
                {
                    damageUnit = new CDamageUnit(CFight.eFightObjType.PC);
                    damageUnit.Damage = 99999;
                    damageUnit.AttackType = CFight.eAttackType.ATKTYPE_SPATTACK;
                }
                bFeedback = true;
                float hitSfxY = fist2.transform.position.y - CGlobal.m_SpAttackHitSfxOffset;
                CGameStage.Inst.PlaySfx("e_006", fist2.transform.position.x, hitSfxY, fist2.AtFirstLine);
            }

            if (bFeedback)
            {
                boss.OnHit(damageUnit);
            }
        }

        return bFeedback;
    }

	void _EnableLaserAttack(SkillUnitBase skillunit)
	{
        // The skill is kept so OnFaceChange can rebuild the effects when the player turns.
        m_LaserAttackSkillUnit = skillunit;
        // The three effects are created once and reused by later lasers.
        if(m_LaserSfx1 == null)
		{
			m_LaserSfx1 = new CSfx();
			m_LaserSfx2 = new CSfx();
            m_LaserSfx3 = new CSfx();
		}
        _SetupLaserAttack(skillunit);

        m_LaserSfx3PosX = skillunit.m_FlyItemSpeed;

		m_LaserAttackPeriod = skillunit.m_FlyItemDelayTime;
        // The first damage tick comes one full period after the beam appears.
        m_LaserAttackCount = m_LaserAttackPeriod;

        m_LaserMultiTarget = skillunit.m_MultiTarget;

        CGameApp.App.PlayLoopSound(CBGMList.eSOUNDCHANNEL.LASERATTACK, skillunit.Sound);

	}

    void _SetupLaserAttack(SkillUnitBase skillunit)
	{
        float offsetX = 0.0f, offsetY = 0.0f;
		// Uses m_LaserAttackType, which Attack1 or Attack2 set before the frame event led here.
		string attacksfx = FightAttr.GetAttackSfx(m_LaserAttackType, false, ref offsetX, ref offsetY);
        float dir = FaceRight ? 1 : -1;
        // X offsets are mirrored by facing; the z position is then forced to a fixed layer by
        // translating the difference.
        m_LaserSfx1.Init(attacksfx, transform.position.x + offsetX * dir, transform.position.y + offsetY, true);
        m_LaserSfx1.transform.Translate(0, 0, CGlobal.m_LASERTSFX1Z - m_LaserSfx1.transform.position.z);
        m_LaserSfx1.FaceRight = FaceRight;
        // The muzzle effect and the beam are parented to the player and follow it; the hit effect
        // is not, and _UpdateLasterWidth moves it each frame.
        m_LaserSfx1.transform.parent = transform;

        float flyItemOffsetX = 0.0f, flyItemOffsetY = 0.0f;
        string flyItemSfx = FightAttr.GetFlyItemName(m_LaserAttackType, false, ref flyItemOffsetX, ref flyItemOffsetY);
        m_LaserSfx2.Init(flyItemSfx, transform.position.x + flyItemOffsetX * dir, transform.position.y + flyItemOffsetY, true);
        m_LaserSfx2.transform.Translate(0, 0, CGlobal.m_LASERTSFX2Z - m_LaserSfx2.transform.position.z);
        m_LaserSfx2PosX = flyItemOffsetX;
        m_LaserSfx2.transform.parent = transform;
        m_LaserSfx2.FaceRight = FaceRight;

        {
            string laserHitSfx = FightAttr.GetLaserHitSfx(m_LaserAttackType, false);
            m_LaserSfx3.Init(laserHitSfx, transform.position.x + offsetX * dir, transform.position.y + offsetY, AtFirstLine);
            m_LaserSfx3.transform.Translate(0, 0, CGlobal.m_LASERTSFX3Z - m_LaserSfx3.transform.position.z);
            m_LaserSfx3.FaceRight = FaceRight;
        }
	}

    protected override void OnFaceChange()
    {
        // A running beam is rebuilt on turning so the effects point the new way.
        if (IsLaserAttacking() && m_LaserSfx1 != null && m_LaserSfx1.Playing)
        {
            _SetupLaserAttack(m_LaserAttackSkillUnit);
        }
    }

	void _DisableLaserAttack()
	{
		// Effects are stopped only if playing, but the looped sound and the flag are always
		// cleared; the pose is not changed here.
		if(m_LaserSfx1 != null && m_LaserSfx1.Playing)
		{
			m_LaserSfx1.Playing = false;
			m_LaserSfx2.Playing = false;
            m_LaserSfx3.Playing = false;
		}
        
		CGameApp.App.StopSound(CBGMList.eSOUNDCHANNEL.LASERATTACK);
		m_bLaserAttack = false;
	}

	// if Positive is true, a <= b
	bool LessAndEqual(float a, float b, bool Positive)
	{
		// With Positive false the comparison flips, so the laser search code finds furthest
		// objects with the same calls it uses for nearest.
		if(Positive)
			return a <= b;
		else
			return a >= b;
	}

	// if Positive is true, a < b
	bool Less(float a, float b, bool Positive)
	{
		if(Positive)
			return a < b;
		else
			return a > b;
	}

	void _UpdateLasterWidth(out CLaserTarget res, SkillUnitBase.eCounterType CounterType , bool bClosed)
	{
        // bClosed = true, closed target *->[]
        // bClosed = false, further target []->*

        float closedist, bossdist, flyitemdist;
        // In nearest mode, a huge default keeps fly items from winning when they are not searched;
        // in furthest mode, 0 does the same.
        flyitemdist = 9999999.0f;
        if (!bClosed)
            flyitemdist = 0;

        CMonster closemonster = _GetCloseMonster(AtFirstLine, transform.position.x, FaceRight, out closedist , bClosed);
        CBossFist closeboss = _GetCloseBoss(AtFirstLine, transform.position.x, FaceRight, out bossdist, bClosed);
		CFlyItem closeflyitem = null;

        if (CounterType == SkillUnitBase.eCounterType.DESTROY)
        {
            closeflyitem = _GetCloseFlyItem(AtFirstLine, transform.position.x, FaceRight, out flyitemdist, bClosed);
        }
		
		// With no target, the beam is drawn at a fixed scale of 65 and the hit effect is hidden.
		if(closemonster == null && closeboss == null && closeflyitem == null)
		{
			m_LaserSfx2.sprite.transform.localScale = new Vector3(65.0f, 1.0f, 1);
            m_LaserSfx3.Show(false);
			
			res = null;
			return ;
		}

		Vector2 bound;
		float hposition;
        CLaserTarget target;

		// Picks between boss, monster and fly item by distance. Ties favour the boss over a
		// monster and a fly item over either; an absent candidate keeps its default distance, so
		// it cannot win.
		if(LessAndEqual(bossdist, closedist, bClosed))
		{
            if (LessAndEqual(flyitemdist, bossdist, bClosed))
			{
				bound = closeflyitem.GetBoundX();
				hposition = closeflyitem.transform.position.x;
                target = new CLaserTarget(closeflyitem);
			}
			else
			{
				bound = closeboss.GetBoundX();
				hposition = closeboss.transform.position.x;
                target = new CLaserTarget(closeboss);
			}
		}
		else
		{
			if(LessAndEqual(flyitemdist, closedist, bClosed))
			{
				bound = closeflyitem.GetBoundX();
				hposition = closeflyitem.transform.position.x;
                target = new CLaserTarget(closeflyitem);
			}
			else
			{
				bound = closemonster.GetBoundX();
				hposition = closemonster.transform.position.x;
                target = new CLaserTarget(closemonster);
			}
		}

        float skewing;

		// Beam length runs from the beam's own offset to the target's near edge. Facing right at x
		// = 100 with target edge 300 and offset 40 gives 160, so the scale is 16.
		if(FaceRight)
			skewing = bound.x - transform.position.x - m_LaserSfx2PosX;
		else
			skewing = transform.position.x - bound.y - m_LaserSfx2PosX;


        int posx;

		// On the second line, the length is divided by the line's scale value before truncating to
		// an int, with a minimum of 1.
		if(!AtFirstLine)
			posx = (int)(skewing / CGlobal.Line2ScaleValue);
		else
			posx = (int)skewing;
            
        if (posx < 1)
        {
            posx = 1;
        }

        m_LaserSfx2.sprite.transform.localScale =  new Vector3(posx * 0.1f, 1.0f, 1);

        m_LaserSfx3.Show(true);
        float dirValue  = FaceRight ? 1.0f : -1.0f;
        // The hit effect is moved to the target's centre plus m_LaserSfx3PosX in the facing
        // direction.
        m_LaserSfx3.sprite.transform.Translate(hposition - m_LaserSfx3.sprite.transform.position.x + m_LaserSfx3PosX * dirValue , 0.0f , 0.0f); 

        res = target;
	}

	CMonster _GetCloseMonster(bool bAtFirstLine, float x, bool bFaceRight, out float minidist, bool bClosed)
	{		
        // Nearest mode starts high and keeps smaller distances; furthest mode starts at 0 and
        // keeps larger ones. The start value is returned when nothing qualifies.
        float closedist = 99999.0f;
        if (bClosed)
            closedist = 99999.0f;
        else
            closedist = 0;

        var Monsters = CGameStage.Inst.MonsterSystem.Data;
		CMonster closeone = null;
		foreach(var monster_kv in Monsters)
		{
			var monster = monster_kv.Value;
			if(!monster.IsHitable())
				continue;
            if (!monster.IsInsideScreen())
                continue;
			if(monster.AtFirstLine != bAtFirstLine)
				continue;
			// The side test uses the monster's centre, and the distance uses its near edge. Facing
			// right from x = 100 with near edges at 150 and 260, nearest mode picks 50 and
			// furthest mode picks 160.
			float dist = monster.transform.position.x - x;
			if(bFaceRight && dist >= 0.0f)
			{
				float dist1 = monster.GetBoundX().x - x;
				if(Less(dist1, closedist, bClosed))
				{
					closedist = dist1;
					closeone = monster;
				}
			}
			else if(!bFaceRight && dist <= 0.0f)
			{
				float dist1 = x - monster.GetBoundX().y;
				if(Less(dist1, closedist, bClosed))
				{
					closedist = dist1;
					closeone = monster;
				}
			}
		}
		minidist = closedist;
		return closeone;
	}

	CFlyItem _GetCloseFlyItem(bool bAtFirstLine, float x, bool bFaceRight, out float minidist , bool bClosed)
	{
        // Same search as _GetCloseMonster over the stage's fly items.
        float closedist = 99999.0f;
        if (bClosed)
            closedist = 99999.0f;
        else
            closedist = 0;

        var FlyItems = CGameStage.Inst.FlyItemList;
		CFlyItem closeone = null;
		foreach(CFlyItem flyItem in FlyItems)
		{
			if(!flyItem.IsHitable())
				continue;
            if (!flyItem.IsInsideScreen())
                continue;
            if (flyItem.AtFirstLine != bAtFirstLine)
				continue;
			float dist = flyItem.transform.position.x - x;
			if(bFaceRight && dist >= 0.0f)
			{
				float dist1 = flyItem.GetBoundX().x - x;
				if(Less(dist1, closedist, bClosed))
				{
					closedist = dist1;
					closeone = flyItem;
				}
			}
			else if(!bFaceRight && dist <= 0.0f)
			{
				float dist1 = x - flyItem.GetBoundX().y;
				if(Less(dist1, closedist, bClosed))
				{
					closedist = dist1;
					closeone = flyItem;
				}
			}
		}
		minidist = closedist;
		return closeone;
	}

	CBossFist _GetCloseBoss(bool bFirstLine, float x, bool bFaceRight, out float minidist, bool bClosed)
	{
		var boss = CGameStage.Inst.BossSystem;
        float closedist = 99999.0f;
        if (bClosed)
            closedist = 99999.0f;
        else
            closedist = 0;

        // The default distance is set before the null check, so a missing boss gives the mode's
        // start value.
        minidist = closedist;
		if(boss == null)
			return null;

		CBossFist closeone = null;

        for (int i = 0; i < 2; ++i)
        {
            CBossFist1 fist1 = boss.Fist1[i];
            if (fist1 == null)
                continue;
            // Fist1 must be active and able to attack, while Fist2 only needs to be active, the
            // same rule ExecuteAttackCount uses.
            if (!fist1.EnableAttack || !fist1.Active)
	        {
	            continue;
	        }

			if(bFirstLine != fist1.AtFirstLine)
				continue;
			float dist = fist1.transform.position.x - x;
			if(bFaceRight && dist >= 0.0f)
			{
				float dist1 = fist1.GetBoundX().x - x;
				if(Less(dist1, closedist, bClosed))
				{
					closedist = dist1;
					closeone = fist1;
				}
			}
			else if(!bFaceRight && dist <= 0.0f)
			{
				float dist1 = x - fist1.GetBoundX().y;
				if(Less(dist1, closedist, bClosed))
				{
					closedist = dist1;
					closeone = fist1;
				}
			}
		}

        for (int i = 0; i < 2; ++i)
        {
            CBossFist2 fist2 = boss.Fist2[i];
            if (fist2 == null)
                continue;
            if (!fist2.Active)
            {
                continue;
            }

            if (bFirstLine != fist2.AtFirstLine)
                continue;
            float dist = fist2.transform.position.x - x;
            if (bFaceRight && dist >= 0.0f)
            {
                float dist1 = fist2.GetBoundX().x - x;
                if (Less(dist1, closedist, bClosed))
                {
                    closedist = dist1;
                    closeone = fist2;
                }
            }
            else if (!bFaceRight && dist <= 0.0f)
            {
                float dist1 = x - fist2.GetBoundX().y;
                if (Less(dist1, closedist, bClosed))
                {
                    closedist = dist1;
                    closeone = fist2;
                }
            }
        }

		minidist = closedist;
		return closeone;
	}

    bool _OnLaserAttackDamage(CLaserTarget target, SkillUnitBase.eCounterType CounterType, bool MultiTarget)
	{
        // A single-target ATK2 laser costs one ammo per tick even when nothing is hit.
        if (!MultiTarget)
        {
            if (m_LaserAttackType == CFight.eAttackType.ATKTYPE_ATK2)
            {
                --m_Attr.AmmoNum;
            }

            if (target != null)
            {
                CDamageUnit monsterDamageUnit = new CDamageUnit(CFight.eFightObjType.PC);
                monsterDamageUnit.Damage = m_Attr.GetDamage(m_LaserAttackType, false);
                monsterDamageUnit.DamageIncreaseRate = m_Attr.GetSkill(m_LaserAttackType, false).DamageIncreaseRate;
                monsterDamageUnit.KnockbackDistance = m_Attr.GetKnockbackDistance(m_LaserAttackType);
                monsterDamageUnit.AttackType = m_LaserAttackType;
                monsterDamageUnit.Direction = FaceRight ? 1 : -1;

                target.OnHit(monsterDamageUnit, CounterType);
            }
        }
        else
        {
            // Multi-target range facing right runs from the player to the camera's right bound;
            // facing left, it runs from the camera's x position to the player. AttackLine 1 keeps
            // hits on the player's line.
            float LeftBoundary, RightBoundary;
            if (FaceRight)
            {
                LeftBoundary = transform.position.x;
                RightBoundary = CGameStage.Inst.GameLevelCamera.GetRightBound();
            }
            else
            {
                RightBoundary = transform.position.x;
                LeftBoundary = CGameStage.Inst.GameLevelCamera.transform.position.x;
            }

            int hitNum = ExecuteAttackCount(AtFirstLine, m_LaserAttackType, 1, LeftBoundary, RightBoundary, FaceRight ? 1 : -1, false);
            if (m_LaserAttackType == CFight.eAttackType.ATKTYPE_ATK2)
            {
                // A multi-target ATK2 costs one ammo per object hit: 3 hits with 5 ammo leave 2.
                m_Attr.AmmoNum -= hitNum;
            }
        }

        // Only ammo of exactly zero after an ATK2 tick ends the laser; ATK1 lasers always
        // continue.
        if (m_LaserAttackType == CFight.eAttackType.ATKTYPE_ATK2 && m_Attr.AmmoNum == 0)
        {
            return false;
        }

        return true;
	}

    /// <summary>
    /// Static so any character can use it: it plays the job's dash sound and reuses the effect slot
    /// through the ref id. It returns after the sound if no effect exists.
    /// </summary>
    public static void HandleDashTask(CCharacter character, CFight.eJOB job, ref int DashSfxID)
    {
        CGameApp.App.PlaySound(CGlobal.PCJobTable.m_Job[(int)job].m_DashSound);

        DashSfxID = character.PlaySfx(DashSfxID, "e_023", 0.0f, 0.0f, 0.0f, false);

        CSfx dashSfx = character.GetSfx(DashSfxID);

        if (dashSfx != null)
        {
            dashSfx.FaceRight = character.FaceRight;
        }
        else 
        {
            return;
        }

        // Facing left turns the effect 180 degrees about y; mage dashes also get a 90 degree z
        // rotation.
        float DirectionValue = character.FaceRight ?  0 : 180;

        if (job == CFight.eJOB.JOB_MAGE)
        {
            dashSfx.sprite.transform.localEulerAngles = new Vector3(0.0f, DirectionValue, 90.0f);
        }
        else 
        {
            dashSfx.sprite.transform.localEulerAngles = new Vector3(0.0f, DirectionValue, 0.0f);
        }
        // The effect is moved onto the character, raised by 60, by translating the difference from
        // its current position.
        float dashpx = character.transform.position.x - dashSfx.transform.position.x;
        float dashpy = character.transform.position.y - dashSfx.transform.position.y + 60.0f;

        dashSfx.transform.Translate(dashpx, dashpy, 0);
    }

    public override void Dash(float dist)
    {
        base.Dash(dist);
        // The id written here is the one OnChangeStatePost hides when the dash ends.
        HandleDashTask(this, m_Attr.Job, ref m_DashSfxID);
    }

	public bool CountCollision(bool bFaceRight, float originpos, ref float targetpos)
	{
		// Public entry to the collision check used by movement.
		return _CountCollision(bFaceRight, originpos, ref targetpos);
	}

	/// <summary>
	/// Checks a proposed position against collidable monsters on the player's line that are on the
	/// moving side of originpos. A negative gap means overlap, so targetpos is pulled back to
	/// touching and true is returned. Moving right to 200 with HalfBound 20 into a monster edge at
	/// 210 gives -10, and targetpos becomes 190.
	/// </summary>
	protected override bool _CountCollision(bool bFaceRight, float originpos, ref float targetpos)
	{
		float Targetpos = targetpos;

		float mindist = 99999.0f;
		var Monsters = CGameStage.Inst.MonsterSystem.Data;
		CMonster closemonster = null;
        foreach (var monster_kv in Monsters)
        {
			CMonster monster = monster_kv.Value;
			if(!monster.IsHitable())
				continue;
			if(!monster.IsInsideScreen())
				continue;
			if(monster.AtFirstLine != AtFirstLine)
				continue;
            if (!monster.Collidable)
                continue;

			float deltaoriginpos = monster.transform.position.x - originpos;

            if (bFaceRight && deltaoriginpos >= 0.0f)
			{
				float d = monster.GetBoundX().x - (Targetpos + m_Attr.HalfBound);
				// The smallest gap wins, including the most negative, so the deepest overlap
				// decides the clamp.
				if(d < mindist)
				{
					mindist = d;
					closemonster = monster;
				}
			}
			else if(!bFaceRight && deltaoriginpos <= 0.0f)
			{
				float d = Targetpos - m_Attr.HalfBound - monster.GetBoundX().y;
				if(d < mindist)
				{
					mindist = d;
					closemonster = monster;
				}
			}
		}
		if(closemonster != null && mindist < 0.0f)
		{
			if(bFaceRight)
				targetpos = closemonster.GetBoundX().x - m_Attr.HalfBound;
			else
				targetpos = closemonster.GetBoundX().y + m_Attr.HalfBound;
			return true;
		}
		return false;
	}

	public bool IsStandable(float x, bool bFirstLine)
	{
		var Monsters = CGameStage.Inst.MonsterSystem.Data;
		// Uses the player's current bound; each side is shrunk by 1 so only real overlap blocks
		// standing, not edges that just touch.
		var mybound = GetBoundX();
        foreach (var monster_kv in Monsters)
        {
			var monster = monster_kv.Value;

			if(!monster.IsHitable())
				continue;
			if(!monster.IsInsideScreen())
				continue;
			if(monster.AtFirstLine != bFirstLine)
				continue;
            if (!monster.Collidable)
                continue;
			var bound = monster.GetBoundX();
            if (CMath.IsInside(mybound.x + 1.0f, mybound.y - 1.0f, bound.x, bound.y))
				return false;
		}
		return true;
	}

    int _PlaySfx(string sfx, float x, float y)
    {
        // Offsets are added to the player position unmirrored; -1 requests a new effect, whose id
        // is returned.
        int id = PlaySfx(-1, sfx, transform.position.x + x, transform.position.y + y, 10.0f, true);

        var fx = GetSfx(id);
        if (fx != null)
        {
            fx.FaceRight = FaceRight;
        }
        return id;
    }
}
