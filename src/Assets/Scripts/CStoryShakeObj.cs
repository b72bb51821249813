using UnityEngine;

// Shakes one object of a story (an actor's root, the story camera's root) along X, Y or both, as CShake does the screen.
// The offset is added to the object's local position and taken off again, so the object may move while it shakes.
public class CStoryShakeObj
{
    public enum eShakeType
    {
        X, Y, XY,
    }

    private GameObject m_ShakeObj;
    private eShakeType m_ShakeType;
    private Vector3 m_Offset = Vector3.zero;

    // Shake strength at the start, and how much it loses per second
    private float m_Intensity = 5;
    private float m_Decrement = 10;
    private float m_ShakeIntensity = 0;

    public CStoryShakeObj(GameObject obj, eShakeType type)
    {
        m_ShakeObj = obj;
        m_ShakeType = type;
    }

    public void Shake(float second)
    {
        if (m_ShakeIntensity > 0 || m_ShakeObj == null)
            return;

        m_ShakeIntensity = m_Intensity;
        if (second > 0)
            m_Decrement = m_Intensity / second;
    }

    public void StopShake()
    {
        SetOffset(Vector3.zero);
        m_ShakeIntensity = 0;
    }

    public void Update()
    {
        if (m_ShakeIntensity <= 0)
            return;

        float x = 0;
        float y = 0;
        if (m_ShakeType != eShakeType.Y)
            x = Random.Range(-m_ShakeIntensity, m_ShakeIntensity);
        if (m_ShakeType != eShakeType.X)
            y = Random.Range(-m_ShakeIntensity, m_ShakeIntensity);
        SetOffset(new Vector3(x, y, 0));

        m_ShakeIntensity -= Time.deltaTime * m_Decrement;
        if (m_ShakeIntensity <= 0)
            StopShake();
    }

    // Plays a clip of the object's sprite animation
    public void PlayAnim(string anim)
    {
        if (m_ShakeObj == null)
            return;

        tk2dAnimatedSprite sprite = m_ShakeObj.GetComponentInChildren<tk2dAnimatedSprite>();
        if (sprite != null)
            sprite.Play(anim);
    }

    private void SetOffset(Vector3 offset)
    {
        if (m_ShakeObj != null)
            m_ShakeObj.transform.localPosition += offset - m_Offset;
        m_Offset = offset;
    }
}
