/*
 * Runs a boss fist that slides in from just beyond a screen edge, waits, then flies across its
 * lane. SetInitType places it past the chosen camera bound and starts two timers: one for the
 * entry slide and one for the wait before attacking. Update must be called every frame. It keeps
 * an entering or idle fist locked relative to the moving camera bound, switches to Attacking when
 * the wait runs out, and after m_FlyAttackTime disables and hides the object. Damage ticks for
 * skill 1 go to CBossSystem every 0.3 s whenever the fist is active.
 */
using UnityEngine;

public class CBossFist2 : CBossFist
{
    /// <summary>
    /// Enter slides inward, Idle holds at the screen edge, Attacking flies across, and Disable ends
    /// the run.
    /// </summary>
    public enum eState
    {
        Enter,
        Idle,
        Attacking,
        Disable,
    }

    private eState m_State = eState.Disable;
    protected tk2dAnimatedSprite m_Sprite;
    protected GameObject m_GameObject;
    private tk2dSprite m_ShadowSprite;
    private GameObject m_RootGameObject;
    private bool m_bActive = false;
    private bool m_bAtFirstLine = true;
    private bool m_bFromLeft = true;
    private float m_fMoveSpeed = 100f;
    private float m_HintTime = 3f;
    /// <summary>
    /// Idle position is 50 units past the camera bound. Entry starts 100 units further out and
    /// closes at 100 units/s, so the slide-in takes 1 s. The flight lasts 2 s, with a damage tick
    /// every 0.3 s.
    /// </summary>
    private static readonly float m_IdleShift = 50f;
    private static readonly float m_EnterShift = 100f;
    private static readonly float m_EnterMoveSpeed = 100f;
    private static readonly float m_FlyAttackTime = 2f;
    private static readonly float m_AttackPeriod = 0.3f;
    private float m_EnterDistance = 0f;
    private float m_RemainTime = 0f;
    private bool m_Once = false;
    private float m_AttackRemainTime = 0f;
    private CTweenColor m_TweenColor = null;
    private CTweenAlpha<tk2dAnimatedSprite> m_TweenAlpha = null;
    private CTweenAlpha<tk2dSprite> m_TweenShadowAlpha = null;
    private CBossSystem m_BossSystem;
    private int m_Order;

