/*
 * Builds and drives a boss from a prefab loaded from Resources under "Boss/", whose children
 * "head" and "body" carry tk2d animated sprites. InitBoss instantiates the prefab, tints both
 * sprites opaque black, runs the base Init, places the boss at x 0, y 86 and the CGlobal boss
 * depth, and creates its AI. Update advances any color and alpha tweens after the base update,
 * while Update3FPS steps the AI with a fixed third of a second. Reset finishes tweens and returns
 * the sprites to black, the normal clips and the "bossnormal" animation.
 */
using UnityEngine;

public class CBossChar : CCharacter
{
    protected GameObject m_BossGameObject;
    public CBossChar()
        : base(false)
    {
    }

    public GameObject BossGameObject
    {
        get { return m_BossGameObject; }
    }

    CBossCharAI m_AI;
    GameObject m_BodyGameObject;
    GameObject m_HeadGameObject;

    tk2dAnimatedSprite m_BodySprite;
    tk2dAnimatedSprite m_HeadSprite;

    Animation m_Animation;

    CTweenColor m_TweenColorHead;
    CTweenColor m_TweenColorBody;

    CTweenAlpha<tk2dAnimatedSprite> m_TweenAlphaHead;
    CTweenAlpha<tk2dAnimatedSprite> m_TweenAlphaBody;

    bool m_bAngry = false;
    public int InitBoss(string sName)
    {
        m_BossGameObject = Object.Instantiate(Resources.Load("Boss/" + sName)) as GameObject;
        m_BossGameObject.name = sName;

        // A missing head or body leaves that sprite null. Reset, Angry and the tweens use both
        // sprites without a check, so the prefab needs both children.
        Transform trans = m_BossGameObject.transform.FindChild("head");
        if (trans != null)
        {
            m_HeadGameObject = trans.gameObject;
        }
        if (m_HeadGameObject != null)
        {
            m_HeadSprite = m_HeadGameObject.GetComponent<tk2dAnimatedSprite>();
            m_HeadSprite.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        }

        trans = m_BossGameObject.transform.FindChild("body");
        if (trans != null)
        {
            m_BodyGameObject = trans.gameObject;
        }
        if (m_BodyGameObject != null)
        {
            m_BodySprite = m_BodyGameObject.GetComponent<tk2dAnimatedSprite>();
            m_BodySprite.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        }

        m_Animation = m_BossGameObject.GetComponent<Animation>();

        Init(sName);
        {
            // Translates by the negative of the current position, which brings an unrotated object
            // to the origin before the boss object is attached.
            transform.Translate(0.0f - transform.position.x, 0.0f - transform.position.y, 0.0f - transform.position.z);
        }
        m_BossGameObject.transform.parent = m_RootGameObject.transform;
        // Same offset step, now landing on (0, 86, CGlobal.m_BossBodyZ).
        transform.Translate(0.0f - transform.position.x, 86.0f - transform.position.y, CGlobal.m_BossBodyZ - transform.position.z);

        m_AI = new CBossCharAI();
        m_AI.Init(this);

        return 0;
    }

    public void Reset()
    {
        // The tweens exist only after TweenColor or TweenAlpha has been called, hence the null
        // checks.
        if (m_TweenColorHead != null)
        {
            m_TweenColorHead.Finish();
        }
        if (m_TweenColorBody != null)
        {
            m_TweenColorBody.Finish();
        }
        if (m_TweenAlphaHead != null)
        {
            m_TweenAlphaHead.Finish();
        }
        if (m_TweenAlphaBody != null)
        {
            m_TweenAlphaBody.Finish();
        }
        m_HeadSprite.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        m_BodySprite.color = new Color(0.0f, 0.0f, 0.0f, 1.0f);
        // Angry replays clips only on a change, so for a boss that is already calm, "normal" is
        // not restarted here.
        Angry = false;
        PlayAnimation("bossnormal");
    }

    public override void Update()
    {
        base.Update();

        if (m_TweenColorHead != null)
        {
            m_TweenColorHead.Update();
        }
        if (m_TweenColorBody != null)
        {
            m_TweenColorBody.Update();
        }
        if (m_TweenAlphaHead != null)
        {
            m_TweenAlphaHead.Update();
        }
        if (m_TweenAlphaBody != null)
        {
            m_TweenAlphaBody.Update();
        }
    }

    /// <summary>
    /// Passes a fixed 1/3 s regardless of real time, so AI timing matches real time only if the
    /// caller invokes this three times per second.
    /// </summary>
    public void Update3FPS()
    {
        if (m_AI != null)
            m_AI.Update(1.0f / 3.0f);
    }

    public override void Destroy()
    {
        Object.Destroy(m_BossGameObject);
        base.Destroy();
    }

    /// <summary>
    /// The AI takes the boss half-width from this; without a body sprite it reports a zero-size box
    /// at the origin.
    /// </summary>
    public override Bounds GetBounds()
    {
        if (m_BodySprite != null)
        {
            return m_BodySprite.GetBounds();
        }
        return new Bounds(new Vector3(0.0f, 0.0f, 0.0f), new Vector3(0.0f, 0.0f, 0.0f));
    }

    public void TweenColor(Vector3 color1, Vector3 color2, float changeperiod, float sec)
    {
        // Each tween is created once per sprite and then reused; a later call re-initialises the
        // same pair, so head and body always get the same settings.
        if (m_TweenColorHead == null)
            m_TweenColorHead = new CTweenColor(m_HeadSprite);
        if (m_TweenColorBody == null)
            m_TweenColorBody = new CTweenColor(m_BodySprite);
        m_TweenColorHead.Init(color1, color2, changeperiod, sec);
        m_TweenColorBody.Init(color1, color2, changeperiod, sec);
    }
    public void TweenAlpha(float src, float dst,float sec)
    {
        if (m_TweenAlphaHead == null)
            m_TweenAlphaHead = new CTweenAlpha<tk2dAnimatedSprite>(m_HeadSprite);
        if (m_TweenAlphaBody == null)
            m_TweenAlphaBody = new CTweenAlpha<tk2dAnimatedSprite>(m_BodySprite);
        m_TweenAlphaHead.Init(src, dst, sec);
        m_TweenAlphaBody.Init(src, dst, sec);
    }
    public bool Angry
    {
        get { return m_bAngry; }
        set
        {
            if (m_bAngry != value)
            {
                m_bAngry = value;
                if (m_bAngry)
                {
                    m_HeadSprite.Play("angry");
                    m_BodySprite.Play("angry");
                }
                else
                {
                    m_HeadSprite.Play("normal");
                    m_BodySprite.Play("normal");
                }
            }
        }
    }
    public void PlayAnimation(string name)
    {
        // PlayMode.StopAll stops the other animations of this Animation component before playing
        // name.
        m_Animation.Play(name,PlayMode.StopAll);
    }
}
