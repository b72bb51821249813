// Stand-in for the Java plug-in com.fbplugin.AndroidFacebook (Facebook sign-in and feed posts), reached through
// AndroidJavaClass/AndroidJavaObject: the user of this machine signs in, and a post succeeds. It answers the game as
// the plug-in does, by SendMessage to the "Facebook" object (FacebookAndroidObj).
using System;
using UnityEngine;

namespace com.fbplugin
{
	public class AndroidFacebook
	{
		private static AndroidFacebook m_Instance = null;

		private bool m_bLogin = false;

		public static AndroidFacebook instance()
		{
			if (m_Instance == null)
			{
				m_Instance = new AndroidFacebook();
			}
			return m_Instance;
		}

		public void FBInit()
		{
			_Answer("AndroidFBCreated", null);
		}

		public bool isLogin()
		{
			return m_bLogin;
		}

		public void loginFacebook()
		{
			m_bLogin = true;
		}

		public void getUserInfo()
		{
			if (m_bLogin)
			{
				_Answer("AndroidFBGetName", Environment.UserName);
			}
		}

		public void publishFeed(string message, string title, string caption, string description, string picture, string link, string unityPostID)
		{
			Debug.Log(string.Format("Facebook feed: {0} | {1} | {2} | {3} | {4} | {5}", message, title, caption, description, picture, link));
			_Answer("AndroidFBPublishDone", unityPostID);
		}

		void _Answer(string method, string arg)
		{
			GameObject obj = GameObject.Find("Facebook");
			if (obj != null)
			{
				obj.SendMessage(method, arg);
			}
		}
	}
}
