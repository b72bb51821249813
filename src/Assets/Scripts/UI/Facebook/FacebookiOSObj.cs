/*
 * Holds the results that the native iOS side reports through its callback methods, and exposes
 * them through the FacebookInterface properties that CFacebook polls on each Update. The request
 * methods have empty bodies and isLogin always returns false, so only the callbacks change state.
 * Each constructed instance overwrites the static Inst.
 */
using UnityEngine;

public class FacebookiOSObj : MonoBehaviour, FacebookInterface {

    private static FacebookiOSObj m_Inst = null;

    private string m_UserName;

    private bool m_isPublishDone        = false;
    private bool m_isPublishErr         = false;

    private string m_PublishDoneMessage;
    private string m_PublishErrMessage;

    FacebookiOSObj()
    {
        Debug.Log("FacebookiOSObj Created!");

        m_Inst = this;
    }

    public static FacebookiOSObj Inst {
        get {
            return m_Inst;
        }
    }


    public string UserName {
        get{ return m_UserName; }
        set{ m_UserName = value; }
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
        get{ return m_PublishDoneMessage; }
        set{ m_PublishDoneMessage = value; }
    }

    public string PublishErrMessage {
        get{ return m_PublishErrMessage; }
        set{ m_PublishErrMessage = value; }
    }


	// Use this for initialization
	void Start () {
	}
	
	// Update is called once per frame
	void Update () {
	}

    public void Init()
    {
    }

    public bool isLogin()
    {
        return false;
    }

    public void Login()
    {
    }

    public void getUserName()
    {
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
       
    }





    // callback from Obj-C
    public void iOSFBCreated()
    {
        Debug.Log("iOS Facebook Created.");
    }

    /// <summary>
    /// A non-null name here is what lets CFacebook's name step move on to publishing.
    /// </summary>
    public void iOSFBGetName(string username)
    {
        m_UserName = username;
        Debug.Log(m_UserName);
    }

    /// <summary>
    /// A name failure is reported through the publish error flag, so CFacebook shows its error
    /// dialog and returns to standby.
    /// </summary>
    public void iOSFBGetNameErr(string errcode)
    {
        Debug.LogWarning(errcode);

        m_isPublishErr = true;
        m_PublishErrMessage = errcode;
    }

    /// <summary>
    /// CFacebook moves to its finish step on this flag and shows the message in an OK dialog.
    /// </summary>
    public void iOSFBPublishDone(string message)
    {
        Debug.Log("iOSFBPublishDone");
        m_isPublishDone = true;
        m_PublishDoneMessage = message;
    }

    /// <summary>
    /// CFacebook clears this flag through the isPublishErr setter after showing the error, so each
    /// report opens one dialog.
    /// </summary>
    public void iOSFBPublishErr(string message)
    {
        Debug.LogWarning("iOSFBPublishErr");
        m_isPublishErr = true;
        m_PublishErrMessage = message;
    }


    public void iOSMessage(string message)
    {
        Debug.Log(message);
    }



}
