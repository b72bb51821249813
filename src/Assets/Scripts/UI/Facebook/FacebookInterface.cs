// Facebook 物件 (FacebookAndroidObj, FacebookiOSObj), CFacebook 經由它登入與發佈
public interface FacebookInterface
{
    string UserName { get; }
    /// <summary>
    /// Both publish flags can be written by callers as well as read.
    /// </summary>
    bool isPublishDone { get; set; }
    bool isPublishErr { get; set; }
    string PublishDoneMessage { get; }
    string PublishErrMessage { get; }

    void Init();
    bool isLogin();
    void Login();
    /// <summary>
    /// This returns void, so the name it fetches can only be read afterwards through UserName.
    /// </summary>
    void getUserName();
    void publish(string message, string title, string caption, string description, string picture, string link, string unityPostID);
}