    public override Transform transform
    {
        get
        {
            if (m_RootGameObject == null)
                return null;
            return m_RootGameObject.transform;
        }
    }
    public void Destroy()
    {
        Object.Destroy(m_RootGameObject);
    }
    public GameObject gameobject
    {
        get { return m_GameObject; }
    }
    public tk2dAnimatedSprite sprite
    {
        get { return m_Sprite; }
    }
    public bool AtFirstLine
    {
        get { return m_bAtFirstLine; }
        set { m_bAtFirstLine = value; }
    }
    /// <summary>
    /// Compares the sign of the sprite's x scale against the flag on every set, not only when the
    /// flag changes. A recycled sprite is therefore turned to face right when it comes from the
    /// left and left otherwise.
    /// </summary>
    public bool FromLeft
    {
        get { return m_bFromLeft; }
        set
        {
            if (m_bFromLeft != value)
            {
                m_bFromLeft = value;
            }
            if (m_Sprite.scale.x > 0f && !m_bFromLeft || m_Sprite.scale.x < 0f && m_bFromLeft)
                FlipX();
        }
    }
    public float MoveSpeed
    {
        get { return m_fMoveSpeed; }
        set { m_fMoveSpeed = value; }
    }
    public float HintTime
    {
        get { return m_HintTime; }
        set { m_HintTime = value; }
    }
    /// <summary>
    /// Uses skill 1's Range, which OnDrawGizmos draws as the width of the hit area.
    /// </summary>
    override public float width
    {
        get { return m_BossSystem.BossEntry.m_Skill[1].Range; }
    }
    override public string name
    {
        get
        {
            if (m_RootGameObject != null)
                return m_RootGameObject.name;
            return string.Empty;
        }
    }
    /// <summary>
    /// Loads and names the prefab only the first time. The boss system and order are refreshed on
    /// every call, and it always returns 0.
    /// </summary>
    public int Init(string sName, int iOrder, CBossSystem bosssystem)
    {
        if (m_RootGameObject == null)
        {
            m_RootGameObject = Object.Instantiate(Resources.Load("Boss/" + sName + "fist2")) as GameObject;
            m_RootGameObject.name = sName + "fist2_" + iOrder.ToString();
            m_GameObject = GameObject.Find(m_RootGameObject.name + "/fist2");
            m_Sprite = m_GameObject.GetComponent<tk2dAnimatedSprite>();
            GameObject obj = GameObject.Find(m_RootGameObject.name + "/fist2shadow");
            m_ShadowSprite = obj.GetComponent<tk2dSprite>();
        }
        m_BossSystem = bosssystem;
        m_Order = iOrder;
        return 0;
    }
    /// <summary>
    /// Reads false once the state is Disable, even if m_bActive was later set back to true.
    /// </summary>
    public bool Active
    {
        get { return m_State != eState.Disable && m_bActive; }
        set { m_bActive = value; }
    }
    /// <summary>
    /// Requires Init first. The y, z and scale are chosen per lane as in CBossFist1, using a
    /// 25-unit inner sprite offset.
    /// </summary>
    public void SetInitType(bool bFromLeft, bool bFirstLine)
    {
        m_State = eState.Enter;
        m_bActive = true;
        m_RootGameObject.SetActiveRecursively(true);
        float height = 25f;	// inner object pos.y, use this to adjust physic height
        float y = bFirstLine ? CScene.LineHeight1 - height : CScene.LineHeight2 - height;
        float z = bFirstLine ? CGlobal.m_BossZ : CGlobal.m_BossZ + CGlobal.m_SecondLineOffset;
        if (!bFirstLine)
            transform.localScale = new Vector3(CGlobal.Line2ScaleValue, CGlobal.Line2ScaleValue, 1f);
        else
            transform.localScale = new Vector3(1f, 1f, 1f);
        float x;
        CGameLevelCamera cam = CGameStage.Inst.GameLevelCamera;
        // left or right
        if (bFromLeft)
            x = cam.GetLeftBound() - transform.position.x - m_IdleShift;
        else
            x = cam.GetRightBound() - transform.position.x + m_IdleShift;
        transform.Translate(x, y - transform.position.y, z - transform.position.z);
        AtFirstLine = bFirstLine;
        FromLeft = bFromLeft;
        // The wait before attacking counts down at the same time as the entry slide. A HintTime
        // under 1 s therefore starts the attack before the slide-in has finished.
        m_RemainTime = m_HintTime;
        m_EnterDistance = m_EnterShift;
        if (m_TweenColor != null) m_TweenColor.Finish();
        if (m_TweenAlpha != null) m_TweenAlpha.Finish();
        if (m_TweenShadowAlpha != null) m_TweenShadowAlpha.Finish();
        m_Sprite.color = new Color(0f, 0f, 0f, 1f);
        m_ShadowSprite.color = new Color(0f, 0f, 0f, 1f);
    }
    void FlipX()
    {
        if (m_Sprite != null)
        {
            m_Sprite.FlipX();
        }
    }
    public bool IsShow()
    {
        if (m_RootGameObject == null)
            return false;
        return m_RootGameObject.active;
    }
    public void Show(bool bEnable)
    {
        if (m_RootGameObject != null)
            m_RootGameObject.active = bEnable;
    }
    /// <summary>
    /// Takes the screen's left edge from the camera parent's x and its width from ScaledResolution.
    /// The half-width is made absolute because a flipped sprite can report a negative size. Both
    /// ranges are then passed to CMath.IsInside.
    /// </summary>
    public bool IsInsideScreen()
    {
        if (m_Sprite == null) return false;
        tk2dCamera camera = CGameStage.Inst.GameLevelCamera.tk2dCamera;
        float width = camera.ScaledResolution.x;	// width of screen
        float left = camera.transform.parent.position.x;
        float right = left + width;

        float halfWidth = Mathf.Abs(m_Sprite.GetBounds().size.x * 0.5f);
        float sprLeft = m_Sprite.transform.position.x - halfWidth;
        float sprRight = m_Sprite.transform.position.x + halfWidth;

        return CMath.IsInside(sprLeft, sprRight, left, right);
    }
    /// <summary>
    /// Tweens are advanced before the m_bActive check, so fades continue after the fist has been
    /// disabled.
    /// </summary>
    public void Update()
    {
        if (m_TweenColor != null) m_TweenColor.Update();
        if (m_TweenAlpha != null) m_TweenAlpha.Update();
        if (m_TweenShadowAlpha != null) m_TweenShadowAlpha.Update();
        // logic
        if (!m_bActive)
            return;
        // state change
        if (m_RemainTime > 0f)
        {
            m_RemainTime -= Time.deltaTime;
            if (m_RemainTime <= 0f)
            {
                // A timeout in Enter or Idle starts the flight. A timeout in Attacking disables
                // the fist and hides its whole hierarchy.
                if (m_State == eState.Enter || m_State == eState.Idle)
                {
                    m_State = eState.Attacking;
                    m_RemainTime = m_FlyAttackTime;
                    m_BossSystem.OnAttack(1, m_Order);
                    m_Once = true;
                }
                else if (m_State == eState.Attacking)
                {
                    m_State = eState.Disable;
                    Active = false;
                    m_RootGameObject.SetActiveRecursively(false);
                }
            }
        }
        // Sets x each frame from the current camera bound, so the fist follows camera movement.
        // With a left bound of 0, x moves from about -150 to -50 over 1 s, and m_EnterDistance is
        // clamped to 0 once it reaches Idle.
        if (m_State == eState.Enter || m_State == eState.Idle)
        {
            CGameLevelCamera cam = CGameStage.Inst.GameLevelCamera;
            if (m_EnterDistance >= 0f)
                m_EnterDistance -= m_EnterMoveSpeed * Time.deltaTime;
            if (m_EnterDistance <= 0f)
            {
                m_State = eState.Idle;
                m_EnterDistance = 0f;
            }
            if (m_bFromLeft)
                transform.Translate(cam.GetLeftBound() - transform.position.x - m_IdleShift - m_EnterDistance, 0f, 0f);
            else
                transform.Translate(cam.GetRightBound() - transform.position.x + m_IdleShift + m_EnterDistance, 0f, 0f);
		}
        else if (m_State == eState.Attacking)
        {
            // A fist from the left moves toward +x at MoveSpeed units per second, and one from the
            // right toward -x.
            float shift;
            if (!m_bFromLeft)
                shift = -m_fMoveSpeed * Time.deltaTime;
            else
                shift = +m_fMoveSpeed * Time.deltaTime;
            transform.Translate(shift, 0f, 0f);
        }
        // This tick has no state check, so it fires every 0.3 s in Enter and Idle as well as in
        // Attacking. It starts on the first active frame because the timer begins at 0, and the
        // sound plays only on the first tick after the flight starts.
        if (m_AttackRemainTime >= 0f)
        {
            m_AttackRemainTime -= Time.deltaTime;
            if (m_AttackRemainTime <= 0f)
            {
                _CountAttack();
                m_AttackRemainTime = m_AttackPeriod;
                if (m_Once)
                {
                    CGameApp.App.PlaySound(m_BossSystem.BossEntry.m_Skill[1].m_Sound);
                    m_Once = false;
                }
            }
        }
    }
    /// <summary>
    /// Draws skill range by 140 units, raised 100 above the root.
    /// </summary>
    public void  OnDrawGizmos()
    {
        Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
        if (transform == null)
            return;
        Vector3 pos = transform.position;
        pos.y += 100;
		Gizmos.DrawWireCube(pos, new Vector3(width, 140f, 1f));
    }
    /// <summary>
    /// The damage goes through CBossSystem before the root is checked. The "-N" label is placed 75
    /// units toward the side the fist moves to.
    /// </summary>
    override public void OnHit(CDamageUnit unit)
    {
        int damage = m_BossSystem.OnHit(unit);
        if (m_RootGameObject == null)
            return;
        Vector3 pos;
        if (m_bFromLeft)
        {
            pos = new Vector3(transform.position.x + 75, transform.position.y, transform.position.z);
            CGameStage.Inst.TextLabel.Create(pos, string.Format("-" + damage.ToString()), Color.white);
        }
        else
        {
            pos = new Vector3(transform.position.x - 75, transform.position.y, transform.position.z);
            CGameStage.Inst.TextLabel.Create(pos, string.Format("-" + damage.ToString()), Color.white);
        }
    }
    public void TweenColor(Vector3 color1, Vector3 color2, float changeperiod, float sec)
    {
        if (m_TweenColor == null)
            m_TweenColor = new CTweenColor(m_Sprite);
        m_TweenColor.Init(color1, color2, changeperiod, sec);
    }
    public void TweenAlpha(float src, float dst, float sec)
    {
        if (m_TweenAlpha == null)
            m_TweenAlpha = new CTweenAlpha<tk2dAnimatedSprite>(m_Sprite);
        if (m_TweenShadowAlpha == null)
            m_TweenShadowAlpha = new CTweenAlpha<tk2dSprite>(m_ShadowSprite);
        m_TweenAlpha.Init(src, dst, sec);
        m_TweenShadowAlpha.Init(src, dst, sec);
    }
    /// <summary>
    /// Reports skill 1 with the direction, x position and lane, passing false where CBossFist1
    /// passes true.
    /// </summary>
    private void _CountAttack()
    {
        m_BossSystem._CountAttack(1, FromLeft, transform.position.x, AtFirstLine, false);
    }
}
