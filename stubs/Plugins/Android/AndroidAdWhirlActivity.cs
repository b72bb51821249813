// Stand-in for the Java plug-in com.ixneren.summon.AndroidAdWhirlActivity (AdWhirl banner ads), reached through
// AndroidJavaObject: shows nothing, keeps whether the banner is shown (m_bShowAD).
namespace com.ixneren.summon
{
	public class AndroidAdWhirlActivity
	{
		public static AndroidAdWhirlActivity m_inst = null;

		public static bool m_bShowAD = false;

		// Creates the banner (width x height pixels, displayType 0 left, 1 middle, 2 right) and shows it.
		public static void Init(int displayType, int width, int height)
		{
			if (m_inst == null)
			{
				m_inst = new AndroidAdWhirlActivity();
			}
			m_bShowAD = true;
		}

		public void EnableDebug(bool enable)
		{
		}

		public static void SetDisplayType(int type)
		{
		}

		public static void EnableAD(bool enable)
		{
			m_bShowAD = enable;
		}
	}
}
