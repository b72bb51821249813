/*
 * Moves a projectile sprite effect sideways each frame and turns its position into a hit span that
 * the fight code checks against targets. Init builds the CSfx and measures the hit width from the
 * collider of the first animation frame. Update then advances the item by speed × direction ×
 * deltaTime. On a hit, or when it leaves the screen, Update hides the item and raises NeedDestroy.
 * Raising that flag keeps the effect object alive; only Destroy releases it. Counter sends the
 * item the other way at double speed.
 */
using UnityEngine;

public class CFlyItem
{
	private CSfx m_Sfx;
	private CFight.eFightObjType m_OwnerType;
	private CFight.eAttackType m_AttakType;
	private bool m_bExtraAttack;
	private SkillUnit m_SkillUnit;
	private bool m_bFirstLine = true;
	/// <summary>
	/// Positive means travelling and facing right, negative means left; the sign also mirrors the
	/// collider offset in GetBoundX.
	/// </summary>
	private float m_Direction = 1f;
	private float m_Speed = 10f;
	/// <summary>
	/// Full hit width; it stays 10, with a zero offset, when the first frame's sprite has no
	/// collider vertices.
	/// </summary>
	private float m_Size = 10f;
	private int m_AttackLine = 1;
	private float m_SizeOffset;
	private float m_DestPos;
	private bool m_bNeedDestroy;

	public CFlyItem()
	{
	}

	public CFight.eFightObjType OwnerType
	{
		get
		{
			return this.m_OwnerType;
		}
		set
		{
			this.m_OwnerType = value;
		}
	}

	public CFight.eAttackType AttackType
	{
		get
		{
			return this.m_AttakType;
		}
		set
		{
			this.m_AttakType = value;
		}
	}

	public bool ExtraAttack
	{
		get
		{
			return this.m_bExtraAttack;
		}
		set
		{
			this.m_bExtraAttack = value;
		}
	}

	public int AttackLine
	{
		get
		{
			return this.m_AttackLine;
		}
		set
		{
			this.m_AttackLine = value;
		}
	}

	public bool AtFirstLine
	{
		get
		{
			return this.m_bFirstLine;
		}
	}

	public SkillUnit skillunit
	{
		get
		{
			return this.m_SkillUnit;
		}
		set
		{
			this.m_SkillUnit = value;
		}
	}

	public bool NeedDestroy
	{
		get
		{
			return this.m_bNeedDestroy;
		}
	}

	public float DestPos
	{
		get
		{
			return this.m_DestPos;
		}
		set
		{
			this.m_DestPos = value;
		}
	}

	public Transform transform
	{
		get
		{
			return this.m_Sfx.transform;
		}
	}

	public float Direction
	{
		get
		{
			return this.m_Direction;
		}
	}

	/// <summary>
	/// Returns -1 after releasing the half-built effect if CSfx.Init fails, and returns 0 once the
	/// item is set up and already playing.
	/// </summary>
	public int Init(string sfxname, float size, float initx, float inity, bool bFirstLine, float direction, float speed)
	{
		this.m_Sfx = new CSfx();
		int ret = this.m_Sfx.Init(sfxname, initx, inity, bFirstLine);
		if (ret < 0)
		{
			this.m_Sfx.Destroy();
			this.m_Sfx = null;
			return -1;
		}
		int spriteId = this.m_Sfx.sprite.anim.clips[0].frames[0].spriteId;
		if (this.m_Sfx.sprite.collection.spriteDefinitions[spriteId].colliderVertices.Length > 0)
		{
			// The x of collider vertex 0 becomes the centre shift, and the x of vertex 1, doubled,
			// becomes the full width; for example, vertices at x 5 and 12 give offset 5 and width
			// 24.
			this.m_SizeOffset = this.m_Sfx.sprite.collection.spriteDefinitions[spriteId].colliderVertices[0].x;
			this.m_Size = this.m_Sfx.sprite.collection.spriteDefinitions[spriteId].colliderVertices[1].x * 2f;
		}
		this.m_Direction = direction;
		this.m_Speed = speed;
		this.m_bFirstLine = bFirstLine;
		this.m_Sfx.FaceRight = (this.m_Direction > 0f);
		this.Play();
		return 0;
	}

