/*
 * Runs one boss fist strike at a given x on one of two lanes: a warning phase, a strike, then a
 * withdrawal. Init loads and names the prefab once and hooks the animation callbacks. SetInitType
 * places the fist, clears any tweens and starts the warning countdown. Update must then be called
 * every frame to move the state from Hint to Attack to Stay. After the "beginatk" animation event,
 * Update reports a damage tick for skill 0 to CBossSystem every 0.3 s, and a clip finishing while
 * in Stay switches the whole object off.
 */
using UnityEngine;

public class CBossFist1 : CBossFist
{
    /// <summary>
    /// Hint is the warning with the fist child hidden, Attack plays "attack", and Stay plays "over"
    /// until that clip completes. Disable is only the starting value: a finished fist stays in Stay
    /// with m_bActive false.
    /// </summary>
    public enum eState
    {
        Hint,
        Attack,
        Stay,
        Disable,
    }

    private eState m_State = eState.Disable;
    protected tk2dAnimatedSprite m_Sprite;
    protected tk2dSprite m_ShadowSprite;
    private bool m_bFaceRight = true;
    protected GameObject m_GameObject;
    private GameObject m_RootGameObject;
    private bool m_bAtFirstLine = true;
    /// <summary>
    /// Countdown for the current phase, loaded from m_HintTime in Hint and from m_StayTime in
    /// Attack.
    /// </summary>
    private float m_RemainTime = 0f;
    private float m_HintTime = 3f;
    private float m_StayTime = 5f;
    private bool m_bEnableAttack = false;
    private bool m_bActive = false;
    private CBossSystem m_BossSystem = null;
    private CTweenColor m_TweenColor = null;
    private CTweenAlpha<tk2dAnimatedSprite> m_TweenAlpha = null;
    private CTweenAlpha<tk2dSprite> m_TweenShadowAlpha = null;
    private CTweenTranslateY m_TweenTranslateY = null;

    private static readonly float m_AttackPeriod = 0.3f;
    /// <summary>
    /// Set to 0 by "beginatk", so the first damage tick fires on the next Update and then every
    /// m_AttackPeriod. With a 0.1 s frame that is a tick, then three frames of 0.3→0.2→0.1→0, then
    /// another tick.
    /// </summary>
    private float m_AttackRemainTime = 0f;
    private int m_Order;
    /// <summary>
    /// Set on entering Attack and cleared at the first damage tick, so the sound and camera shake
    /// happen once per strike rather than on every tick.
    /// </summary>
    private bool m_Once = false;

