using UnityEngine;

public class ADAndroidObj : MonoBehaviour, ADObjBase
{
    private ADAndroidObj()
    {
        Debug.Log("ADAndroidObj::ADAndroidObj");
    }
	static AndroidJavaObject m_ADInstance = null;
    bool m_NeedInitial = false;
    bool m_Initialed = false;
    public bool NeedInitial
    {
        get { return m_NeedInitial; }
        set { m_NeedInitial = value; }
    }
    static ADAndroidObj m_Inst = null;
    public static ADAndroidObj Inst
    {
        get { return m_Inst; }
    }

    // Use this for initialization
	void Start () 
    {
        if (m_Inst != null)
            Debug.LogError("ADAndroidObj is not null");
        m_Inst = this;
	}
	
	// Update is called once per frame
	void Update () 
    {
    }
    void OnCreateAd()
    {
        Debug.Log("ADAndroidObj OnCreateAd");
        if (!m_bEnable)
            return;
        Init();
    }

    public void Init()
    {
        if (!NeedInitial)
            return;
       Debug.Log("ADAndroidObj Init");
#if UNITY_ANDROID
        using (AndroidJavaObject adClass = new AndroidJavaObject("com.ixneren.summon.AndroidAdWhirlActivity"))
        {
            if (adClass != null)
            {
                Vector2 adsize = GetAdMaxsize(ADUtil.eDevice.Android);
                adClass.CallStatic("Init", m_DisplayType, (int)adsize.x, (int)adsize.y);
                adClass.Call("EnableDebug", m_bEnableDebug);
                m_ADInstance = adClass.GetStatic<AndroidJavaObject>("m_inst");
            }
            Debug.Log("ADAndroidObj Init m_Initialed=true");
            m_Initialed = true;
        }
#endif
    }
    public void Deinit()
    {
        if (!m_Initialed)
            return;
        Enable(false, 0);
        m_Initialed = false;
    }
    int m_DisplayType = 1; // 0, left, 1, middle, 2, right
    bool m_bEnable = true;
    public void Enable(bool bShow, int type)
    {
        Debug.Log(string.Format("ADAndroidObj OnCreateAd {0} {1} {2} {3}", bShow, type, NeedInitial, m_Initialed));
        if (NeedInitial && !m_Initialed)
            Init();
        else if (!NeedInitial)
            return;
        if (m_bEnable == bShow && m_DisplayType == type)
            return;
        m_bEnable = bShow;
        if (m_bEnable)
        {
            m_DisplayType = type;
            Debug.Log(string.Format("ADAndroidObj OnCreateAd3", ""));
            m_ADInstance.CallStatic("SetDisplayType", type);
            Debug.Log(string.Format("ADAndroidObj OnCreateAd4", ""));
            m_ADInstance.CallStatic("EnableAD", true);
            Debug.Log(string.Format("ADAndroidObj OnCreateAd5", ""));
        }
        else
        {
            m_ADInstance.CallStatic("EnableAD", false);
        }
    }
    bool m_bEnableDebug = false;
    public bool debug
    {
        get
        {
            return m_bEnableDebug;
        }
        set
        {
            if (m_bEnableDebug == value)
                return;
            m_bEnableDebug = value;
            if (!m_NeedInitial || !m_Initialed)
                return;
            m_ADInstance.Call("EnableDebug", m_bEnableDebug);
        }
    }
    public static Vector2 GetAdMaxsize(ADUtil.eDevice devicetype)
    {
        float ret_width = (320 * Screen.width / 480);
        float ret_height = (50 * Screen.height / 320);
        Debug.Log(string.Format("ADAndroidObj GetAdMaxsize {0} {1}", ret_width, ret_height));
        if (ret_width >= 720 && ret_height >= 108)
        {
            return new Vector2(720.0f, 108.0f);
        }
        else if (ret_width >= 480 && ret_height >= 72)
        {
            return new Vector2(480.0f, 72.0f);
        }
        else
        {
            return new Vector2(320.0f, 48.0f);
        }
    }
}
public class ADUtil
{
    public enum eDevice
    {
        Android,
        iPhone,
        iPad
    }
}
public class ADiOSObj : MonoBehaviour, ADObjBase
{
    bool m_Initialed = false;
    bool m_NeedInitial = false;
    public bool NeedInitial
    {
        get { return m_NeedInitial; }
        set { m_NeedInitial = value; }
    }
    bool m_bEnableDebug = false;
    static ADiOSObj m_Inst = null;
    public static ADiOSObj Inst
    {
        get { return m_Inst; }
    }
    public bool debug
    {
        get
        {
            return m_bEnableDebug;
        }
        set
        {
            if (m_bEnableDebug == value)
                return;
            m_bEnableDebug = value;
        }
    }
    public void Init()
    {
        if (m_Initialed)
            return;
        Debug.Log("ADiOSObj Init m_Initialed=true");
        m_Initialed = true;
    }
    public void Deinit()
    {
    }
    bool m_bEnable = true;
    int m_DisplayType = 1; // 0, left, 1, middle, 2, right
    public void Enable(bool bShow, int type)
    {
        Debug.Log(string.Format("ADiOSObj OnCreateAd {0} {1}", bShow, type));
        Debug.Log(string.Format("ADiOSObj OnCreateAd1 {0} {1}", NeedInitial, m_Initialed));
        if (NeedInitial && !m_Initialed)
            Init();
        else if (!NeedInitial)
            return;
        if (m_bEnable == bShow && m_DisplayType == type)
            return;
        m_bEnable = bShow;
        if (m_bEnable)
        {
            m_DisplayType = type;
        }
        else
        {
        }
    }
    // Use this for initialization
    void Start()
    {
        if (m_Inst != null)
            Debug.LogError("ADiOSObj is not null");
        m_Inst = this;
    }
}
public class CADAndroid
{
    ADObjBase m_Data = null;
    public void Init()
    {
        m_Data = ADAndroidObj.Inst;
        if (m_Data != null)
            m_Data.NeedInitial = true;
    }
    public void Destroy()
    {
        if (m_Data != null)
        {
            m_Data.Deinit();
            m_Data.NeedInitial = false;
            m_Data = null;
        }
    }
    public void Show(bool bValue, int displaytype)
    {
        if (m_Data != null)
        {
            m_Data.Enable(bValue, displaytype);
        }
    }
    public bool debug
    {
        get
        {
            if (m_Data == null)
                return false;
            return m_Data.debug;
        }
        set
        {
            if (m_Data != null)
                m_Data.debug = value;
        }
    }
}
