// Stand-in for UnityEngine.Screen: a fixed landscape phone screen, 800 x 480 pixels.
namespace UnityEngine
{
    public static class Screen
    {
        public static int width { get { return 800; } }
        public static int height { get { return 480; } }
    }
}