    public CBossFist1(CBossSystem bosssystem)
    {
        m_BossSystem = bosssystem;
    }
    public eState State
    {
        get { return m_State; }
    }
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
        set
        {
            m_bAtFirstLine = value;
        }
    }
    /// <summary>
    /// Flips the sprite only when the value changes, which keeps the sprite's flip in step with the
    /// flag. m_Sprite must already exist, so Init has to run first.
    /// </summary>
    public bool FaceRight
    {
        get { return m_bFaceRight; }
        set
        {
            if (m_bFaceRight != value)
            {
                m_Sprite.FlipX();
                m_bFaceRight = value;
            }
        }
    }
    public float HintTime
    {
        get { return m_HintTime; }
        set { m_HintTime = value; }
    }
    public float StayTime
    {
        get { return m_StayTime; }
        set { m_StayTime = value; }
    }
    /// <summary>
    /// Uses skill 0's Range, which OnDrawGizmos draws as the width of the hit area.
    /// </summary>
    override public float width
    {
        get { return m_BossSystem.BossEntry.m_Skill[0].Range; }
    }
    public bool Active
    {
        get { return m_bActive; }
        set { m_bActive = value; }
    }
    public bool EnableAttack
    {
        get { return m_bEnableAttack; }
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
    /// Instantiates the "Boss/&lt;sName&gt;fist1" prefab only on the first call; later calls just
    /// update m_Order. The children are looked up by path under the renamed root, so the order
    /// suffix keeps those lookups on this instance. Always returns 0.
    /// </summary>
    public int Init(string sName, int iOrder)
    {
        if (m_RootGameObject == null)
        {
            m_RootGameObject = Object.Instantiate(Resources.Load("Boss/" + sName + "fist1")) as GameObject;
            m_RootGameObject.name = sName + "fist1_" + iOrder.ToString();
            m_GameObject = GameObject.Find(m_RootGameObject.name + "/fist1");
            m_Sprite = m_GameObject.GetComponent<tk2dAnimatedSprite>();
            GameObject obj = GameObject.Find(m_RootGameObject.name + "/fist1shadow");
            m_ShadowSprite = obj.GetComponent<tk2dSprite>();
            m_Sprite.animationCompleteDelegate = OnAnimationComplete;
            m_Sprite.animationEventDelegate = OnAnimationEvent;
        }
        m_Order = iOrder;
        return 0;
    }

    /// <summary>
    /// Requires Init first. The three Translate deltas put the root at (x, y, z), where y is the
    /// lane height minus the inner sprite's 27-unit offset and z is pushed back for the second
    /// lane, which is also scaled down.
    /// </summary>
    public void SetInitType(bool bFaceRight, float x, bool bFirstLine)
    {
        m_State = eState.Hint;
        m_RemainTime = m_HintTime;
        float height = 27f;	// inner object pos.y, use this to adjust physic height
        float y = bFirstLine ? CScene.LineHeight1 - height : CScene.LineHeight2 - height;
        float z = bFirstLine ? CGlobal.m_BossZ : CGlobal.m_BossZ + CGlobal.m_SecondLineOffset;
        if (!bFirstLine)
            transform.localScale = new Vector3(CGlobal.Line2ScaleValue, CGlobal.Line2ScaleValue, 1f);
        else
            transform.localScale = new Vector3(1f, 1f, 1f);
        transform.Translate(x - transform.position.x, y - transform.position.y, z - transform.position.z);
        AtFirstLine = bFirstLine;
        FaceRight = bFaceRight;
        // The root and shadow are shown while the fist child stays hidden, so during Hint only the
        // shadow marks where the strike will land.
        m_RootGameObject.SetActiveRecursively(true);
        m_GameObject.active = false;
        m_bEnableAttack = false;
        m_bActive = true;
        // Running tweens are finished before the colours are reset, so a leftover tween cannot
        // overwrite the fresh opaque-black colour on the next Update.
        if (m_TweenColor != null) m_TweenColor.Finish();
        if (m_TweenAlpha != null) m_TweenAlpha.Finish();
        if (m_TweenShadowAlpha != null) m_TweenShadowAlpha.Finish();
        m_Sprite.color = new Color(0f, 0f, 0f, 1f);
        m_ShadowSprite.color = new Color(0f, 0f, 0f, 1f);
    }

    /// <summary>
    /// Stay has no timed exit here; it ends only through OnAnimationComplete.
    /// </summary>
    public void Update()
    {
        if (m_bActive)
        {
            if (m_RemainTime > 0f)
                m_RemainTime -= Time.deltaTime;
            if (m_State == eState.Hint)
            {
                if (m_RemainTime <= 0f)
                {
                    m_RemainTime = m_StayTime;
                    m_GameObject.active = true;
                    m_Sprite.Play("attack");
                    m_State = eState.Attack;
                    // The order passed here lets CBossSystem tell this fist instance apart from
                    // others.
                    m_BossSystem.OnAttack(0, m_Order);
                    m_Once = true;
                }
            }
            else if (m_State == eState.Attack)
            {
                if (m_RemainTime <= 0f)
                {
                    m_Sprite.Play("over");
                    m_State = eState.Stay;
                }
            }

			// Damage ticks only run after the "beginatk" event. While m_bActive is true they keep
			// repeating until OnAnimationComplete clears m_bEnableAttack.
			if (m_bEnableAttack && m_AttackRemainTime >= 0)
			{
				m_AttackRemainTime -= Time.deltaTime;
				if (m_AttackRemainTime <= 0f)
				{
					_CountAttack();
                    m_AttackRemainTime = m_AttackPeriod;
                    if (m_Once)
                    {
                        CGameApp.App.PlaySound(m_BossSystem.BossEntry.m_Skill[0].m_Sound);
                        CGameStage.Inst.GameLevelCamera.Shake(0.5f);
                        m_Once = false;
                    }
                }
			}
		}
        // Tweens are advanced outside the m_bActive check, so fades keep running after the fist
        // has finished.
        if (m_TweenColor != null) m_TweenColor.Update();
        if (m_TweenAlpha != null) m_TweenAlpha.Update();
        if (m_TweenShadowAlpha != null) m_TweenShadowAlpha.Update();
        if (m_TweenTranslateY != null) m_TweenTranslateY.Update();
    }
    /// <summary>
    /// Reacts only when the completed clip ends during Stay (the "over" clip). It hides everything
    /// and stops attacks until SetInitType is called again.
    /// </summary>
    protected virtual void OnAnimationComplete(tk2dAnimatedSprite sprite, int clipId)
    {
        if (m_State == eState.Stay)
        {
            m_RootGameObject.SetActiveRecursively(false);
            m_bEnableAttack = false;
            m_bActive = false;
        }
    }
    /// <summary>
    /// The animation's "beginatk" frame is what opens the damage window, not the state change.
    /// </summary>
    protected virtual void OnAnimationEvent(tk2dAnimatedSprite sprite, tk2dSpriteAnimationClip clip, tk2dSpriteAnimationFrame frame, int frameNum)
    {
        if (frame.eventInfo == "beginatk")
        {
            m_bEnableAttack = true;
            m_AttackRemainTime = 0;
        }
    }

    /// <summary>
    /// Draws the hit area while attacks are enabled: skill range wide, 70 units tall, and raised 35
    /// so it sits on top of the root.
    /// </summary>
    public void  OnDrawGizmos()
    {
        if (m_bEnableAttack && m_RootGameObject != null)
        {
            Gizmos.color = new Color(1f, 0f, 0f, 0.5f);
            Vector3 pos = transform.position;
            pos.y += 35;
            Gizmos.DrawWireCube(pos, new Vector3(width, 70f, 1f));
        }
    }

    /// <summary>
    /// CBossSystem works out the damage; the result is shown as a white "-N" label at the root
    /// position.
    /// </summary>
    override public void OnHit(CDamageUnit unit)
    {
        int damage = m_BossSystem.OnHit(unit);
        CGameStage.Inst.TextLabel.Create(this.transform.position, string.Format("-" + damage.ToString()), Color.white);
    }

    public void TweenColor(Vector3 color1, Vector3 color2, float changeperiod, float sec)
    {
        if (m_TweenColor == null)
            m_TweenColor = new CTweenColor(m_Sprite);
        m_TweenColor.Init(color1, color2, changeperiod, sec);
    }

    /// <summary>
    /// The same fade is applied to both the fist and its shadow so they change together.
    /// </summary>
    public void TweenAlpha(float src, float dst, float sec)
    {
        if (m_TweenAlpha == null)
            m_TweenAlpha = new CTweenAlpha<tk2dAnimatedSprite>(m_Sprite);
        m_TweenAlpha.Init(src, dst, sec);
        if (m_TweenShadowAlpha == null)
            m_TweenShadowAlpha = new CTweenAlpha<tk2dSprite>(m_ShadowSprite);
        m_TweenShadowAlpha.Init(src, dst, sec);
    }

    /// <summary>
    /// The transform given on the first call is kept, so later calls with a different obj still
    /// move the first one.
    /// </summary>
    public void TweenTranslateY(Transform obj, float src, float dst, float sec)
    {
        if (m_TweenTranslateY == null)
            m_TweenTranslateY = new CTweenTranslateY(obj);
        m_TweenTranslateY.Init(src, dst, sec);
    }
    /// <summary>
    /// Reports skill 0 with the facing, x position and lane, passing true where CBossFist2 passes
    /// false.
    /// </summary>
    private void _CountAttack()
    {
        if (transform != null)
        {
            m_BossSystem._CountAttack(0, FaceRight, transform.position.x, AtFirstLine, true);
        }
    }
}
