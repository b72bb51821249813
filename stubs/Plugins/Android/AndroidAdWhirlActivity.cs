// Stand-in for the Java plug-in com.ixneren.summon.AndroidAdWhirlActivity (AdWhirl banner ads), reached through
// AndroidJavaObject: shows nothing, keeps whether the banner is shown (m_bShowAD) and where (m_DisplayType).
namespace com.ixneren.summon
{
	public class AndroidAdWhirlActivity
	{
		public static AndroidAdWhirlActivity m_inst = null;

		public static bool m_bShowAD = false;
		public static int m_DisplayType = 1;	// 0 left, 1 middle, 2 right
		public static bool m_bDebug = false;

		// Creates the banner (width x height pixels) and shows it.
		public static void Init(int displayType, int width, int height)
		{
			if (m_inst == null)
			{
				m_inst = new AndroidAdWhirlActivity();
			}
			m_DisplayType = displayType;
			m_bShowAD = true;
		}

		public void EnableDebug(bool enable)
		{
			m_bDebug = enable;
		}

		public static void SetDisplayType(int type)
		{
			m_DisplayType = type;
		}

		public static void EnableAD(bool enable)
		{
			m_bShowAD = enable;
		}
	}
}