	/// <summary>
	/// Flips facing and direction together and doubles the speed; each further call doubles it
	/// again.
	/// </summary>
	public void Counter()
	{
		this.m_Sfx.FaceRight = !this.m_Sfx.FaceRight;
		this.m_Direction = -this.m_Direction;
		this.m_Speed *= 2f;
	}

	public void Destroy()
	{
		if (this.m_Sfx != null)
		{
			this.m_Sfx.Destroy();
			this.m_Sfx = null;
		}
	}

	/// <summary>
	/// Does nothing once the flag is raised, so a hidden item neither moves nor scores further
	/// hits.
	/// </summary>
	public void Update()
	{
		if (this.m_bNeedDestroy)
		{
			return;
		}
		this.m_Sfx.transform.Translate(this.m_Speed * this.m_Direction * Time.deltaTime, 0f, 0f);
		if (this.CountCollision())
		{
			this.m_Sfx.Show(false);
			this.m_bNeedDestroy = true;
		}
		if (!this.m_Sfx.IsInsideScreen())
		{
			this.m_Sfx.Show(false);
			this.m_bNeedDestroy = true;
		}
	}

	/// <summary>
	/// Hides and flags the item the same way a hit does in Update, but keeps the effect object
	/// until Destroy.
	/// </summary>
	public void TryDestroy()
	{
		this.m_Sfx.Show(false);
		this.m_bNeedDestroy = true;
	}

	/// <summary>
	/// Hits count only while the stage is in its Normal state. Player-owned items succeed when the
	/// player's attack count is positive; other owners go through the monster-side check with this
	/// item's skill unit.
	/// </summary>
	private bool CountCollision()
	{
		if (CGameStage.Inst.gamestate != CGameStage.eGameState.Normal)
		{
			return false;
		}
		Vector2 bound = this.GetBoundX();
		if (this.m_OwnerType == CFight.eFightObjType.PC)
		{
			return CGameStage.Inst.MainPlayer.ExecuteAttackCount(this.m_bFirstLine, this.m_AttakType, this.m_AttackLine, bound.x, bound.y, this.m_Direction, this.ExtraAttack) > 0;
		}
		return CMonster.ExecuteAttackCount(this.m_bFirstLine, this.skillunit, bound.x, bound.y, this.m_Direction, 0, false);
	}

	public void Play()
	{
		this.m_Sfx.Play();
	}

	public void Show(bool bShow)
	{
		this.m_Sfx.Show(bShow);
	}

	public void OnDrawGizmos()
	{
		if (this.m_Sfx != null)
		{
			Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
			Vector3 position = this.m_Sfx.transform.position;
			position.x += this.m_SizeOffset * this.m_Direction;
			Gizmos.DrawWireCube(position, new Vector3(this.m_Size, 70f, 1f));
		}
	}

	/// <summary>
	/// Only mob-owned items still in flight can be hit.
	/// </summary>
	public bool IsHitable()
	{
		return !this.m_bNeedDestroy && this.OwnerType == CFight.eFightObjType.MOB;
	}

	/// <summary>
	/// The span is centred on x + offset × direction; for example, x 100, offset 5, direction -1
	/// and width 20 give (85, 105). Without an effect it returns (0, 1).
	/// </summary>
	public Vector2 GetBoundX()
	{
		if (this.m_Sfx == null)
		{
			return new Vector2(0f, 1f);
		}
		float halfSize = this.m_Size * 0.5f;
		float left = this.m_Sfx.transform.position.x + this.m_SizeOffset * this.m_Direction - halfSize;
		float right = this.m_Sfx.transform.position.x + this.m_SizeOffset * this.m_Direction + halfSize;
		return new Vector2(left, right);
	}

	public bool IsInsideScreen()
	{
		return !(this.m_Sfx == null) && this.m_Sfx.IsInsideScreen();
	}
}
