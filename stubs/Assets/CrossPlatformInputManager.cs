// Stand-in for the Standard Assets CrossPlatformInputManager, written for this project (global
// namespace, as src uses it): virtual axes registered by on-screen controls or tests, virtual
// buttons pressed with SetButtonDown/Up; names with no virtual one fall back to UnityEngine.Input.
using System.Collections.Generic;
using UnityEngine;

public static class CrossPlatformInputManager
{
    static readonly Dictionary<string, VirtualAxis> s_axes = new Dictionary<string, VirtualAxis>();
    static readonly Dictionary<string, bool> s_buttons = new Dictionary<string, bool>();

    static CrossPlatformInputManager() { Host.AddReset(() => { s_axes.Clear(); s_buttons.Clear(); }); }

    public class VirtualAxis
    {
        public string name { get; private set; }
        public float value { get; private set; }
        public VirtualAxis(string name) { this.name = name; }
        public void Update(float value) { this.value = value; }
    }

    public static void RegisterVirtualAxis(VirtualAxis axis) { s_axes[axis.name] = axis; }

    /// <summary>The registered virtual axis of that name, null when there is none.</summary>
    public static VirtualAxis VirtualAxisReference(string name)
    {
        VirtualAxis a;
        return name != null && s_axes.TryGetValue(name, out a) ? a : null;
    }

    public static float GetAxis(string name)
    {
        VirtualAxis a = VirtualAxisReference(name);
        return a != null ? a.value : Input.GetAxis(name);
    }

    public static bool GetButton(string name)
    {
        bool pressed;
        return s_buttons.TryGetValue(name, out pressed) ? pressed : Input.GetButton(name);
    }

    public static void SetButtonDown(string name) { s_buttons[name] = true; }
    public static void SetButtonUp(string name) { s_buttons[name] = false; }
}
