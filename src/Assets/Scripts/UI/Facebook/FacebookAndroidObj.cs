/*
 * Bridges a Unity scene object to a Java Facebook plugin on Android. Init fetches the plugin's
 * instance through a static Java call and initialises it. The login, user-name and publish methods
 * forward to that object and do nothing when it is null, as happens on other platforms or before
 * Init. Results arrive later through the Android-prefixed callback methods, which store the user
 * name and publish outcome in fields that callers poll and reset through the public properties.
 */
using UnityEngine;

public class FacebookAndroidObj : MonoBehaviour, FacebookInterface
{
    /// <summary>
    /// Static, so all instances share it; it stays null until Init succeeds on Android.
    /// </summary>
    private static AndroidJavaObject _pluginObj;

    private static FacebookAndroidObj m_Inst    = null;

    private string m_UserName;

    private bool m_isPublishDone                = false;
    private bool m_isPublishErr                 = false;

    private string m_PublishDoneMessage;
    private string m_PublishErrMessage;

    /// <summary>
    /// Each construction overwrites the static instance, so Inst returns the most recently
    /// constructed object and is null before any.
    /// </summary>
    FacebookAndroidObj()
    {
        Debug.Log("FacebookAndroidObj Created!");

        m_Inst = this;
    }

    public static FacebookAndroidObj Inst {
        get {
            return m_Inst;
        }
    }

    public string UserName {
        get { return m_UserName;}
        set {m_UserName = value;}
    }

    public bool isPublishDone {
        get{ return m_isPublishDone; }
        set{ m_isPublishDone = value; }
    }

    public bool isPublishErr {
        get{ return m_isPublishErr; }
        set{ m_isPublishErr = value; }
    }


    public string PublishDoneMessage {
        get{ return m_PublishDoneMessage;}
        set{ m_PublishDoneMessage = value;}
    }

    public string PublishErrMessage {
        get{ return m_PublishErrMessage;}
        set{ m_PublishErrMessage = value;}
    }

    private void Start()
    {
    }
    

    public void Init()
    {
        if(Application.platform == RuntimePlatform.Android)
        {
            using( AndroidJavaClass jc = new AndroidJavaClass("com.fbplugin.AndroidFacebook") )
            {
                // The class wrapper is disposed after this call, but the returned plugin object is
                // kept in the static field.
                _pluginObj = jc.CallStatic<AndroidJavaObject>("instance");
            }
            
            if(_pluginObj != null)
            {
                _pluginObj.Call("FBInit");
            }
        }
    }

    public bool isLogin()
    {
        if(_pluginObj != null)
        {
            // Returns false when Init has not produced a plugin object.
            return _pluginObj.Call<bool>("isLogin");
        }
        return false;
    }

    /// <summary>
    /// Returns nothing itself; the name comes back later through AndroidFBGetName.
    /// </summary>
    public void getUserName()
    {
        if(_pluginObj != null)
        {
            _pluginObj.Call("getUserInfo");
        }
    }

    public void Login()
    {
        if(_pluginObj != null)
        {
            _pluginObj.Call("loginFacebook");
        }else{
            Debug.LogWarning("FacebookLogin error!");
        }
    }

    public void publish(
                    string message, 
                    string title,
                    string caption,
                    string description,
                    string picture,
                    string link,
                    string unityPostID
                    )
    {
        if(_pluginObj != null)
        {
            _pluginObj.Call("publishFeed", 
                            message, title, caption, description, picture, link, unityPostID
                            );
        }
    }




    // callback from java plugin
    // callback of Create
    public void AndroidFBCreated()
    {
        Debug.Log("Facebook plugin Created.");
    }

    public void AndroidFBGetName(string userName)
    {
        Debug.Log("FB User name: " + userName);
        m_UserName = userName;
    }

    public void AndroidFBPublishDone(string message)
    {
        // The flag stays true until a caller clears it through isPublishDone, so one result is
        // reported until it is reset.
        m_isPublishDone = true;
        m_PublishDoneMessage = message;

        Debug.Log("Facebook publish done.");
    }

    public void AndroidFBPublishError(string message)
    {
        // Set independently of the done flag, so both can be true if a caller never resets them
        // between publishes.
        m_isPublishErr  = true;
        m_PublishErrMessage = message;

        Debug.LogWarning("Facebook publish error.\n" + message);
    }

    // just a message test
    public void AndroidMessage(string message)
    {
        Debug.Log("Android message: " + message);
    }

    // Update is called once per frame
	private void Update ()
    {
    }

}
