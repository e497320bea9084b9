// Stand-in for Unity's UnityEngine.VR settings, written for this project: no headset; whether VR
// is on is set by the host (or a test), and recentring is only counted.
namespace UnityEngine.VR
{
    public static class VRSettings
    {
        static bool s_enabled;
        static VRSettings() { Host.AddReset(() => s_enabled = false); }
        public static bool enabled { get { return s_enabled; } set { s_enabled = value; } }
    }

    public static class InputTracking
    {
        static int s_recenters;
        static InputTracking() { Host.AddReset(() => s_recenters = 0); }
        public static void Recenter() { s_recenters++; }
        /// <summary>Not Unity's API: how many times Recenter was called since the last Host.Reset.</summary>
        public static int recenterCount { get { return s_recenters; } }
    }
}
